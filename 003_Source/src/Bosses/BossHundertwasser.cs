/*
 * Defines a two-phase boss. The first-phase type stands still, ignores weapon damage, is neither
 * attackable nor a valid target, and cannot attack. The phase-two subclass turns toward a target,
 * moves toward it and fires its range weapon on a repeating interval. The phase-two factory builds
 * the game object from a boss pattern, a rigged mesh and a cylinder collider, then adds it to the
 * world. InitializeLate creates the state machine and two boss parts; interval attacks start only
 * once InitTimers registers them, and SetDizzy blocks attacks until enough interval calls have
 * counted the dizzy time down.
 */
using Engine.Physics;
using System;
using System.Linq;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using Engine.Math;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Bosses
{
    /// <summary>
    /// Imobile boss required to fight in first phase, does nothing
    /// </summary>
    public class BossHundertwasser : Boss
    {
        #region Public Methods

        #endregion

        #region Overriden Methods
        /// <summary>
        /// Steering input is accepted only while the gameplay state is Default; every other state
        /// blocks it.
        /// </summary>
        internal override bool IsSteerable()
        {
            return (GetGameplayState() == GameplayStatesUser.GameplayStates.Default);
        }

        protected override bool IsUsingPotentialAi()
        {
            return true;
        }

        public override bool ShouldDisplayLabel
        {
            get { return false; }
        }

        /// <summary>
        /// The phase-two subclass does not replace this or the targeting overrides below, so it
        /// inherits the same immunity and cannot be chosen as a target.
        /// </summary>
        internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
        {
            return false; // no damage from weapons
        }

        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            return false; // not target for enemies zombie system
        }

        internal override bool IsEnabledForWeapons()
        {
            return false; // player cannot shoot me
        }

        internal override bool CanAttack()
        {
            return false;
        }

        internal override bool CanBeAttacked()
        {
            return false;
        }

        /// <summary>
        /// Returning false keeps AI steering off; phase two moves by setting its physics velocity
        /// directly instead.
        /// </summary>
        public override bool UseAiSteering
        {
            get { return false; } // does not moves - basic stuff
        }

        /// <summary>
        /// Each boss instance gets its own AiUserBoss bound to itself.
        /// </summary>
        protected override AiUserComponent CreateAiUserInstance()
        {
             // creates ai blackboard entry
            AiUserComponent aiUser = new AiUserBoss(this);
            return aiUser;
        }

        /// <summary>
        /// Base initialization runs first, then rotation is locked here; the phase-two override
        /// turns rotation back on after calling this method.
        /// </summary>
        protected override void InitializeLate()
        {
            base.InitializeLate();

            AnimationsEnabled = true;
            AnimationHelpers.ClearAllAnimationsWeights(GameObject.SpatialObject); // Prevent T-pose after init.

            CanRotate = false;
        }
        #endregion
        #region Private Methods

        #endregion
    }

    /// <summary>
    /// Boss of second phase, can be steered and shoots via time interwals
    /// </summary>
    public class BossHundertwasserPhaseTwo : BossHundertwasser
    {
        #region Public Methods
        /// <summary>
        /// Factory for phase two. It returns null when any argument is null or empty, or when the
        /// pattern is not a PBoss; otherwise it builds and registers the game object and returns
        /// the boss component. The pattern supplies only the collider radius and the pattern name,
        /// while the mesh uses the boss ModelName.
        /// </summary>
        public static BossHundertwasserPhaseTwo InitBossHundertwasser(Engine.ObjectSystem.GameWorld gameWorld, string patternName, string gameObjectName)
        {
            if (string.IsNullOrEmpty(patternName))
                return null;
            if (string.IsNullOrEmpty(gameObjectName))
                return null;
            if (gameWorld == null)
                return null;

            GartaLix.ObjectSystem.Model.Patterns.PBoss pattern = GameModel.GetCharacterPattern(patternName, false) as GartaLix.ObjectSystem.Model.Patterns.PBoss;
            if (pattern == null)
            {
                System.Console.WriteLine("ERROR - NO PATTERN: " + patternName);
                return null;
            }

            BossHundertwasserPhaseTwo boss = new BossHundertwasserPhaseTwo();

            Engine.ObjectSystem.RiggedMeshRenderer riggedMesh = new Engine.ObjectSystem.RiggedMeshRenderer(boss.ModelName);
            Helpers.EnableShadowsForRenderer(riggedMesh);

            Engine.ObjectSystem.CylinderCollider bossCylinderCollider = new Engine.ObjectSystem.CylinderCollider();
            bossCylinderCollider.CollisionDetection = true;
            // Detection without response makes the cylinder report overlaps with categories 8, 9,
            // 12 and 13 without pushing bodies apart.
            bossCylinderCollider.CollisionResponse = false;
            bossCylinderCollider.CollisionCategory = CollisionCategories.Category11;
            bossCylinderCollider.CollisionMask = (CollisionCategories.Category8 | CollisionCategories.Category12 | CollisionCategories.Category13 | CollisionCategories.Category9);
            // The radius scales the pattern radius by a global enlarge factor; for example, a
            // factor of 1.5 and a pattern radius of 2 give 3.
            bossCylinderCollider.Radius = GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pattern.RigidBodyRadius;
            bossCylinderCollider.Height = 2.0f;

            bossCylinderCollider.Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;

            // automatically attached
            Engine.ObjectSystem.Component[] components = new Engine.ObjectSystem.Component[] { riggedMesh, bossCylinderCollider, boss };
            // Listing the boss in the component array attaches it to the game object. The object
            // is added to the world before the zombie flag and the pattern name are set.
            Engine.ObjectSystem.GameObject bossGameObject = new Engine.ObjectSystem.GameObject(gameObjectName, components);

            gameWorld.GameObjects.Add(bossGameObject);

            boss.IsZombie = true;

            boss.PatternName = pattern.PatternName;

            return boss;
        }

        /// <summary>
        /// An action needs both the Default gameplay state and no remaining dizzy time.
        /// </summary>
        internal bool CanPerformAction()
        {
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
            {
                return false;
            }

            return !IsDizzy();
        }

        /// <summary>
        /// A negative counter means not dizzy, and the field starts at -1. Zero still counts as
        /// dizzy because the test is &gt;= 0.
        /// </summary>
        internal bool IsDizzy()
        {
            return dizzyCnt_ >= 0.0f;
        }
        #endregion
        #region Private Methods
        #endregion

        #region Overriden Methods
        protected override void InitializeLate()
        {
            base.InitializeLate();

            // The FSM is created only here, so OnUpdate skips it until late initialization has
            // run.
            fsm_ = new BossHundertwasserPhaseTwoFsm(this);
            InitBossParts();

            CanRotate = true;
        }
        #endregion
        #region PartsInits
        private void InitBossParts()
        {
            // Two parts are created from fixed pattern and game object names and collected in
            // BossParts, which movement later steers.
            BossParts.Add(BossPart.InitBossPart(this.GameWorld, "BossHundertwasserBladeAttack", "BossHundertwasserPTwoBladeAttack_GO"));
            BossParts.Add(BossPart.InitBossPart(this.GameWorld, "BossHundertwasserRangeAttack", "BossHundertwasserPTwoRangeAttack_GO"));
        }
        #endregion
        #region Timers
        /// <summary>
        /// Stores both delays and registers OnIntervalAttack as a continuous action; no interval
        /// attack runs before this is called.
        /// </summary>
        internal void InitTimers(float attackDelay, float dizzyDelay)
        {
            attackDelay_ = attackDelay;
            dizzyDelay_ = dizzyDelay;

            IntervalActionsMgr.RegisterContinuousAction(attackDelay_,0.5f, OnIntervalAttack,null);
        }
        /// <summary>
        /// Restarts the dizzy countdown at the full dizzy delay, even if the boss is already dizzy.
        /// </summary>
        internal void SetDizzy()
        {
            dizzyCnt_ = dizzyDelay_;
        }
        #endregion
        #region IntervalActions
        /// <summary>
        /// Dizzy time drains by attackDelay_ on each call, not by real elapsed time. With the
        /// defaults (dizzy 4, attack 2) the counter goes 4, 2, 0, -2, so the first two calls after
        /// SetDizzy return early and the third proceeds. Shooting is stopped before the best weapon
        /// is refreshed, and it restarts only when both a range slot and a target exist.
        /// </summary>
        internal void OnIntervalAttack(Utils.IntervalActionEventArgs e)
        {
            if (IsDizzy())
            {
                dizzyCnt_ -= attackDelay_;
            }

            if (!CanPerformAction())
            {
                return;
            }

            OnInputActionStopShooting();
            UpdateBestWeapon();

            // The state is checked again after UpdateBestWeapon, before shooting starts.
            if (CanPerformAction())
            {
                if (bestRangeWeaponSlot_ != null && bestTarget_ != null)
                {
                    // Aims at the target's position at the moment of this call.
                    bestRangeWeaponSlot_.GetActiveWeapon().ShootingTargetPosition = bestTarget_.GameObject.Position;
                    OnInputActionStartShooting();
                }
            }
        }
        #endregion
        #region Updates
        /// <summary>
        /// A dead or dying boss skips both the FSM and movement; the FSM steps before rotation and
        /// velocity are applied.
        /// </summary>
        protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            base.OnUpdate(e);
            if (IsDyingOrDead)
            {
                return;
            }

            if (fsm_ != null)
                fsm_.OnUpdate(e);

            UpdateBossRotationAndMovement();
        }
        private void UpdateBossRotationAndMovement()
        {
            if (!CanRotate)
            {
                return;
            }

            // Faces the best target or, when there is none, the point computed between the
            // players.
            Vector3 directionToTarget = Vector3.Zero;
            float distanceToTarget = 0.0f;
            if (BestTarget != null)
            {
                directionToTarget = BestTarget.GameObject.Position - GameObject.Position;
                distanceToTarget = Vector3.Distance(GameObject.Position, BestTarget.GameObject.Position);
            }
            else // no targets- run to players
            {
                directionToTarget = LevelMgr.CalculatePosBetweenPlayers() - GameObject.Position;
                distanceToTarget = Vector3.Distance(GameObject.Position, LevelMgr.CalculatePosBetweenPlayers());
            }

            directionToTarget.Normalize();

            YawPitchRoll directionToTargetYPR = YawPitchRoll.FromForward(directionToTarget);
            SetInputYaw(directionToTargetYPR.Yaw);

            // X and Z of the unit direction are scaled by 5, so a target far above or below gives
            // a slower horizontal speed; Y stays zero because only X and Z are written.
            moveVelocity_.X = directionToTarget.X * 5.0f;
            moveVelocity_.Z = directionToTarget.Z * 5.0f;

            // The boss moves only with a range weapon slot, and only while farther away than half
            // that weapon's maximum damage range. For DamageRangeMax 20, it stops setting velocity
            // inside 10. Without a slot it only turns.
            if (bestRangeWeaponSlot_ != null)
            {
                if (distanceToTarget > bestRangeWeaponSlot_.GetActiveWeapon().DamageRangeMax * 0.5f)
                {
                    SetPhysicsVelocity(moveVelocity_);
                }
            }

            // Every part gets the boss yaw, so the parts face where the boss faces.
            foreach (BossPart bosspart in BossParts)
            {
                bosspart.SetInputYaw(directionToTargetYPR.Yaw);
            }
        }
        #endregion
        #region local vars
        BossHundertwasserPhaseTwoFsm fsm_ = null;

        /// <summary>
        /// These defaults apply until InitTimers replaces them; a dizzyCnt_ below zero means not
        /// dizzy.
        /// </summary>
        float attackDelay_ = 2.0f;
        float dizzyDelay_ = 4.0f;
        float dizzyCnt_ = -1.0f;

        Vector3 moveVelocity_ = Vector3.Zero;
        #endregion
        #region Fsm
        /// <summary>
        /// Registers six states for the boss, each built with a null second argument, and calls
        /// PrepareConnections only after all of them have been added.
        /// </summary>
        public class BossHundertwasserPhaseTwoFsm : BossAnimationsFsm
        {
            public class BHPTIdle : BossState
            {
                public BHPTIdle(BossHundertwasserPhaseTwo bossInstance) : base(bossInstance, null) { }
            }
            public class BHPOAttackFar : BossState
            {
                public BHPOAttackFar(BossHundertwasserPhaseTwo bossInstance) : base(bossInstance, null) { }
            }
            public class BHPOAttackClose : BossState
            {
                public BHPOAttackClose(BossHundertwasserPhaseTwo bossInstance) : base(bossInstance, null) { }
            }
            public class BHPOFallingDown : BossState
            {
                public BHPOFallingDown(BossHundertwasserPhaseTwo bossInstance) : base(bossInstance, null) { }
            }
            public class BHPODizzy : BossState
            {
                public BHPODizzy(BossHundertwasserPhaseTwo bossInstance) : base(bossInstance, null) { }
            }
            public class BHPOGettingUp : BossState
            {
                public BHPOGettingUp(BossHundertwasserPhaseTwo bossInstance) : base(bossInstance, null) { }
            }

            public BossHundertwasserPhaseTwoFsm(BossHundertwasserPhaseTwo bossInstance)
            {
                AddState(new BHPTIdle(bossInstance));
                AddState(new BHPOAttackFar(bossInstance));
                AddState(new BHPOAttackClose(bossInstance));
                AddState(new BHPOFallingDown(bossInstance));
                AddState(new BHPODizzy(bossInstance));
                AddState(new BHPOGettingUp(bossInstance));

                PrepareConnections();
            }
        };
        #endregion
    }
}
