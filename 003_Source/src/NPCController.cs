/*
 * Drives both player characters and ordinary NPCs on top of ZombieController, with IsPlayer
 * choosing between the two behaviours throughout. InitializeLate builds the weapons and animations
 * for every character, and only for players it adds markers, an auras manager, score counters, an
 * input manager and a bound circle menu. Each frame OnUpdate applies input, runs the base update,
 * then updates auras, animation weights, the target marker and equipment cooldowns. A circle-menu
 * slot flows through HandleMenuAction into BuyPower, which charges the slot, adds score and asks
 * the partner player to re-check whether it can still afford its current action. For the
 * potential-field AI, HasRelationTo decides which links exist and CreateAiRelationInstance picks
 * the relation class from the source and target kinds. Death, resurrection, stun and game-end
 * overrides close the menu, cancel actions, log events and refresh the player indicator.
 */
namespace GartaLix.ObjectSystem
{
    using Engine.Framework;
    using Engine.Graphics;
    using Engine.ObjectSystem;
    using Engine.Math;
    using System;
    using GartaLix.ObjectSystem.AI.PotentialSystem;
    using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
    using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
    using GartaLix.ObjectSystem.AnimationUtils;
    using GartaLix.ObjectSystem.Bosses;
    using GartaLix.ObjectSystem.Model;
    using GartaLix.ObjectSystem.Model.Weapons;
    using GartaLix.ObjectSystem.Pathfinder;
    using GartaLix.ObjectSystem.PowerUps;
    using GartaLix.ObjectSystem.UI;
    using GartaLix.ObjectSystem.Utils;
    using GartaLix.ObjectSystem.Weapons;
    using Engine.Imaging;
    using Engine.Input;
    using System.Collections.Generic;
    using GartaLix.ObjectSystem.BasicComponents;
    using GartaLix.ObjectSystem.UI.Components;
    
    /// <summary>
    /// Defines the <see cref="NPCController" />.
    /// </summary>
    [GameObjectComponent]
    public class NPCController : ZombieController
    {






        ////////////////////////////////
        // Attributes
        ////////////////////////////////

        /// <summary>
        /// Defines the inputMgr_.
        /// </summary>
        private InputManager inputMgr_;

        /// <summary>
        /// Defines the aurasMgr_.
        /// </summary>
        private AurasManager aurasMgr_;

        /// <summary>
        /// Defines the animIdle_.
        /// </summary>
        private WeightAnimationController animIdle_;

        /// <summary>
        /// Defines the animWalk_.
        /// </summary>
        private WeightAnimationController animWalk_;

        /// <summary>
        /// Defines the animWalkBack_.
        /// </summary>
        private WeightAnimationController animWalkBack_;

        /// <summary>
        /// Defines the animWalkStrafeL_.
        /// </summary>
        private WeightAnimationController animWalkStrafeL_;

        /// <summary>
        /// Defines the animWalkStrafeR_.
        /// </summary>
        private WeightAnimationController animWalkStrafeR_;

        /// <summary>
        /// Defines the animHit_.
        /// </summary>
        private WeightAnimationController animHit_;

        /// <summary>
        /// Defines the animDeath_.
        /// </summary>
        private WeightAnimationController animDeath_;

        /// <summary>
        /// Defines the animVictory_.
        /// </summary>
        private WeightAnimationController animVictory_;

        /// <summary>
        /// Defines the animHack_.
        /// </summary>
        private WeightAnimationController animHack_;

        /// <summary>
        /// Defines the animCarry_.
        /// </summary>
        private WeightAnimationController animCarry_;

        /// <summary>
        /// Defines the basicScore_.
        /// </summary>
        private int basicScore_;

        /// <summary>
        /// Defines the bonusScore_.
        /// </summary>
        private int bonusScore_;

        /// <summary>
        /// Defines the weaponUsageCnt_.
        /// </summary>
        private Dictionary<PowerDefinition.PowerType, int> weaponUsageCnt_;

        ////////////////////////////////
        // Properties
        ////////////////////////////////

        /// <summary>
        /// Gets the AurasMgr.
        /// </summary>
        public AurasManager AurasMgr { get { return aurasMgr_; } }

        /// <summary>
        /// Gets or sets the BasicScore.
        /// </summary>
        internal int BasicScore { get => basicScore_; set => basicScore_ = value; }

        /// <summary>
        /// Gets or sets the BonusScore.
        /// </summary>
        internal int BonusScore { get => bonusScore_; set => bonusScore_ = value; }

        /// <summary>
        /// Gets the Score.
        /// </summary>
        public int Score { get { return basicScore_ + bonusScore_; } }

        /// <summary>
        /// Gets or sets the WeaponUsageCounter.
        /// </summary>
        public Dictionary<PowerDefinition.PowerType, int> WeaponUsageCounter { get => weaponUsageCnt_; set => weaponUsageCnt_ = value; }






        /// <summary>
        /// Defines the hasMovedTurret_.
        /// </summary>
        private bool hasMovedTurret_;

        /// <summary>
        /// Gets or sets a value indicating whether HasMovedTurret.
        /// </summary>
        public bool HasMovedTurret { get => hasMovedTurret_; set => hasMovedTurret_ = value; }

        /// <summary>
        /// Defines the hasUsedBoost_.
        /// </summary>
        private bool hasUsedBoost_;

        /// <summary>
        /// Gets or sets a value indicating whether HasUsedBoost.
        /// </summary>
        public bool HasUsedBoost { get => hasUsedBoost_; set => hasUsedBoost_ = value; }

        /// <summary>
        /// Defines the walkAnimationVelocityThreshold.
        /// </summary>
        public static readonly float WalkAnimationVelocityThreshold = 0.01f;

        /// <summary>
        /// Defines the canUseAI_.
        /// </summary>
        private bool canUseAI_ = true;

        /// <summary>
        /// Gets or sets a value indicating whether CanUseAI.
        /// </summary>
        public bool CanUseAI
        {
            // Returns the stored flag as is; it defaults to true.
            get { return canUseAI_; }
            set
            {
                // Only stores the value; no input or AI state is refreshed when it changes.
                canUseAI_ = value;
            }
        }









        /// <summary>
        /// Defines the canUseCircleMenu_.
        /// </summary>
        private bool canUseCircleMenu_ = true;

        /// <summary>
        /// Gets or sets a value indicating whether CanUseCircleMenu.
        /// </summary>
        public bool CanUseCircleMenu
        {
            // Returns the stored flag as is; it defaults to true.
            get { return canUseCircleMenu_; }
            set
            {
                // Only stores the value; an open circle menu is not closed by this setter.
                canUseCircleMenu_ = value;
            }
        }

        /// <summary>
        /// Defines the canUsePowerShot_.
        /// </summary>
        private bool canUsePowerShot_ = true;

        /// <summary>
        /// Gets or sets a value indicating whether CanUsePowerShot.
        /// </summary>
        public bool CanUsePowerShot
        {
            // Returns the stored flag as is; it defaults to true.
            get { return canUsePowerShot_; }
            set
            {
                // Only stores the value; nothing else is updated when it changes.
                canUsePowerShot_ = value;
            }
        }

        /// <summary>
        /// Defines the canUseBoost_.
        /// </summary>
        private bool canUseBoost_ = true;

        /// <summary>
        /// Gets or sets a value indicating whether CanUseBoost.
        /// </summary>
        public bool CanUseBoost
        {
            // Read by IncreaseBoostPoints and ActionUseBoost, so while false the character neither
            // gains nor uses boost.
            get { return canUseBoost_; }
            set
            {
                // Only stores the flag; the setter itself does not clear boost points already
                // gained.
                canUseBoost_ = value;
            }
        }





        /// <summary>
        /// The GetInputManager.
        /// </summary>
        /// <returns>The InputManager.</returns>
        internal InputManager GetInputManager()
        {
            // Null for non-players, for the parked second player in one-player mode, and before
            // InitializeLate has run.
            return inputMgr_;
        }

        /// <summary>
        /// The InitializeLate.
        /// </summary>
        protected override void InitializeLate()
        {

            // IsUnusedPlayer is true only for Player2 when the level is not in two-player mode.
            // Returning here skips base initialization, weapons, animations, markers and input, so
            // such a character keeps null managers and controllers.
            if (IsUnusedPlayer())
            {
                //hide unused player (in one player mode)
                SetGameplayState(GameplayStatesUser.GameplayStates.ReadyToReuse);
                return;
            }

            // Base initialization runs before InitWeapons, which itself calls base.InitWeapons and
            // then appends the player's power weapons to WeaponSlotPrimary.
            base.InitializeLate();

            InitWeapons();

            // If the model has no "idle" animation this returns early, AnimationsEnabled is not
            // set here and every animation controller stays null.
            InitAnimations();

            InitializeBlinkOnDamage();

            // Player-only setup: both markers at size 2, an auras manager, zeroed scores and a
            // usage counter seeded from the equipment group.
            if (IsPlayer)
            {
                InitMarker(MarkersOwner.MarkerType.PlayerIndicator, false);
                SetMarkerSize(MarkersOwner.MarkerType.PlayerIndicator, 2.0f, false);

                InitMarker(MarkersOwner.MarkerType.WeaponTarget, false);
                SetMarkerSize(MarkersOwner.MarkerType.WeaponTarget, 2.0f, false);

                aurasMgr_ = new AurasManager(LevelMgr, this);
                aurasMgr_.RegisterAnimationsForNpc(this);

                BasicScore = 0;
                BonusScore = 0;
                // BuyPower increments these entries through the indexer, so each slot type it may
                // receive needs an entry created here; duplicate slot types simply share one
                // entry.
                weaponUsageCnt_ = new Dictionary<PowerDefinition.PowerType, int>();
                var equipment = GetEquipmentGroup();
                foreach (PowerEquipmentSlot slot in equipment.Slots)
                {
                    weaponUsageCnt_[slot.ObjectType] = 0;
                }

                // Power-up magnet is switched on only for players.
                IsPowerUpMagnetOn = true;
            }

            // The input manager is created after the markers, so RefreshPlayerIndicator further
            // down already sees whether input is AI-driven.
            if (IsPlayer)
            {
                inputMgr_ = new InputManager(this);
                inputMgr_.RefreshAll();

                var circleMenu = GetCircleMenu();

                // A missing menu only logs a warning; initialization continues without a bound
                // menu.
                if (circleMenu == null)
                {
                    LogWarning("Unable to bind circle menu for player: " + GameObject.Name);
                }
                else
                {
                    circleMenu.BindOwner(this);
                }

                // Only the character that LevelMgr reports as PlayerEngineer refreshes the money
                // display on the HUD.
                if (LevelMgr.PlayerEngineer == this)
                {
                    LevelMgr.UiWrapper.Hud.UpdateMoney(false, false);
                }

                // IsControlledByAi returns false while inputMgr_ is null, so this call must come
                // after the input manager exists for AI-controlled players to get a hidden
                // indicator.
                RefreshPlayerIndicator();

                if (LevelMgr.GsLogger != null)
                {
                    // Position logging is registered only if a session logger exists at init time;
                    // the callback checks GsLogger again on each call.
                    IntervalActionsMgr.RegisterContinuousAction(1.0f, 0.0f, OnIntervalLogPlayerPosition);
                }
            }
        }

        public override bool IsUsingMinimap()
        {
            // Every NPCController, player or not, is shown on the minimap.
            return true;
        }

        internal override MiniMapUser.IndicatorType MiniMapUserType
        {
            get
            {
                // Players whose object name contains "player_1" get Player_Cy, any other player
                // gets Player_Chrome, and non-players get Enemy. This is a substring test, unlike
                // the exact name comparison in GetCircleMenu.
                if (IsPlayer)
                {
                    if (GameObject.Name.Contains("player_1"))
                    {
                        return MiniMapUser.IndicatorType.Player_Cy;
                    }
                    else
                    {
                        return MiniMapUser.IndicatorType.Player_Chrome;
                    }
                }

                return MiniMapUser.IndicatorType.Enemy;
            }
        }




        /// <summary>
        /// Extends base weapon setup with one weapon per equipment slot, for players only.
        /// </summary>
        protected override void InitWeapons()
        {
            base.InitWeapons();


            if (!IsPlayer)
            {
                return;
            }

            var equipment = GetEquipmentGroup();
            foreach (PowerEquipmentSlot slot in equipment.Slots)
            {
                // A slot with no power definition, or whose definition has an empty
                // WeaponPatternName, adds no weapon.
                var powDef = GameModel.FindPowerDefinition(slot.ObjectType);
                if (powDef != null)
                {
                    if (!string.IsNullOrEmpty(powDef.WeaponPatternName))
                    {
                        // Linking the weapon to its slot lets GetCancelablePowerWeaponSlot later
                        // find the slot and re-check its affordability.
                        var weapon = WeaponSlotPrimary.CreateWeaponByPattern(powDef.WeaponPatternName);
                        weapon.SetLinkedPowerSlot(slot);
                        WeaponSlotPrimary.AddWeapon(weapon);
                    }
                }
            }
        }

        /// <summary>
        /// The OnUpdatePause.
        /// </summary>
        /// <param name="e">The e<see cref="UpdateEventArgs"/>.</param>
        internal void OnUpdatePause(UpdateEventArgs e)
        {
            // Only forwards the pause tick to the input manager, and only for players that have
            // one.
            if (!IsPlayer)
            {
                return;
            }
            if (inputMgr_ == null)
            {
                return;
            }
            inputMgr_.OnUpdatePause();
        }

        /// <summary>
        /// The OnUpdate.
        /// </summary>
        /// <param name="e">The e<see cref="UpdateEventArgs"/>.</param>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            // When the strong state optimisation applies, the whole frame is skipped: no input,
            // base update, auras, animation weights, markers or cooldowns.
            if (UseStrongStateOptimisation())
            {
                return;
            }

            // Input is read and applied before base.OnUpdate, so the base update runs with this
            // frame's commands already in effect.
            UpdateInput(e);

            base.OnUpdate(e);

            // Only players own an auras manager, so NPCs skip this.
            if (aurasMgr_ != null)
            {
                aurasMgr_.Update(e);
            }

            // Update animation weights
            UpdateAnimationWeights();

            UpdateMarkers();

            // GetEquipmentGroup returns null for non-players, so cooldowns advance only for
            // players, by the frame's TimeStep.
            var powEquipment = GetEquipmentGroup();
            if (powEquipment != null)
            {
                powEquipment.UpdateCooldown(e.TimeStep);
            }
        }

        /// <summary>
        /// The UpdateMarkers.
        /// </summary>
        private void UpdateMarkers()
        {
            // Only players have a WeaponTarget marker to drive.
            if (!IsPlayer)
            {
                return;
            }

            // If the marker was never created nothing is changed.
            var tgtMarker = GetMarkerByType(MarkersOwner.MarkerType.WeaponTarget);
            if (tgtMarker != null)
            {
                Weapon activeWeapon = WeaponSlotPrimary.GetActiveWeapon();
                // An active weapon that displays a marker takes priority over a carried throwable;
                // in either case the marker is pushed forward by the range, e.g. an effective
                // range of 12 puts it 12 units ahead.
                if (activeWeapon != null && activeWeapon.Pattern.IsDisplayingMarker)
                {
                    // Weapon
                    SetMarkerVisible(MarkersOwner.MarkerType.WeaponTarget, true);
                    SetMarkerOffsetForward(MarkersOwner.MarkerType.WeaponTarget, activeWeapon.GetEffectiveRange());
                }
                else if (GetCarriedItem() is ThrowableItem)
                {
                    // Throwable item
                    SetMarkerVisible(MarkersOwner.MarkerType.WeaponTarget, true);
                    SetMarkerOffsetForward(MarkersOwner.MarkerType.WeaponTarget, GetThrowableItemRange());
                }
                else
                {
                    // Invisible
                    SetMarkerVisible(MarkersOwner.MarkerType.WeaponTarget, false);
                }
            }
        }

        /// <summary>
        /// The GetThrowableItemRange.
        /// </summary>
        /// <returns>The <see cref="float"/>.</returns>
        private float GetThrowableItemRange()
        {
            // Returns 0 when nothing is carried or the carried item is not throwable.
            var throwItem = GetCarriedItem() as ThrowableItem;
            if (throwItem == null)
            {
                return 0.0f;
            }
            return throwItem.ThrowingRange;
        }

        /// <summary>
        /// The GetCarriedItem.
        /// </summary>
        /// <returns>The <see cref="MobileItem"/>.</returns>
        private MobileItem GetCarriedItem()
        {
            // Without a weapon builder there can be no carried item, so null is returned.
            WeaponBuilder weaponBuilder = GetWeaponBuilder();
            if (weaponBuilder == null)
            {
                return null;
            }

            var item = weaponBuilder.GetMobileItem();
            return item;
        }

        /// <summary>
        /// The UpdateInput.
        /// </summary>
        /// <param name="e">The e<see cref="UpdateEventArgs"/>.</param>
        private void UpdateInput(UpdateEventArgs e)
        {
            // Input is applied only when all gates pass, in this order: a manager exists, the game
            // is not paused, the level is not starting, gameplay state is Default, the character
            // is not stunned and it is not AI-controlled.
            if (inputMgr_ == null)
            {
                return;
            }

            if (IsGamePaused)
            {
                return;
            }

            if (LevelMgr.IsGameStarting())
            {
                return; // start animation, prevent crazy movement
            }

            // Any state other than Default, such as dead or ReadyToReuse, ignores input entirely.
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
            {
                return;
            }

            if (IsStunned)
            {
                // Stunned characters still get the stunned tick instead of the full input update.
                inputMgr_.OnUpdateStunned();
                return;
            }

            // Players whose input manager reports AI use are moved by AI, not by this input path.
            if (IsPlayer && IsControlledByAi())
            {
                return;
            }

            // Update (read all input from input manager and apply)
            inputMgr_.OnUpdate(e.TimeStep);
        }

        /// <summary>
        /// The InitAnimations.
        /// </summary>
        private void InitAnimations()
        {

            // The idle animation's presence decides whether this character gets any animation
            // controllers at all.
            var anim = AnimationHelpers.FindAnimation("idle", GameObject, false);
            if (anim == null)
            {
                return;
            }

            AnimationsEnabled = true;
            // The numeric argument is 4 for most controllers, 0 for hit and 8 for death.
            animIdle_ = RegisterAnimController("idle", 4.0f);
            animWalk_ = RegisterAnimController("walk", 4.0f);

            // Back-walk, strafe, hit, death, victory, hack and carry controllers exist only for
            // players, which is why UpdateAnimationWeights touches them only under isPlayer and
            // null checks.
            if (IsPlayer)
            {
                animWalkBack_ = RegisterAnimController("walk_back", 4.0f);
                animWalkStrafeL_ = RegisterAnimController("strafe_left", 4.0f);
                animWalkStrafeR_ = RegisterAnimController("strafe_right", 4.0f);
                animHit_ = RegisterAnimController("hit", 0.0f);
                animDeath_ = RegisterAnimController("death", 8.0f);
                animVictory_ = RegisterAnimController("victory", 4.0f);
                animHack_ = RegisterAnimController("hack", 4.0f);
                animCarry_ = RegisterAnimController("carry", 4.0f);
                // The hit weight is spring-driven; OnLifePointsChanged gives it a velocity of 50
                // on damage rather than setting its value.
                animHit_.DynaWeight.InitializeSpring(50.0f, 2.0f, 0.3f);
            }

            // Idle starts as the only weighted animation.
            animIdle_.DynaWeight.SetValue(1.0f);
            animIdle_.DynaWeight.Reset();
        }

        /// <summary>
        /// The UpdateAnimationWeights.
        /// </summary>
        private void UpdateAnimationWeights()
        {
            // Characters without an idle animation never enabled animations, so none of the
            // controllers below may be used.
            if (!AnimationsEnabled)
            {
                return;
            }

            // Counts as walking when the position delta exceeds 0.01; anything at or below that
            // shows idle.
            var animWalking = (GetDeltaPosForAnimation() > WalkAnimationVelocityThreshold);
            // The angle is in radians, matching the thresholds below. Moving sideways gives about
            // 1.571, between 0.785 and 2.356, so a strafe plays; moving straight back gives about
            // 3.142, above 2.356, so walk_back plays.
            var angDirMovVsFwd = Vector3.Angle(MoveDir, GameObject.Forward);
            var isPlayer = IsPlayer;

            // Reset all weights
            animIdle_.DynaWeight.SetValue(0.0f);
            // All locomotion weights are cleared each frame so that exactly one of them is set to
            // 1 below.
            animWalk_.DynaWeight.SetValue(0.0f);
            if (isPlayer)
            {
                animWalkBack_.DynaWeight.SetValue(0.0f);
                animWalkStrafeL_.DynaWeight.SetValue(0.0f);
                animWalkStrafeR_.DynaWeight.SetValue(0.0f);
            }

            // Update walking anims
            if (animWalking)
            {
                if (isPlayer)
                {
                    // Use 3 directional animations (fwd, back, strafe)
                    var maxFwdAngle = 0.7853982f; // 45 degrees
                    // Angles up to 45 degrees play the forward walk, above 135 the back walk, and
                    // the band between plays a strafe.
                    var maxBackAngle = 2.3561945f; // 135 degrees
                    if (angDirMovVsFwd > maxBackAngle)
                    {
                        animWalkBack_.DynaWeight.SetValue(1.0f);
                    }
                    else if (angDirMovVsFwd > maxFwdAngle)
                    {
                        // The sign of the cross product's Y picks the strafe side. With Forward
                        // (0,0,1) and MoveDir (-1,0,0) the cross is (0,1,0), Y is positive and
                        // strafe_left plays.
                        var dotHelper = Vector3.Cross(MoveDir, GameObject.Forward);
                        if (dotHelper.Y > 0.0f)
                        {
                            animWalkStrafeL_.DynaWeight.SetValue(1.0f);
                        }
                        else
                        {
                            animWalkStrafeR_.DynaWeight.SetValue(1.0f);
                        }
                    }
                    else
                    {
                        animWalk_.DynaWeight.SetValue(1.0f);
                    }
                }
                else
                {
                    // Non-players only have walk and idle controllers, so direction is ignored for
                    // them.
                    animWalk_.DynaWeight.SetValue(1.0f);
                }
            }
            else
            {
                // Below the velocity threshold only idle is weighted.
                animIdle_.DynaWeight.SetValue(1.0f);
            }

            if (isPlayer)
            {
                // Special animations
                if (animHack_ != null)
                {
                    // Hack weight is 1 only while the level manager names this character as the
                    // hacker.
                    var isHacking = LevelMgr.GetHacker() == this;
                    animHack_.DynaWeight.SetValue(isHacking ? 1.0f : 0.0f);
                }

                if (animCarry_ != null)
                {
                    // Carry weight follows the weapon builder's carrying state.
                    var isCarrying = GetWeaponBuilder().IsCarrying();
                    animCarry_.DynaWeight.SetValue(isCarrying ? 1.0f : 0.0f);
                }

                if (animDeath_ != null)
                {
                    // Death is weighted on the character's own death and also whenever the level
                    // is lost, so a living player plays it on a loss too.
                    var animDying = IsDyingOrDead || LevelMgr.IsLevelStatusLoss();
                    animDeath_.SetWeightAndResetIfNeeded(GameWorld, animDying ? 1.0f : 0.0f);
                }

                if (animVictory_ != null)
                {
                    // Victory weight is 1 only while the level status is Victory.
                    var animVictorious = LevelMgr.GetLevelStatus() == LevelManager.LevelStatus.Victory;
                    animVictory_.SetWeightAndResetIfNeeded(GameWorld, animVictorious ? 1.0f : 0.0f);
                }
            }
        }

        /// <summary>
        /// The OnChangePattern.
        /// </summary>
        protected override void OnChangePattern()
        {
            // A pattern change can alter controls, so the input manager rebinds after the base has
            // switched the pattern.
            base.OnChangePattern();

            if (inputMgr_ != null)
            {
                inputMgr_.RefreshAll();
            }
        }

        /// <summary>
        /// The IsUnusedPlayer.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool IsUnusedPlayer()
        {
            // Without a LevelManager component the character is never treated as unused.
            var levelMgr = GameWorld.Components.TryGetItemOfType<LevelManager>();
            if (levelMgr == null)
            {
                return false;
            }
            // Only Player2 can be unused; any other character returns false.
            if (this != levelMgr.Player2)
            {
                return false;
            }

            // In two-player mode Player2 is in use.
            if (levelMgr.GameModeTwoPlayers)
            {
                return false;
            }
            return true;
        }

        internal override string GetDebugLabel()
        {
            // Adds stun state and, for players, shooting state and the locked target's name, or
            // "-" when there is no lock.
            var label = base.GetDebugLabel();

            label += "\nIsStunned: " + IsStunned;

            if (IsPlayer)
            {
                if (WeaponSlotPrimary != null)
                {
                    label += "\nIsShooting: " + WeaponSlotPrimary.GetActiveWeapon().IsShooting;
                }
                label += "\nLockTarget: " + (GetLockTarget() != null ? GetLockTarget().GameObject.Name : "-");
            }

            return label;
        }

        /// <summary>
        /// The OnDrawHelper.
        /// </summary>
        /// <param name="e">The e<see cref="DebugDrawEventArgs"/>.</param>
        protected override void OnDrawHelper(DebugDrawEventArgs e)
        {
            // Only defers to the base helper drawing.
            base.OnDrawHelper(e);
        }

        /// <summary>
        /// The GetRotationSpeed.
        /// </summary>
        /// <returns>The <see cref="float"/>.</returns>
        protected override float GetRotationSpeed()
        {
            // Uses the base IsControlledByAI property, not IsControlledByAi(), to choose between
            // the AI and player rotation speeds.
            if (IsControlledByAI)
            {
                return GlobalConfig.AI_ROTATION_SPEED;
            }
            return GlobalConfig.PLAYER_ROTATION_SPEED;
        }

        /// <summary>
        /// The OnInputActionStartShooting.
        /// </summary>
        protected override void OnInputActionStartShooting()
        {
            // The four input-action overrides pass straight to the matching shooting calls without
            // extra checks.
            StartShooting();
        }

        /// <summary>
        /// The OnInputActionStopShooting.
        /// </summary>
        protected override void OnInputActionStopShooting()
        {
            StopShooting();
        }

        /// <summary>
        /// The OnInputActionStartShootingSecondary.
        /// </summary>
        protected override void OnInputActionStartShootingSecondary()
        {
            // Secondary fire start and stop map to their own shooting calls.
            StartShootingSecondary();
        }

        /// <summary>
        /// The OnInputActionStopShootingSecondary.
        /// </summary>
        protected override void OnInputActionStopShootingSecondary()
        {
            StopShootingSecondary();
        }

        /// <summary>
        /// The OnAxisChanged.
        /// </summary>
        /// <param name="e">The e<see cref="AxisEventArgs"/>.</param>
        protected override void OnAxisChanged(AxisEventArgs e)
        {
            // Only defers to the base axis handling.
            base.OnAxisChanged(e);
        }


        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            // Sources that are not a PatternOwner skip the pattern filter and go straight to the
            // base check.
            PatternOwner patternOwner = source as PatternOwner;
            if (patternOwner != null)
            {
                // A player is a valid target only if the source's pattern has AiTargetPlayer; any
                // other NPC needs AiTargetOtherNpcs. Passing this filter still requires the base
                // check.
                if (IsPlayer)
                {
                    if (!patternOwner.Pattern.AiTargetPlayer)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!patternOwner.Pattern.AiTargetOtherNpcs)
                    {
                        return false;
                    }
                }
            }

            return base.IsValidAsTarget(source);
        }

        /// <summary>
        /// The OnLifePointsReachesZero.
        /// </summary>
        /// <param name="e">The e<see cref="GameplayStatusEventArgs"/>.</param>
        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {

            // Only characters in Default state run the death handling, so a repeated zero-life
            // event cannot process the death twice.
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
            {
                // already in another state -> do not reset
                return;
            }

            // The base death handling runs before logging and the player-only cleanup below.
            base.OnLifePointsReachesZero(e);

            if (LevelMgr.GsLogger != null)
            {
                LevelMgr.GsLogger.LogNpcEvent(this, GameplaySessionLogger.GSActionNpcEvent.ActionType.Destroyed);
            }

            if (IsPlayer)
            {
                // Players also get the respawn hint, a builder notification, a closed circle menu
                // and a cancelled current action.
                LevelMgr.TryToAddHint(GameFeatureInfo.Respawn);

                GetWeaponBuilder().OnOwnerDie();

                var circleMenu = GetCircleMenu();
                if (circleMenu != null)
                {
                    circleMenu.Close();
                }

                // Cancels any build or cancelable power weapon in progress, as if the cancel
                // button had been pressed.
                OnPlayerPressedCancelAction();

                // In two-player mode with player AI enabled, a human-controlled player who dies
                // swaps characters when the partner is neither passive nor dying or dead.
                if (!IsControlledByAi() && LevelMgr.GameModeTwoPlayers)
                {
                    if (LevelMgr.GetLevelEquipment().UsePlayerAi)
                    {
                        var otherPlayer = LevelMgr.GetOtherPlayer(this);
                        if (!otherPlayer.IsPassive && !otherPlayer.IsDyingOrDead)
                        {
                            LevelMgr.SwitchCharacters(false);
                        }
                    }
                }

                // On a loss the game-lost position is stored 2 units above the body; otherwise
                // only the death sound plays.
                if (LevelMgr.CheckLossConditionPlayers())
                {
                    LevelMgr.GameLostPosition = GameObject.Position + 2.0f * Vector3.UnitY;
                }
                else
                {
                    PlaySound("player_is_dead");
                }

                // The cooperative link is refreshed after the player's state has changed.
                LevelMgr.UpdateCooperativePartnersLink();
            }
        }



        /// <summary>
        /// The DoRessurection.
        /// </summary>
        /// <param name="position">The position<see cref="Vector3"/>.</param>
        /// <param name="dir">The dir<see cref="Vector3"/>.</param>
        /// <param name="spawnerObject">The spawnerObject<see cref="Cocon"/>.</param>
        internal void DoRessurection(Vector3 position, Vector3 dir, Cocon spawnerObject)
        {
            // Position is set first, then Ressurect zeroes the velocity, and only then is the
            // impulse applied; the reverse order would have the zeroing cancel the push.
            SetPhysicsPosition(position);

            Ressurect();

            // Normalizing makes the push strength independent of the length of dir.
            dir.Normalize();

            // Scaling by mass gives every body the same velocity change of about 10 along dir,
            // e.g. mass 3 gives an impulse of 30.
            var impulseValue = 10.0f * InternalRigidBody.Mass;
            InternalRigidBody.ApplyLinearImpulse(impulseValue * dir);

            // Steering by velocity is disabled for RESPAWN_DISABLE_STEER_TIME so the respawn push
            // is not steered away at once.
            IntervalActionsMgr.RegisterOneTimeAction(
                IntervalActionId.DisableSteerByVelocity, GlobalConfig.RESPAWN_DISABLE_STEER_TIME, 0.0f, true);

            PlaySound("enemy_respawn");

            if (LevelMgr.GsLogger != null)
            {
                LevelMgr.GsLogger.LogNpcEvent(this, GameplaySessionLogger.GSActionNpcEvent.ActionType.Respawned);
            }
        }

        /// <summary>
        /// The Ressurect.
        /// </summary>
        internal void Ressurect()
        {
            // Resets the character to a fresh state: Default gameplay state, zero velocity, awake
            // body, not stunned, full life, random facing and default weapon.
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);
            SetPhysicsVelocity(Vector3.Zero);
            InternalRigidBody.WakeUp();

            IsStunned = false;

            SetFullLifePoints();
            SetForwardTarget();
            // Characters without a primary weapon slot skip the weapon reset.
            if (WeaponSlotPrimary != null)
            {
                WeaponSlotPrimary.SetDefaultWeapon();
            }
        }

        /// <summary>
        /// The OnReleaseCocon.
        /// </summary>
        /// <param name="coconContainer">The coconContainer<see cref="InventoryOwner"/>.</param>
        internal override void OnReleaseCocon(InventoryOwner coconContainer)
        {

            // After leaving a cocon the character faces a random direction.
            base.OnReleaseCocon(coconContainer);

            SetForwardTarget();
        }

        /// <summary>
        /// The SetForwardTarget.
        /// </summary>
        private void SetForwardTarget()
        {
            // Random yaw in the range [0, 2 PI)
            var randRotationAngle = Functions.Random(0.0f, 6.2831855f);
            // The yaw is applied through the input yaw, in radians.
            SetInputYaw(randRotationAngle);
        }

        /// <summary>
        /// The OnPlayerPressedCancelAction.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool OnPlayerPressedCancelAction()
        {
            // Without a weapon builder nothing can be cancelled, so false is returned.
            var weaponBuilder = GetWeaponBuilder();

            if (weaponBuilder == null)
            {
                return false;
            }

            // The builder gets first refusal; only if it does not accept is a cancelable power
            // weapon dropped back to the default weapon.
            var accepted = weaponBuilder.OnCancelAction();
            if (accepted)
            {
                return true;
            }

            if (IsUsingCancelablePowerWeapon())
            {
                CancelPowerWeapon();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The GetEquipmentGroup.
        /// </summary>
        /// <returns>The <see cref="PowerEquipmentGroup"/>.</returns>
        public PowerEquipmentGroup GetEquipmentGroup()
        {
            // Non-players have no equipment group; callers rely on this null to skip player-only
            // work.
            if (!IsPlayer)
            {
                return null;
            }

            // IsPlayer1 chooses Cye's equipment, and any other player uses Chrome's.
            if (!IsPlayer1())
            {
                return LevelMgr.GetLevelEquipment().EquipmentPlayerChrome;
            }
            return LevelMgr.GetLevelEquipment().EquipmentPlayerCye;
        }

        /// <summary>
        /// The HandleMenuAction.
        /// </summary>
        /// <param name="slotIndex">The slotIndex<see cref="int"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool HandleMenuAction(int slotIndex)
        {
            // The slot index is checked step by step: builder, equipment, slot, affordability,
            // cooldown and power definition; any failure returns false with nothing spent.
            WeaponBuilder weaponBuilder = GetWeaponBuilder();
            if (weaponBuilder == null)
            {
                return false;
            }

            var equipment = GetEquipmentGroup();
            if (equipment == null)
            {
                return false;
            }

            // Get power slot from menu
            PowerEquipmentSlot powSlot = equipment.GetEquipmentSlot(slotIndex);
            if (powSlot == null)
            {
                return false;
            }

            // Stops the purchase when the slot is not available for buying in this level, and a
            // cooling-down slot is refused as well.
            if (!powSlot.IsAvailableForBuy(LevelMgr))
            {
                return false;
            }

            if (powSlot.IsCoolingDown())
            {
                return false;
            }

            // Get power definition for the item from the wheel
            PowerDefinition powerDef = GameModel.FindPowerDefinition(powSlot.ObjectType);
            if (powerDef == null)
            {
                return false;
            }

            // An active lockable weapon is deactivated before the mechanic is handled, so this
            // happens even when the action later returns false.
            if (WeaponSlotPrimary != null && WeaponSlotPrimary.GetActiveWeapon() != null)
            {
                if (WeaponSlotPrimary.GetActiveWeapon() is WeaponLockable)
                {
                    WeaponSlotPrimary.GetActiveWeapon().OnDeactivate();
                }
            }

            // An aura is charged only if it was actually enabled; when there is no auras manager
            // the code falls through to return false.
            if (powerDef.ObjectMechanics == PowerDefinition.PowerMechanics.CreateAura)
            {
                if (aurasMgr_ != null)
                {
                    bool enabled = aurasMgr_.EnableAura(powerDef, GameObject.SpatialObject);
                    if (!enabled)
                    {
                        return false;
                    }

                    BuyPower(powSlot);

                    return enabled;
                }
            }
            else if (powerDef.ObjectMechanics == PowerDefinition.PowerMechanics.ChangeWeapon)
            {
                // Change weapon pattern (e.g. wrench -> gun)

                if (!string.IsNullOrEmpty(powerDef.WeaponPatternName))
                {
                    // A cancelable pattern is made active with no BuyPower call on this path,
                    // while a non-cancelable pattern is charged at once.
                    WeaponPattern newWeaponPattern = GameModel.GetWeaponPattern(powerDef.WeaponPatternName);
                    bool newWeaponIsCancelable = newWeaponPattern.IsCancelable();

                    if (newWeaponIsCancelable)
                    {
                        WeaponSlotPrimary.SetActiveWeapon(powerDef.WeaponPatternName);
                    }
                    else
                    {
                        BuyPower(powSlot);

                        // Refill the weapon if it is already active
                        Weapon activeWeapon = WeaponSlotPrimary.GetActiveWeapon();
                        // Buying the pattern that is already active refills it instead of
                        // switching, and the purchase is still charged.
                        if (activeWeapon != null && activeWeapon.Pattern.PatternName == powerDef.WeaponPatternName)
                        {
                            activeWeapon.OnRefill();
                            return true;
                        }

                        WeaponSlotPrimary.SetActiveWeapon(powerDef.WeaponPatternName);
                    }

                    return true;
                }

            }
            else if (powerDef.ObjectMechanics == PowerDefinition.PowerMechanics.BuildTrap)
            {
                // Traps and turrets both hand the slot to the builder's build initialization, and
                // its result is returned.
                return weaponBuilder.ActionBuildInit(powSlot);
            }
            else if (powerDef.ObjectMechanics == PowerDefinition.PowerMechanics.BuildTurret)
            {
                return weaponBuilder.ActionBuildInit(powSlot);
            }

            // Other mechanics, and ChangeWeapon with an empty pattern name, return false.
            return false;
        }

        /// <summary>
        /// Updates the player's money.
        /// </summary>
        /// <param name="powerSlot">The power slot to buy.</param>
        internal void BuyPower(PowerEquipmentSlot powerSlot)
        {
            // NpcController corresponding to the wheel will buy the power
            powerSlot.BuyInLevel(LevelMgr);

            // Each purchase adds the configured power-usage reward to BasicScore, with this
            // character as the label position.
            AddScore(GameModel.ConfigRaw.GetScoreSystemSettings().PowerUsageReward, this);

            if (weaponUsageCnt_ != null)
            {
                // Counts purchases per power type for players; non-players never created the
                // dictionary.
                weaponUsageCnt_[powerSlot.ObjectType]++;
            }

            // Check whether the other player can still afford his current action
            if (IsPlayer1())
            {
                // Purchases by Player1 re-check Player2, and purchases by any other character
                // re-check Player1.
                LevelMgr.Player2.CheckInsufficientFunds();
            }
            else
            {
                LevelMgr.Player1.CheckInsufficientFunds();
            }
        }

        internal void CheckInsufficientFunds()
        {
            WeaponBuilder weaponBuilder = GetWeaponBuilder();
            if (weaponBuilder == null)
            {
                return;
            }

            // A turret in progress that can no longer be afforded is cancelled.
            if (weaponBuilder.IsBuildingTurret())
            {
                if (!weaponBuilder.IsAbleToBuildCurrentItem())
                {
                    OnPlayerPressedCancelAction();
                }
            }

            // A cancelable missile-based weapon whose linked slot is no longer available for
            // buying is cancelled; cancelable weapons without a linked slot are kept.
            if (IsUsingCancelablePowerWeapon())
            {
                PowerEquipmentSlot powerSlot = GetCancelablePowerWeaponSlot();
                if (powerSlot != null)
                {
                    if (!powerSlot.IsAvailableForBuy(LevelMgr))
                    {
                        OnPlayerPressedCancelAction();
                    }
                }
            }
        }

        /// <summary>
        /// The OnPlayerPressedElemButton.
        /// </summary>
        /// <param name="slotIndex">The slotIndex<see cref="int"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool OnPlayerPressedElemButton(int slotIndex)
        {
            // The slot index selects an inventory item; an empty slot returns false.
            InventoryItem carriedItem = GetInvItemAt(slotIndex);

            if (carriedItem == null)
            {
                return false;
            }

            // Throw the item out
            carriedItem.PlaySound("item_throw");
            // The item plays its throw sound and is thrown out of the cocon by this character.
            carriedItem.ThrowOutFromCocon(this);
            return true;
        }

        /// <summary>
        /// Gets the WeaponPatternNameSpecial.
        /// </summary>
        protected override string WeaponPatternNameSpecial 
        { 
            get
            {
                // Only players get the builder pattern as their special weapon pattern; NPCs get
                // null.
                if (!IsPlayer)
                {
                    return null;
                }
                return GlobalConfig.WEAPON_PATTERN_NAME_BUILDER;
            }
        }

        /// <summary>
        /// The GetCircleMenu.
        /// </summary>
        /// <returns>The <see cref="CircleMenu"/>.</returns>
        internal CircleMenu GetCircleMenu()
        {
            // Returns null until the game object, level manager and UI wrapper all exist.
            if (GameObject == null)
            {
                return null;
            }

            if (LevelMgr == null)
            {
                return null;
            }

            UserInterfaceWrapper uiWrapper = LevelMgr.UiWrapper;
            if (uiWrapper == null)
            {
                return null;
            }

            // Any object whose name is not exactly NAME_PLAYER_2, non-players included, receives
            // MenuPlayer1.
            CircleMenu circleMenu = uiWrapper.MenuPlayer1;

            if (GameObject.Name == GlobalConfig.NAME_PLAYER_2)
            {
                circleMenu = uiWrapper.MenuPlayer2;
            }

            return circleMenu;
        }

        /// <summary>
        /// Gets a value indicating whether ShouldDisplayLabel.
        /// </summary>
        public override bool ShouldDisplayLabel
        {
            get
            {
                // While the menu returned by GetCircleMenu is visible the label is hidden;
                // otherwise the base decides.
                CircleMenu menu = GetCircleMenu();
                if (menu != null && menu.IsVisible)
                {
                    return false;
                }

                return base.ShouldDisplayLabel;
            }
        }

        /// <summary>
        /// The CalculateCostModifier.
        /// </summary>
        /// <param name="searcher">The searcher<see cref="PathfinderUser"/>.</param>
        /// <returns>The <see cref="float"/>.</returns>
        internal override float CalculateCostModifier(PathfinderUser searcher)
        {
            // Only players add path cost, and only for searchers whose pattern has AiAvoidPlayer,
            // which adds 200; every other case adds 0.
            if (!IsPlayer)
            {
                return 0.0f;
            }

            PatternOwner patternOwner = searcher as PatternOwner;
            if (patternOwner == null)
            {
                return 0.0f;
            }

            if (patternOwner.Pattern.AiAvoidPlayer)
            {
                return 200.0f;
            }

            return 0.0f;
        }

        /// <summary>
        /// The IsReadyForRessurectBasic.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool IsReadyForRessurectBasic()
        {
            // Being dead is the only basic requirement.
            if (!IsDead)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The IsReadyForRessurect.
        /// </summary>
        /// <param name="respawnSource">The respawnSource<see cref="Cocon"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool IsReadyForRessurect(Cocon respawnSource)
        {
            // Needs a spawn source, a level manager and a dead character before the two-player
            // rule applies.
            if (respawnSource == null)
            {
                return false;
            }

            if (LevelMgr == null)
            {
                return false;
            }

            if (!IsReadyForRessurectBasic())
            {
                return false;
            }

            // In two-player mode a dead player respawns only while the partner is alive and within
            // PlayerRespawnDistanceOuter of the cocon. With an outer distance of 20, a partner 25
            // away blocks the respawn; if both players are dead it returns false.
            if (LevelMgr.GameModeTwoPlayers && IsPlayer)
            {
                var otherPlayer = LevelMgr.GetOtherPlayer(this);
                if (!otherPlayer.IsReadyForRessurectBasic())
                {
                    var playerDistance =
                        (respawnSource.GameObject.Position - otherPlayer.GameObject.Position).Length;
                    if (playerDistance > GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDistanceOuter)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The RefreshPlayerInput.
        /// </summary>
        internal void RefreshPlayerInput()
        {
            // Rebinds input, stops both fire modes so no shot stays held from the old bindings,
            // and refreshes the indicator.
            if (inputMgr_ == null)
            {
                return;
            }

            inputMgr_.RefreshAll();

            StopShooting();
            StopShootingSecondary();
            RefreshPlayerIndicator();
        }

        #region AI

        /// <summary>
        /// The IsControlledByAi.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool IsControlledByAi()
        {
            // Characters without an input manager, including all NPCs, count as not AI-controlled.
            if (inputMgr_ == null)
            {
                return false;
            }
            return inputMgr_.IsUsingAi();
        }

        #endregion



        /// <summary>
        /// The RefreshPlayerIndicator.
        /// </summary>
        internal void RefreshPlayerIndicator()
        {
            // Non-players and characters without a level manager are left unchanged.
            if (!IsPlayer)
            {
                return;
            }
            if (LevelMgr == null)
            {
                return;
            }

            // The indicator shows only for a human-controlled, non-passive player.
            SetMarkerVisible(MarkersOwner.MarkerType.PlayerIndicator, !IsControlledByAi() && !IsPassive);

            var colorPlayer1 = GameModel.ConfigRaw.GetColorsSettings().MarkerPlayer1;
            var colorPlayer2 = GameModel.ConfigRaw.GetColorsSettings().MarkerPlayer2;

            // Player1 normally uses the first marker colour and Player2 the second; when
            // GetSwitchInterface returns true the two colours swap.
            if (this == LevelMgr.Player1)
            {
                if (LevelMgr.GetSwitchInterface() == false)
                {
                    SetMarkerColor(MarkersOwner.MarkerType.PlayerIndicator, colorPlayer1);
                }
                else
                {
                    SetMarkerColor(MarkersOwner.MarkerType.PlayerIndicator, colorPlayer2);
                }
            }
            else if (this == LevelMgr.Player2)
            {
                if (LevelMgr.GetSwitchInterface() == false)
                {
                    SetMarkerColor(MarkersOwner.MarkerType.PlayerIndicator, colorPlayer2);
                }
                else
                {
                    SetMarkerColor(MarkersOwner.MarkerType.PlayerIndicator, colorPlayer1);
                }
            }
        }

        protected override void OnPassiveModeChanged()
        {
            // Passive state affects indicator visibility, so it is refreshed after the base
            // handling.
            base.OnPassiveModeChanged();

            RefreshPlayerIndicator();
        }

        internal override void OnGameFinished(LevelManager.LevelStatus status)
        {
            // At game end players close their circle menu, and on a loss by bases their life
            // points are reduced by the full maximum.
            base.OnGameFinished(status);

            if (IsPlayer)
            {
                // stop circle menu (player died)
                GetCircleMenu().Close();
                if (status == LevelManager.LevelStatus.LossByBases)
                {
                    DecreaseLifePoints(null, MaxLifePoints);
                }
            }
        }

        protected override void OnLifePointsChanged(GameplayStatusEventArgs e)
        {
            base.OnLifePointsChanged(e);
            // Only life losses kick the hit spring; healing leaves it alone.
            if (e.DeltaVal < 0.0f)
            {
                if (animHit_ != null && animHit_.InternalAnimation != null)
                {
                    animHit_.DynaWeight.SetVelocity(50.0f);
                }
            }
        }

        internal void OnIntervalLogPlayerPosition(IntervalActionEventArgs e)
        {
            // Checks the logger on every call, since it may have been removed after registration.
            if (LevelMgr.GsLogger != null)
            {
                LevelMgr.GsLogger.LogPlayerPosition(this);
            }
        }

        protected override bool IsUsingPotentialAi()
        {
            // Every NPCController uses the potential-field AI and an HP bar.
            return true;
        }

        protected override bool IsUsingHpBar()
        {
            return true;
        }



        protected override AiUserComponent CreateAiUserInstance()
        {
            // Players get the player AI user and all other characters the NPC one, which later
            // decides the relation classes built below.
            if (IsPlayer)
            {
                return new AiUserPlayer(this);
            }
            return new AiUserNpc(this);
        }



        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            // Player always has a relation to damage fields
            if (IsPlayer && userTarget is AiUserDamageField)
            {
                return true;
            }

            // Player always has a relation to the boss
            if (IsPlayer && userTarget is AiUserBoss)
            {
                return true;
            }

            // Other NPCs don't need a relation to the boss (no need to add link to list of all links of an NPC)
            if (!IsPlayer && userTarget is AiUserBoss)
            {
                return false;
            }

            // Targets not backed by a component wrapper get no relation.
            PotentialAiUserWrapper wrapperTarget = GetWrapperFromUser(userTarget);
            if (wrapperTarget == null)
            {
                return false;
            }

            // Mobile traps never get a relation, for players or NPCs.
            if (wrapperTarget is MobileTrap)
            {
                return false;
            }

            // Static damage fields are linked only for players.
            if (!IsPlayer && wrapperTarget is StaticDamageField)
            {
                return false;
            }

            // NPCs don't need to know links to powerups
            if (!IsPlayer)
            {
                if (wrapperTarget is PowerUp)
                {
                    return false;
                }

                if (wrapperTarget is BossDestroyablePart)
                {
                    return false;
                }
            }

            return true;
        }

        internal PotentialAiUserWrapper GetWrapperFromUser(AiUserBase user)
        {
            // Only AiUserComponent users carry a wrapper; others give null.
            AiUserComponent user2 = user as AiUserComponent;
            if (user2 == null)
            {
                return null;
            }

            return user2.Wrapper;
        }

        
        /// <summary>
        /// Picks the relation class from the source kind (player or NPC) and the target kind; the
        /// checks run in a fixed order, and the first match wins.
        /// </summary>
        internal override AiRelationBase CreateAiRelationInstance(AiUserBase source, AiUserBase target, PotentialAiLink link)
        {
            //Player ====> Damage field
            if (IsPlayer && target is AiUserDamageField)
            {
                var userDmgField = target as AiUserDamageField;
                return new AiRelationPlayerToDamageField(this, userDmgField, link);
            }

            // Player ====> Boss
            if (IsPlayer && target is AiUserBoss)
            {
                var userBoss = target as AiUserBoss;
                // The boss relation is built on the boss wrapper, not on the AI user.
                return new AiRelationPlayerToBoss(this, userBoss.GetBossWrapper(), link);
            }


            PotentialAiUserWrapper wrapperTarget = GetWrapperFromUser(target);
            if (wrapperTarget == null)
            {
                return null;
            }

            //Player, NPC ====> NPC
            var npcTarget = wrapperTarget as NPCController;
            if (npcTarget != null)
            {

                //Player ====> NPC
                if (IsPlayer)
                {
                    var playerTarget = npcTarget;
                    // A player targeting another player gets the player-to-player relation; any
                    // other NPC target gets player-to-NPC.
                    if (playerTarget.IsPlayer)
                    {
                        return new AiRelationPlayerToPlayer(this, playerTarget, link);
                    }

                    var npcTarget2 = npcTarget;
                    return new AiRelationPlayerToNpc(this, npcTarget2, link);
                }

                //NPC ====> Player
                if (npcTarget.IsPlayer)
                {
                    var targetObject = npcTarget;
                    return new AiRelationNpcToPlayer(this, targetObject, link);
                }

                //NPC ====> NPC
                var targetObject2 = npcTarget;
                return new AiRelationNpcToNpc(this, targetObject2, link);
            }

            // Cocons, spawners and towers each have separate player and NPC relation classes.
            Cocon coconTarget = wrapperTarget as Cocon;
            if (coconTarget != null)
            {

                //Player ====> Cocon
                if (IsPlayer)
                {
                    return new AiRelationPlayerToCocon(this, coconTarget, link);
                }

                //NPC ====> Cocon
                return new AiRelationNpcToCocon(this, coconTarget, link);
            }

            PortalSpawner spawnerTarget = wrapperTarget as PortalSpawner;
            if (spawnerTarget != null)
            {

                //Player ====> Spawner
                if (IsPlayer)
                {
                    return new AiRelationPlayerToSpawner(this, spawnerTarget, link);
                }

                //NPC ====> Spawner
                return new AiRelationNpcToSpawner(this, spawnerTarget, link);
            }

            MobileTower towerTarget = wrapperTarget as MobileTower;

            if (towerTarget != null)
            {

                //Player ====> Tower
                if (IsPlayer)
                {
                    return new AiRelationPlayerToTower(this, towerTarget, link);
                }

                //NPC ====> Tower
                return new AiRelationNpcToTower(this, towerTarget, link);
            }

            // Money power-ups, boss parts and static damage fields get relations only from
            // players. Other power-up kinds pass HasRelationTo but reach the log line below and
            // return null.
            if (IsPlayer)
            {

                PowerUpMoney powerupTarget = wrapperTarget as PowerUpMoney;
                if (powerupTarget != null)
                {
                    //Player ====> Money
                    return new AiRelationPlayerToPowerup(this, powerupTarget, link);
                }

                BossDestroyablePart bossPartTarget = wrapperTarget as BossDestroyablePart;
                if (bossPartTarget != null)
                {
                    //Player ====> Boss part
                    return new AiRelationPlayerToBossPart(this, bossPartTarget, link);
                }

                StaticDamageField staticDamageFieldTarget = wrapperTarget as StaticDamageField;
                if (staticDamageFieldTarget != null)
                {
                    //Player ====> Static damage field
                    return new AiRelationPlayerToStaticDamageField(this, staticDamageFieldTarget, link);
                }
            }

            Console.WriteLine("NPCController:CreateAiRelationInstance failed.");
            return null;
        }

        /// <summary>
        /// The GetFearLevel.
        /// </summary>
        /// <returns>The <see cref="float"/>.</returns>
        internal float GetFearLevel()
        {
            // Fear rises as life falls: at 25% life the fear level is 0.75, at full life it is 0.
            var fearLevel = 1.0f - LifePoints.Value01;

            return fearLevel;
        }

        /// <summary>
        /// The IsHacking.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool IsHacking()
        {
            // Without a weapon builder the character is never hacking.
            var weaponBuilder = GetWeaponBuilder();
            if (weaponBuilder == null)
            {
                return false;
            }

            return weaponBuilder.IsHacking();
        }

        /// <summary>
        /// The OnHealByWeapon.
        /// </summary>
        /// <param name="weapon">The weapon<see cref="Weapon"/>.</param>
        /// <param name="healValue">The healValue<see cref="float"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        internal override bool OnHealByWeapon(Weapon weapon, float healValue)
        {
            // When an exact MobileTower, not a subclass, that is not a zombie and can target
            // friendly units heals a character below the fatigued life threshold, the AI stops for
            // 2.4. Healing itself always goes through the base.
            if (weapon != null)
            {
                if (!weapon.Owner.IsZombie && weapon.Pattern.CanTargetFriendlyUnits)
                {
                    if (weapon.Owner.GetType() == typeof(MobileTower))
                    {
                        if (LifePoints.Value01 < GlobalConfig.LIFE_POINTS_FATIGUED_01)
                        {
                            var user = AiUser as AiUserComponent;
                            if (user != null)
                            {
                                user.SetTemporaryStop(2.4f);
                            }
                        }
                    }
                }
            }

            return base.OnHealByWeapon(weapon, healValue);
        }

        /// <summary>
        /// The IsUsingHealingAura.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool IsUsingHealingAura()
        {
            // True only while the rejuvenating aura is enabled; characters without an auras
            // manager return false.
            if (aurasMgr_ == null)
            {
                return false;
            }
            return aurasMgr_.IsAuraEnabled(PowerDefinition.PowerType.RejuvenatingAura);
        }

        internal override void OnChangeStunnedState()
        {
            base.OnChangeStunnedState();

            // Becoming stunned closes the circle menu; leaving stun does not reopen it.
            if (IsStunned)
            {
                var circleMenu = GetCircleMenu();
                if (circleMenu != null)
                {
                    circleMenu.Close();
                }
            }
        }

        /// <summary>
        /// The AddScore.
        /// </summary>
        /// <param name="points">The points<see cref="int"/>.</param>
        /// <param name="positionComponent">The positionComponent<see cref="DestroyableComponent"/>.</param>
        internal void AddScore(int points, DestroyableComponent positionComponent)
        {
            // Points always go into BasicScore; Player1 also feeds Cye's level experience and
            // Player2 feeds Chrome's, while other characters only change the score.
            BasicScore += points;

            if (this == LevelMgr.Player1)
            {
                LevelMgr.CyeExperienceStatusForLevel.IncreaseByValue(
                    points, new GameplayStatusEventArgs(null));
            }
            else if (this == LevelMgr.Player2)
            {
                LevelMgr.ChromeExperienceStatusForLevel.IncreaseByValue(
                    points, new GameplayStatusEventArgs(null));
            }

            if (points != 0)
            {
                // A floating label appears only for non-zero points with a position component; any
                // character other than Player1 gets the Chrome background.
                if (positionComponent != null)
                {
                    var labelText = Helpers.GetStringtableText("add_xp_str", points.ToString());
                    var color = new Color4(0.0f, 1.0f, 0.0f, 1.0f);
                    var infoBG = this == LevelMgr.Player1 ? InfoNumber.InfoBGType.Cye : InfoNumber.InfoBGType.Chrome;
                    var offsetLabel = new Vector2(71.0f, 0.0f);
                    LevelMgr.UiWrapper.Hud.InfoNumManager.ShowLabel(
                        positionComponent,
                        labelText,
                        color,
                        1.0f,
                        4.0f,
                        GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET,
                        offsetLabel,
                        false,
                        InfoNumber.InfoSize.Small,
                        InfoNumber.Behavior.Default,
                        false,
                        true,
                        infoBG);
                }
            }
        }

        /// <summary>
        /// The IsUsingCancelablePowerWeapon.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool IsUsingCancelablePowerWeapon()
        {
            // Without a primary slot nothing counts as a cancelable power weapon.
            if (WeaponSlotPrimary == null)
            {
                return false;
            }
            return WeaponSlotPrimary.GetActiveWeapon().Pattern.IsCancelable();
        }

        /// <summary>
        /// The GetCancelablePowerWeaponSlot.
        /// </summary>
        /// <returns>The <see cref="PowerEquipmentSlot"/>.</returns>
        internal PowerEquipmentSlot GetCancelablePowerWeaponSlot()
        {
            if (WeaponSlotPrimary == null)
            {
                return null;
            }

            // Allow to cancel only WeaponMissleLauncher-based weapons (not laser weapons for example)
            var mslWeapon = WeaponSlotPrimary.GetActiveWeapon() as WeaponMissleLauncherBase;
            if (mslWeapon == null)
            {
                return null;
            }
            // Returns the slot the weapon was linked to in InitWeapons.
            return mslWeapon.GetLinkedPowerSlot();
        }

        /// <summary>
        /// The CancelPowerWeapon.
        /// </summary>
        internal void CancelPowerWeapon()
        {
            // Cancelling means going back to the slot's default weapon.
            if (WeaponSlotPrimary == null)
            {
                return;
            }
            WeaponSlotPrimary.SetDefaultWeapon();
        }

        public override void IncreaseBoostPoints(int value)
        {
            // Blocked entirely while CanUseBoost is false.
            if (!CanUseBoost)
                return;

            base.IncreaseBoostPoints(value);
        }

        internal override void ActionUseBoost()
        {
            // Boost use is blocked the same way while CanUseBoost is false.
            if (!CanUseBoost)
                return;

            base.ActionUseBoost();

        }
    }
}
