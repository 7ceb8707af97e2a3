/*
 * Implements the shared behaviour of player avatars and bots on top of PatternOwner: identity,
 * speed, sounds, collisions, death, radar display and boost handling. A character counts as a
 * player when its GameObject carries one of the two configured player names, and many overrides
 * branch on that and on IsZombie. InitializeEarly registers the sound set and InitializeLate turns
 * on the status-effect flags. OnLifePointsReachesZero drives the move into the Dying state, and
 * pattern changes re-roll the speed factor that SpeedModifiers multiplies with the others.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Physics;
using Engine.Math;
using Engine.Imaging;
using Engine.Framework;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.VanishSystem;
using GartaLix.ObjectSystem.Interfaces;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem
{
    /// <summary>
    /// Represents a character in the gameplay that can hold weapons, collide with the scenario and
    /// receive damage. It can be a player controlled avatar or a bot.
    /// </summary>
    [GameObjectComponentAttribute]
    public abstract class ZombieController : PatternOwner, IDisplayableOnRadar
    {
        /********************************************************************/
        #region [Properties] identity
        /********************************************************************/

        /// <summary>
        /// Shortcut for getting the AI brain as its specific class.
        /// </summary>
        /// <returns></returns>
        public PCharacter GetPattern()
        {
            // Returns null when the current Pattern is not a PCharacter.
            return Pattern as PCharacter;
        }

        internal override bool IsSteerable()
        {
            return true;
        }

        /// <summary>
        /// Info about AI is also stored in zombie controller,
        /// because both the "autoplay" feature and bots need it.
        /// 
        /// If it false, user input scanning will be disabled,
        /// no collision response and autoshooting will be used.
        /// </summary>
        bool isControlledByAI_ = true;
        [Category("Gameplay")]
        [Editor(@"Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool IsControlledByAI
        {
            // Defaults to true, so a character is AI-controlled until this is set to false.
            get { return isControlledByAI_; }
            set { isControlledByAI_ = value; }
        }

        /// <summary>
        /// Is the avatar under player control. It can be a player1 or player2.
        /// To decide the input keys to use when this characters is selected
        /// it is used an index in the accessor ZombieControllerData.GetKeyMapping().
        /// </summary>
        [Browsable(false)]
        public bool IsPlayer
        {
            get
            {
                // IsPlayer1 and IsPlayer2 read GameObject.Name directly, so only this property
                // tolerates a missing GameObject.
                if (GameObject == null)
                    return false;

                return IsPlayer1() || IsPlayer2();
            }
        }

        public bool IsPlayer1()
        {
            // Identity is by object name: it must equal the configured player-one name exactly.
            return GameObject.Name == GlobalConfig.NAME_PLAYER_1;
        }

        public bool IsPlayer2()
        {
            return GameObject.Name == GlobalConfig.NAME_PLAYER_2;
        }

        /// <summary>
        /// HP Bar gets in the way during the cocon animation.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        internal override bool ShouldUseGhostCollider
        {
            get
            {
                // Players always use the ghost collider; other characters defer to the base rule.
                if (IsPlayer)
                    return true;

                return base.ShouldUseGhostCollider;
            }
        }

        protected override bool IsUsingHpBar()
        {
            return true;
        }

        #endregion

        /********************************************************************/
        #region [Properties] attributes
        /********************************************************************/

        /// <summary>
        /// Characters don't increase life with boost.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        public override float MaxLifePoints
        {
            // Overridden only to return the base value; no boost is added here.
            get
            {
                return base.MaxLifePoints;
            }
        }



        /// <summary>
        /// Most entities randomize the speed a little inside a small range...
        /// </summary>
        float speedRnd_ = 1.0f;

        [Browsable(false)]
        [NonSerializable]
        internal override float SpeedModifiers
        {
            get
            {
                float modifUsers = 1.0f;

                // The initial 1.0 is overwritten: zombies and humans each take their own
                // configured multiplier.
                modifUsers = IsZombie ?
                    GameModel.ConfigRaw.GetVariousSettings().VelocityMultiplierZombie :
                    GameModel.ConfigRaw.GetVariousSettings().VelocityMultiplierHuman;

                float modifFreeze = 1.0f;

                // A frozen character takes the configured frozen multiplier in place of 1.
                if (IsFreezed)
                {
                    // is frozen
                    modifFreeze = GameModel.ConfigRaw.GetVariousSettings().VelocityMultiplierFreezed;
                }

                float modifPowerBoost = GetPowerBoostModifier();
                float modifCarry = GetTransportItemSpeedModifier();

                float modifSuperHero = 1.0f;

                // The doubling applies only to players while LevelManager.SuperHeroEnabled is set.
                if (LevelManager.SuperHeroEnabled && IsPlayer)
                {
                    // is super hero
                    modifSuperHero = 2.0f;
                }

                float modifTest = 1.0f;

                // All factors multiply. Example: speedRnd_ 1.1, user multiplier 0.8, boost
                // multiplier 1, not frozen, no carry slowdown and super hero on for a player gives
                // 1.1 * 0.8 * 2 = 1.76.
                return speedRnd_ * modifUsers * powerupBoostMultipler_.GetValue() * modifFreeze * modifPowerBoost * modifCarry * modifSuperHero * modifTest;
            }
        }

        private float GetPowerBoostModifier()
        {
            // Always 1, so this factor leaves the speed unchanged.
            return 1.0f;
        }

        private float GetTransportItemSpeedModifier()
        {
            WeaponBuilder builder = GetWeaponBuilder();

            // Characters without a weapon builder are not slowed by carrying.
            if(builder == null)
            {
                return 1.0f;
            }

            return builder.GetCarryingSpeedModifier();
        }

        protected override void RigidBodySetup(RigidBody body)
        {
            base.RigidBodySetup(body);

            // The lower friction is applied only when the global hit-force flag is on.
            if (GlobalConfig.USE_ENEMIES_GOT_HIT_FORCE)
            {
                body.FrictionCoefficient = 0.2f;
            }
        }

        #endregion

        /********************************************************************/
        #region [Abstract] interface
        /********************************************************************/

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override bool ShouldUseRepulsion()
        {
            // Players are never repelled; every other character is.
            if (IsPlayer)
                return false;

            return true;
        }

        protected override bool ShouldAvoid(DestroyableComponent entityToAvoid)
        {
            if (!base.ShouldAvoid(entityToAvoid))
                return false;

            ZombieController targetController = entityToAvoid as ZombieController;

            if (targetController != null)
            {
                // A base refusal ends the check first; passive characters are never avoided.
                if (targetController.IsPassive)
                    return false;

                // By the code, a zombie skips avoiding a non-zombie, while every other pairing,
                // and any entity that is not a ZombieController, is avoided once the base check
                // allows it.
                if (IsZombie && !targetController.IsZombie)
                {
                    // humans should not avoid zombies,
                    // so they don't do a slowmo to get out when they are around a zombie
                    return false;
                }
            }

            return true;
        }

        protected override void OnChangePattern()
        {
            base.OnChangePattern();

            // Re-rolled on every pattern change. Example: BaseSpeed 0.9 and SpeedVariation 0.2
            // with a random value of 0.5 give 1.0. GetPattern must return a PCharacter here, or
            // the null result throws.
            speedRnd_ = this.GetPattern().BaseSpeed + this.GetPattern().SpeedVariation * Helpers.getRandom01();
        }

        /// <summary>
        /// Reads initial stats (for enemies) or global stats (for players).
        /// </summary>
        protected override void InitializeLate()
        {
            base.InitializeLate();

            // The end-level event is registered here; OnChangeZombieState raises its check later.
            RegisterEndLevelEvent();

            // Player and Enemies should always receive safeAreas
            EnableSafeAreaSystem = true;

            // Every character gets these status effects, players and bots alike.
            IsFreezable = true;
            IsStunable = true;
            IsTakingDamageOvertime = true;
            IsConfusable = true;
            IsDisarmable = true;

            // All characters can receive any damage whenever they want.
            CanBeVulnerable = true;

            // Only players become boostable; bots never receive boost powerups.
            if (IsPlayer)
            {
                // Players can receive boost powerups
                IsBoostable = true;
            }

            UpdateGfx();
        }

        protected override void OnChangeZombieState()
        {
            base.OnChangeZombieState();

            // Each zombie state change refreshes the graphics before raising the end-level check.
            UpdateGfx();

            RiseCheckEndLevelEvent();
        }

        protected override void InitializeEarly(LoadEventArgs e)
        {
            base.InitializeEarly(e);
            // Players register interface, boost and voice-over sounds; other characters register
            // only death and respawn sounds, so later PlaySound keys belong to one set or the
            // other.
            if (IsPlayer)
            {
                // Player Voices
                InitSound("turn_into_zombie", "sounds\\player\\player_die.wav", 10.0f, 0.5f);
                InitSound("game_over", "sounds\\player\\level_loss.wav", 10.0f, 1.0f);
                InitSound("equipment_hover", "sounds\\ingame\\equipment_hover.wav", 10.0f, 0.2f);
                InitSound("equipment_open", "sounds\\ingame\\equipment_open.wav", 10.0f, 0.5f);
                InitSound("equipment_close", "sounds\\ingame\\equipment_close.wav", 10.0f, 0.5f);
                InitSound("tower_throw_failed", "sounds\\turrets\\tower_put_fail.wav", 10.0f, 1.0f);
                InitSound("message_time_beep", "sounds\\ingame\\message_time_beep.wav", 10.0f, 1.0f);
                InitSound("message_appear_new_wave", "sounds\\ingame\\message_appear_new_wave.wav", 10.0f, 1.0f);
                InitSound("use_boost", "sounds\\player\\player_boost.wav", 10.0f, 1.0f);
                InitSound("switch_players", "sounds\\player\\player_switch.wav", 10.0f, 1.0f);

                // Each player uses its own voice sample for the boost sounds.
                InitSound("boost_ready", IsPlayer1() ?
                    "sounds\\player\\cye_boost_ready.wav" :
                    "sounds\\player\\chrome_boost_ready.wav", 10.0f, 1.0f);
                InitSound("boost_full", IsPlayer1() ?
                    "sounds\\player\\cye_boost_full.wav" :
                    "sounds\\player\\chrome_boost_full.wav", 10.0f, 1.0f);

                //Voice Overs
                InitSound("reactor_under_attack", "sounds\\voices\\reactor_under_attack.wav", 10.0f, 1.0f);
                // Each voice-over is marked non-positional right after its InitSound with the same
                // key.
                SetIsPositionalForSound("reactor_under_attack", false);
                InitSound("reactor_destroyed", "sounds\\voices\\reactor_destroyed.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("reactor_destroyed", false);
                InitSound("player_level_up", "sounds\\voices\\player_level_up.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("player_level_up", false);
                InitSound("player_boost_ready", "sounds\\voices\\player_boost_ready.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("player_boost_ready", false);
                InitSound("player_is_dead", "sounds\\voices\\player_is_dead.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("player_is_dead", false);
                InitSound("enemy_wave_defeated", "sounds\\voices\\enemy_wave_defeated.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("enemy_wave_defeated", false);
                InitSound("enemy_wave_final_coming", "sounds\\voices\\enemy_wave_final_coming.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("enemy_wave_final_coming", false);
                InitSound("enemy_wave_incoming", "sounds\\voices\\enemy_wave_incoming.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("enemy_wave_incoming", false);
                InitSound("level_completed", "sounds\\voices\\level_completed.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("level_completed", false);
                InitSound("level_failed", "sounds\\voices\\level_failed.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("level_failed", false);
                InitSound("reactor_ready_for_hacking", "sounds\\voices\\reactor_ready_for_hacking.wav", 10.0f, 1.0f);
                SetIsPositionalForSound("reactor_ready_for_hacking", false);
            }
            else
            {
                InitSound("enemy_die_organic", "sounds\\enemies\\enemy_die_organic.wav", 10.0f, 0.5f);
                InitSound("enemy_die_metallic", "sounds\\enemies\\enemy_die_metallic.wav", 10.0f, 0.5f);
                InitSound("enemy_respawn", "sounds\\enemies\\enemy_respawn.wav", 10.0f, 1.0f);
            }
        }

        protected override void UpdateGfx()
        {
            // called to update _model and _cocon
            base.UpdateGfx();

            if (GameObject == null)
                return;

            // ResetInitialScale runs only when the object exists and has a mesh renderer.
            if (GameObject.MeshRenderer == null)
                return;

            ResetInitialScale();
        }

        protected override void OnCollision(CollisionEventArgs e)
        {
            base.OnCollision(e);

            // Collisions are ignored when ShouldUseCollision is false or the event has no
            // collider.
            if(!ShouldUseCollision())
            {
                return;
            }

            if(e.Collider == null)
            {
                return;
            }

            // The reaction belongs to the other collider: it runs only when that collider carries
            // an IInteractiveForRobot component that accepts this character.
            IInteractiveForRobot colliderScript = (IInteractiveForRobot)Helpers.TryGetComponentOfType<IInteractiveForRobot>(e.Collider.Components);
            if ( colliderScript != null && colliderScript.IsAbleToCollide(this) ) 
			{
                colliderScript.CollisionReaction(this);
            }
        }

        #endregion

        /********************************************************************/
        #region [Events] management
        /********************************************************************/

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // Paused frames leave the steering flags as they are.
            if (IsGamePaused)
            {
                return;
            }

            // Checked after the base update, so every frame in these states clears forward
            // movement and both shoot actions.
            if (IsDyingOrDead || IsInCocon || LevelMgr.IsGameFinished())
            {
                SteerForward = false;
                SteerActionShoot = false;
                SteerActionShootSecondary = false;
            }
        }

        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            // Only a character in the Default state handles a zero-life event; once it is Dying,
            // later calls return before base handling, sounds or frag counting.
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return;

            base.OnLifePointsReachesZero(e);

            SetGameplayState(GameplayStatesUser.GameplayStates.Dying);

            if(IsPlayer)
            {
                // Players cancel any hack in progress; this assumes a weapon builder is present.
                GetWeaponBuilder().ActionHackCancel();
            }

            // A non-zombie plays the turning sound; zombies pick their death sound from the
            // pattern's tissue type.
            if (!IsZombie)
            {
                // player or human (turn into zombie)  MAKE SOUNDS

                PlaySound("turn_into_zombie");
            }
            else
            {
                // is zombie

                switch (Pattern.Tissue)
                {
                    case CharacterPattern.TissueType.Organic:

                        PlaySound("enemy_die_organic");

                        break;

                    case CharacterPattern.TissueType.Metallic:

                        PlaySound("enemy_die_metallic");

                        break;
                }
            }

            // Frag annouce
            if (e.Weapon != null)
            {
                // The frag goes to the owner of the killing weapon; without a weapon no frag is
                // given.
                e.Weapon.Owner.AddFrag();
            }
        }
        #endregion

        #region [Interface] IDisplayableOnMiniMap
        public bool CanBeVisibleOnRadar()
        {
            if (IsPassive)
            {
                // like decorative items
                return false;
            }

            // Shown only while not dying or dead and while IsInCocon is false.
            return !IsDyingOrDead && !IsInCocon;
        }

        public Color3 GetColorForRadar()
        {
            // The player check comes first, so a player shows the player colour even when IsZombie
            // is true.
            if (IsPlayer)
                return GlobalConfig.OSD_MINIMAP_COLOR_PLAYER;

            if (!IsZombie)
                return GlobalConfig.OSD_MINIMAP_COLOR_HUMAN;

            return GlobalConfig.OSD_MINIMAP_COLOR_ZOMBIE;
        }

        public int GetPriorityOnRadar()
        {
            // Priority depends only on IsZombie, players included.
            if (!IsZombie)
                return GlobalConfig.OSD_MINIMAP_PRIORITY_HUMAN;

            return GlobalConfig.OSD_MINIMAP_PRIORITY_ZOMBIE;
        }

        #endregion

        #region [Overrides] Attributes
        /// <summary>
        /// Checks run in order: player input lock, friendly fire, base damage, then the red-border
        /// blink. Friendly fire is refused when the weapon's pattern disallows it and the weapon's
        /// IsZombie matches this character's, for example a zombie weapon hitting a zombie. Any
        /// false result stops the later steps, so the blink only follows damage the base accepted.
        /// </summary>
        internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
        {
            // kill animation in game
            if (IsPlayer && IntervalActionsMgr.HasOneTimeAction(IntervalActionId.DisableInputByWeapon))
                return false;

            // maybe it is a friendly fire and should not apply damage
            if (weapon.Pattern.CanDamageFriendlyUnits == false
                &&
                weapon.IsZombie == this.IsZombie)
                return false;

            bool damageCompleted = base.OnDamageByWeapon(weapon, damage, isPowerShot, isElementalDamage);

            if (damageCompleted == false)
                return false;

            // if the hit comes from a zombie to a player, then we have to make the red border blink
            if (IsPlayer)
                LevelMgr.FullscreenFxMgr.FxDamage.BlinkDamage(this);

            return damageCompleted;
        }

        internal override void OnBlowByWeapon(Weapon weapon, Vector3 distance)
        {
            base.OnBlowByWeapon(weapon, distance);
        }

        protected override void OnDrawHelper(DebugDrawEventArgs e)
        {
            base.OnDrawHelper(e);
        }

        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            // Only characters in the Default state can be targeted; every other state is rejected
            // before the base rules.
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return false;

            return base.IsValidAsTarget(source);
        }
        #endregion

        #region [Overrides] preparation
        [Browsable(false)]
        [NonSerializable]
        public override bool ShouldDisplayLabel
        {
            get
            {
                // Passive characters and dying or dead ones never show a label.
                if (IsPassive)
                {
                    // like decorative items
                    return false;
                }

                if(IsDyingOrDead)
                {
                    return false;
                }

                return base.ShouldDisplayLabel;
            }
        }
        #endregion

        #region [Overrides] death LOGIC BugFIX
        protected override void OnDeadLevelReached()
        {
            base.OnDeadLevelReached();

            // Reaching the dead level removes a full MaxLifePoints of life with no weapon
            // attached.
            DecreaseLifePoints(null, MaxLifePoints);
        }
        #endregion

        #region [Overrides] boost LOGIC
        public override void IncreaseBoostPoints(int value)
        {
            base.IncreaseBoostPoints(value);
        }

        internal override void ActionUseBoost()
        {
            // Below the minimum the call returns silently: no boost, label or sound.
            if (boostPoints_ < GlobalConfig.BOOST_POINTS_MIN_TO_USE)
                return;

            base.ActionUseBoost();

            // After the base boost runs, a white bonus label with the boost message is shown,
            // followed by the boost sound.
            ShowLabelBonus(Helpers.GetStringtableText("msg_boost_activated"),
            false,
            Color4.White,
            GlobalConfig.OSD_LABEL_BONUS_DURATION,
            GlobalConfig.OSD_LABEL_BONUS_OFFSET,
            GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET,
            Vector2.Zero);

            // sounds
            PlaySound("use_boost");
        }

        protected override void OnChangeGameplayState(GameplayStatesUser.GameplayStates prevState, GameplayStatesUser.GameplayStates newState)
        {
            base.OnChangeGameplayState(prevState, newState);

            // Entering ReadyToReuse clears the stun so a reused character starts unstunned.
            if (newState == GameplayStatesUser.GameplayStates.ReadyToReuse)
            {
                // reset crucial attributes
                IsStunned = false;
                StunTimer = 0.0f;
            }
        }

        protected override void OnBoostPointsReady()
        {
            base.OnBoostPointsReady();

            // Boost-ready feedback, both sounds and the hint, is given only to players.
            if (!IsPlayer)
                return;

            PlaySound("boost_ready");
            PlaySound("player_boost_ready");

            // The Boost hint is offered through TryToAddHint each time a player's boost becomes
            // ready.
            LevelMgr.TryToAddHint(GameFeatureInfo.Boost);
        }

        protected override void OnBoostPointsFull()
        {
            base.OnBoostPointsFull();

            // Only players play the boost-full sound.
            if (!IsPlayer)
                return;

            PlaySound("boost_full");
        }
        #endregion
    }
}
