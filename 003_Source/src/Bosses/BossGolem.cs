/*
 * A golem boss driven by an animation state machine created in InitializeLate. In the Working
 * state the golem can take damage, shows its label and uses potential AI. In Hidden it is paused
 * and its mesh hidden, and in Dead it dies. Each OnUpdate places parts on hand or head joints,
 * advances the machine, derives the gameplay state, counts down a delayed show-up and the
 * stone-effect timers, and turns toward the target. Attacks come from a repeating interval
 * registered by InitAttackParameters, and lethal damage only records the killing weapon until the
 * machine reaches Dead.
 */
using System;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Physics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossGolem : Boss 
    {
        #region Const

        static readonly string JOINT_NAME_HAND = "r_middle2";
        static readonly string JOINT_NAME_HEAD = "gun_lava";
        static readonly string JOINT_NAME_STONE0 = "stone_fx0";
        static readonly string JOINT_NAME_STONE1 = "stone_fx1";
        static readonly string JOINT_NAME_STONE2 = "stone_fx2";

        public static readonly float HandStoneFXDelay = 0.5f;

        #endregion

        #region State variables

        /// <summary>
        /// The weapon that brought life to zero. Non-null makes CanDie true, and it is passed on
        /// when the Dead state triggers the actual death.
        /// </summary>
        Weapon weaponKilledWith_ = null;

        BossGolemAnimationsFsm fsm_ = null;

        /// <summary>
        /// Replaced by InitAttackParameters before the attack interval is registered.
        /// </summary>
        float attackInterval_ = 3.0f;

        #endregion

        #region Animation / Fx

        /// <summary>
        /// Effect countdowns where a non-positive value means idle. An effect plays once when a
        /// running timer drops below zero.
        /// </summary>
        float stoneFX0Delay_ = -1.0f;
        float stoneFX1Delay_ = -1.0f;
        float stoneFX2Delay_ = -1.0f;

        float stoneFXHandDelay_ = -1.0f;

        /// <summary>
        /// Starts true. Lurk sets it and ShowUp clears it.
        /// </summary>
        bool isLurking_ = true;
        Vector3 posToShowUp_ = Vector3.Zero;

        Joint rHandJoint_ = null;
        Joint headJoint_ = null;

        Joint stonefx0_ = null;
        Joint stonefx1_ = null;
        Joint stonefx2_ = null;

        public bool IsLurking
        {
            get 
            { 
                return isLurking_; 
            }
        }

        /// <summary>
        /// Steerable only in Default, so a paused (hidden) or dying golem is not steered.
        /// </summary>
        internal override bool IsSteerable()
        {
            return ((GetGameplayState() == GameplayStates.Default));
        }

        internal bool CanDie()
        {
            return (weaponKilledWith_ != null);
        }

        float showUpDelay_ = 0.0f;

        internal override bool IsEnabledForWeapons()
        {
            return (GetGameplayState() == GameplayStates.Default);
        }

        /// <summary>
        /// Returns false regardless of state. The golem's attacks are started by OnIntervalAttack
        /// instead.
        /// </summary>
        internal override bool CanAttack()
        {
            return false;
        }

        internal override bool CanBeAttacked()
        {
            // Before InitializeLate creates the state machine, the golem counts as attackable.
            // Afterwards, only Working allows it.
            if (fsm_ == null)
            {
                return true;
            }

            return fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemWorking>();
        }

        public override bool ShouldDisplayLabel
        {
            get 
            {
                if (fsm_ == null)
                {
                    return false;
                }

                return fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemWorking>(); 
            }
        }

        protected override bool IsUsingPotentialAi()
        {
            if (fsm_ == null)
            {
                return true;
            }

            return fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemWorking>();
        }

        /// <summary>
        /// Outside Dead, life reaching zero only stores the weapon. OnUpdate calls this again once
        /// the machine is in Dead, and the base death then kills the parts, sets Dying and raises
        /// the end-level check.
        /// </summary>
        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            if (fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemDead>())
            {
                base.OnLifePointsReachesZero(e);
            }
            else
            {
                weaponKilledWith_ = e.Weapon;
            }
        }

        internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
        {
            // Damage from a weapon whose owner shares the golem's zombie flag is ignored. So is
            // all damage outside Working.
            if (IsZombie == weapon.Owner.IsZombie)
            {
                return false;
            }

            if (fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemWorking>())
            {
                return base.OnDamageByWeapon(weapon, damage, isPowerShot, isElementalDamage);
            }

            return false;
        }

        /// <summary>
        /// Paused is the state used while hidden, so the mesh visibility tracks it.
        /// </summary>
        protected override void OnChangeGameplayState(GameplayStates prevState, GameplayStates newState)
        {
            if (newState == GameplayStates.Paused)
            {
                this.GameObject.MeshRenderer.Visible = false;
            }
            else
            {
                this.GameObject.MeshRenderer.Visible = true;
            }
            base.OnChangeGameplayState(prevState, newState);
        }

        protected override AiUserComponent CreateAiUserInstance()
        {
            return new AiUserBoss(this);
        }

        #endregion

        protected override void InitializeLate()
        {
            base.InitializeLate();

            AnimationsEnabled = true;

            AnimationHelpers.ClearAllAnimationsWeights(this.GameObject.SpatialObject);

            // Created after the base setup and after clearing animation weights. The joints looked
            // up below are read by OnUpdate and the stone effects.
            fsm_ = new BossGolemAnimationsFsm(this);

            rHandJoint_ = this.GameObject.RiggedObject.Joints.FindByName(JOINT_NAME_HAND);
            headJoint_ = this.GameObject.RiggedObject.Joints.FindByName(JOINT_NAME_HEAD);

            stonefx0_ = this.GameObject.RiggedObject.Joints.FindByName(JOINT_NAME_STONE0);
            stonefx1_ = this.GameObject.RiggedObject.Joints.FindByName(JOINT_NAME_STONE1);
            stonefx2_ = this.GameObject.RiggedObject.Joints.FindByName(JOINT_NAME_STONE2);

            // float.MinValue keeps the show-up countdown idle until ShowUpWithDelay sets it.
            showUpDelay_ = float.MinValue;

            // Turns off AI steering for the golem.
            UseAiSteering = false;
        }


        internal void PlayStoneFXSequence()
        {
            // Each of the three stone effects gets its own random delay between 0.5 and 2.5, so
            // they start staggered.
            stoneFX0Delay_ = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 2.5f);
            stoneFX1Delay_ = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 2.5f);
            stoneFX2Delay_ = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 2.5f);
        }

        /// <summary>
        /// A delay of zero or less never plays, because UpdateStoneFX only advances timers above
        /// zero.
        /// </summary>
        internal void PlayStoneFXOnHand(float delay)
        {
            stoneFXHandDelay_ = delay;
        }

        /// <summary>
        /// Each tick refreshes the weapon choice and stops any shooting. It fires again only when
        /// the golem is idle in Working and has both a slot and a target.
        /// </summary>
        internal void OnIntervalAttack(IntervalActionEventArgs e)
        {
            UpdateBestWeapon();
            this.OnInputActionStopShooting();

            if (CanPerformAction())
            {
                if ((bestRangeWeaponSlot_ != null) &&
                    (bestTarget_ != null))
                {
                    bestRangeWeaponSlot_.GetActiveWeapon().ShootingTargetPosition = bestTarget_.GameObject.Position;
                    this.OnInputActionStartShooting();
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Requires the state machine to exist and be in Working, and the working sub-machine to be
        /// in Idle.
        /// </summary>
        internal bool CanPerformAction()
        {
            if (fsm_ == null)
            {
                return false;
            }
            if (fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemWorking>() == false)
            {
                return false;
            }

            BossGolemAnimationsFsm.BossStateGolemWorking working = fsm_.GetCurrentState() as BossGolemAnimationsFsm.BossStateGolemWorking;
            if (working == null)
            {
                return false;
            }

            BossGolemWorkingAnimationsFsm workingFsm = working.GetWorkingFsm();
            if (workingFsm == null)
            {
                return false;
            }
            if (workingFsm.IsInState<BossGolemWorkingAnimationsFsm.BossStateGolemWorkingIdle>() == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shooting requests made outside the idle working state are dropped.
        /// </summary>
        protected override void OnInputActionStartShooting()
        {
            if (CanPerformAction() == false)
            {
                return;
            }

            base.OnInputActionStartShooting();
        }


        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (IsDyingOrDead)
            {
                return;
            }

            // Each part is placed at the right hand. A part whose active weapon uses a spray
            // pattern is moved to the head joint instead.
            foreach (var part in this.BossParts)
            {
                if (rHandJoint_ != null)
                {
                    part.GameObject.Position = rHandJoint_.WorldPosition;
                }

                if (part.WeaponSlotPrimary.GetActiveWeapon().Pattern is PSpray)
                {
                    part.GameObject.Position = headJoint_.WorldPosition;
                }
            }

            if (fsm_ != null)
            {
                fsm_.OnUpdate(e);
            }

            // Gameplay state follows the state machine every frame. Hidden pauses, Dead triggers
            // death, and any other state is Default.
            if (fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemHidden>())
            {
                SetGameplayState(GameplayStates.Paused);
            }
            else if (fsm_.IsInState<BossGolemAnimationsFsm.BossStateGolemDead>())
            {
                OnLifePointsReachesZero(new GameplayStatusEventArgs(weaponKilledWith_));
            }
            else
            {
                SetGameplayState(GameplayStates.Default);
            }

            // Counts down only while non-negative, and ShowUp is called once on crossing below
            // zero. For example, a delay of 0.1 with a step of 0.16 becomes -0.06 and shows up.
            if (showUpDelay_ >= 0.0f)
            {
                showUpDelay_ -= e.TimeStep;
                if (showUpDelay_ < 0.0f)
                {
                    ShowUp(posToShowUp_);
                }
            }

            UpdateBossRotation();

            UpdateStoneFX(e.TimeStep);
        }

        private void UpdateStoneFX(float timeStep)
        {
            if (stoneFX0Delay_ > 0.0f)
            {
                stoneFX0Delay_ -= timeStep;
                if (stoneFX0Delay_ < 0.0f)
                {
                    LevelMgr.VfxMgr.PlayOnPosition("GolemFlyingStones", stonefx0_.WorldPosition, false);
                }
            }

            if (stoneFX1Delay_ > 0.0f)
            {
                stoneFX1Delay_ -= timeStep;
                if (stoneFX1Delay_ < 0.0f)
                {
                    LevelMgr.VfxMgr.PlayOnPosition("GolemFlyingStones", stonefx1_.WorldPosition, false);
                }
            }

            if (stoneFX2Delay_ > 0.0f)
            {
                stoneFX2Delay_ -= timeStep;
                if (stoneFX2Delay_ < 0.0f)
                {
                    LevelMgr.VfxMgr.PlayOnPosition("GolemFlyingStones", stonefx2_.WorldPosition, false);
                }
            }

            if (stoneFXHandDelay_ > 0.0f)
            {
                stoneFXHandDelay_ -= timeStep;
                if (stoneFXHandDelay_ < 0.0f)
                {
                    // The hand effect uses the hand's X and Z but is dropped to floor level.
                    Vector3 pos = rHandJoint_.WorldPosition;
                    pos.Y = LevelMgr.FloorLevel;
                    LevelMgr.VfxMgr.PlayOnPosition("GolemFlyingStones", pos, false);
                } 
            }
        }

        /// <summary>
        /// Faces the best target, or the midpoint between players when there is none. Only yaw is
        /// applied, to the golem and to every part.
        /// </summary>
        internal void UpdateBossRotation()
        {
            if (this.CanRotate == false)
            {
                return;
            }

            Vector3 forward = Vector3.Zero;
            if (bestTarget_ != null)
            {
                forward = bestTarget_.GameObject.Position - this.GameObject.Position;
            }
            else
            {
                forward = LevelMgr.CalculatePosBetweenPlayers() - this.GameObject.Position;
            }

            forward.Normalize();

            YawPitchRoll ypr = YawPitchRoll.FromForward(forward);
            SetInputYaw(ypr.Yaw);

            foreach (var part in this.BossParts)
            {
                part.SetInputYaw(ypr.Yaw);
            }
        }

        /// <summary>
        /// Has no effect once dying or dead. Otherwise it stops all parts shooting before marking
        /// the golem as lurking.
        /// </summary>
        public void Lurk()
        {
            if (IsDyingOrDead)
            {
                return;
            }

            FinishShooting();
            isLurking_ = true;
        }

        public void ShowUp(Vector3 pos)
        {
            if (IsDyingOrDead)
            {
                return;
            }

            isLurking_ = false;
            // Keeps the current height; only X and Z come from the given position.
            SetPhysicsPosition(new Vector3(pos.X, this.GameObject.Position.Y, pos.Z));
        }

        public void ShowUpWithDelay(Vector3 pos)
        {
            // A pending show-up is not restarted. A new one draws a random delay between 1 and 4
            // and stores the target position for OnUpdate.
            if (showUpDelay_ > 0.0f)
            {
                return;
            }

            showUpDelay_ = RndManager.GetRandomSingle(RndManager.GenType.Ai, 1.0f, 4.0f);
            posToShowUp_ = pos;
        }

        


        /// <summary> Creates the golem game object with its rigged renderer and cylinder collider. </summary>
        public static BossGolem InitBossGolem(GameWorld gameWorld, string patternName, string gameObjectName)
        {
            if (String.IsNullOrEmpty(patternName))
            {
                return null;
            }
            if (String.IsNullOrEmpty(gameObjectName))
            {
                return null;
            }
            if (gameWorld == null)
            {
                return null;
            }

            // Logs and returns null when the name does not resolve to a PBoss pattern.
            PBoss pattern = GameModel.GetCharacterPattern(patternName, false) as PBoss;
            if (pattern == null)
            {
                System.Console.WriteLine("ERROR - NO PATTERN: " + patternName);
                return null;
            }
            BossGolem boss = new BossGolem();
            // A rigged renderer supplies the joints that InitializeLate looks up.
            RiggedMeshRenderer meshRenderer = new RiggedMeshRenderer(boss.ModelName);
            Helpers.EnableShadowsForRenderer(meshRenderer);



            // Same collider setup as InitBoss, with the radius scaled from the pattern's
            // rigid-body radius.
            var npcCollider = new CylinderCollider
            {
                CollisionDetection = true,
                CollisionResponse = false,
                CollisionCategory = CollisionCategories.Category12,
                CollisionMask = CollisionCategories.Category9 | CollisionCategories.Category10 | CollisionCategories.Category13 | CollisionCategories.Category14,
                Radius = 1.0f * GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pattern.RigidBodyRadius,
                Height = 2.0f,
                Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y,
            };

            Component[] gameObjectComponents =
            {
                meshRenderer,
                npcCollider,
                boss
            };

            GameObject gameObject = new GameObject(gameObjectName, gameObjectComponents);
            gameWorld.GameObjects.Add(gameObject);

            // Starts on the zombie side, which OnDamageByWeapon compares against each attacker's
            // owner.
            boss.IsZombie = true;
            boss.PatternName = pattern.PatternName;

            return boss;
        }

        /// <summary>
        /// Stores the interval and registers OnIntervalAttack as a continuous action using it.
        /// Attacks begin only after this call.
        /// </summary>
        internal void InitAttackParameters(float attackGolemDelay_)
        {
            attackInterval_ = attackGolemDelay_;
            IntervalActionsMgr.RegisterContinuousAction(attackInterval_, 0.5f, OnIntervalAttack, null);
        }
    }
}
