/*
 * Builds and drives the first phase of a boss through a three-state machine. InitBossHundertwasser
 * checks its inputs and looks up a boss pattern. It then assembles a game object from a rigged
 * mesh renderer, a cylinder collider and the boss component, and adds it to the world. After
 * InitializeLate creates the machine, OnUpdate steps it every frame until the boss is dying or
 * dead, and SetToSpawning and SetToIdle force states from outside. Entering the spawning state
 * sets PulledSpawnLever, and entering idle clears it.
 */
using System;
using Engine;
using Engine.Audio;
using Engine.Framework;
using Engine.Input;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossHundertwasserPhaseOne : BossHundertwasser
    {



        #region BossHundertwasserPhaseOne

        /// <summary>
        /// Null until InitializeLate runs. SetToSpawning and SetToIdle need it to exist, so they
        /// must not be called earlier.
        /// </summary>
        private BossHundertwasserPhaseOneFsm fsm_ = null;
        internal bool PulledSpawnLever { get; set; }
        #endregion
        #region Override Methods
        protected override void InitializeLate()
        {
            base.InitializeLate();
            fsm_ = new BossHundertwasserPhaseOneFsm(this);
            // Starts cleared. Afterwards only the idle and mob-spawning states change it.
            PulledSpawnLever = false;
        }
        protected override void OnUpdate(UpdateEventArgs e)
        {
            // The base update still runs for a dying boss; only the state machine is halted.
            base.OnUpdate(e);
            if (IsDyingOrDead)
            {
                return;
            }
            if (fsm_ != null)
            {
                fsm_.OnUpdate(e);
            }

        }
        #endregion

        internal void SetToSpawning()
        {
            // Enters the spinning-wheel state rather than the spawn state directly. Its
            // always-true transition then leads on to BHPOSpawningMobs.
            fsm_.SetState<BossHundertwasserPhaseOneFsm.BHPOSpinningWheel>();
        }

        internal void SetToIdle()
        {
            fsm_.SetState<BossHundertwasserPhaseOneFsm.BHPOIdle>();
        }

        #region Static Methods 

        /// <summary>
        /// This is the INIT of BOSS
        /// </summary>
        public static BossHundertwasserPhaseOne InitBossHundertwasser(GameWorld gameWorld, string patternName, string gameObjectName)
        {
            // Any null or empty argument yields null, and nothing is created or added to the
            // world.
            if (string.IsNullOrEmpty(patternName))
            {
                return null;
            }
            if (string.IsNullOrEmpty(gameObjectName))
            {
                return null;
            }
            if (gameWorld == null)
            {
                return null;

            }

            // Whether the lookup finds nothing or something that is not a PBoss, the error is
            // logged with the pattern name and null is returned.
            PBoss boss = GameModel.GetCharacterPattern(patternName, false) as PBoss;
            if (boss == null)
            {
                Console.WriteLine("ERROR - NO PATTERN: " + patternName);
                return null;
            }

            BossHundertwasserPhaseOne newBossInstance = new BossHundertwasserPhaseOne();
            RiggedMeshRenderer meshRenderer = new RiggedMeshRenderer(newBossInstance.ModelName);
            Helpers.EnableShadowsForRenderer(meshRenderer);
            // Detection is on and response off for collisions with categories 9, 10, 13 and 14.
            // The radius is the pattern's rigid body radius times a global enlarge factor, and the
            // center is raised by the weapon gun offset.
            CylinderCollider collider = new CylinderCollider();
            collider.CollisionDetection = true;
            collider.CollisionResponse = false;
            collider.CollisionCategory = CollisionCategories.Category12;
            collider.CollisionMask = CollisionCategories.Category9 | CollisionCategories.Category10 | CollisionCategories.Category13 | CollisionCategories.Category14;
            collider.Radius = GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * boss.RigidBodyRadius;
            collider.Height = 2f;
            collider.Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;

            // The boss component shares one object with its renderer and collider. IsZombie and
            // PatternName are assigned only after the object has been added to the world.
            Component[] components = new Component[3] { meshRenderer, collider, newBossInstance };
            GameObject newGameObject = new GameObject(gameObjectName, components);
            gameWorld.GameObjects.Add(newGameObject);
            newBossInstance.IsZombie = true;
            newBossInstance.PatternName = boss.PatternName;
            return newBossInstance;
        }
        #endregion


        #region FSM

        public class BossHundertwasserPhaseOneFsm : BossAnimationsFsm
        {
            public BossHundertwasserPhaseOneFsm(BossHundertwasserPhaseOne bossInstance)
            {
                // Registers the three states and runs PrepareConnections only after every state
                // has been added.
                AddState(new BHPOIdle(bossInstance));
                AddState(new BHPOSpinningWheel(bossInstance));
                AddState(new BHPOSpawningMobs(bossInstance));

                PrepareConnections();
            }

            public class BHPOIdle : BossState
            {
                public BossHundertwasserPhaseOne GetBossInstance()
                {
                    return bossInstance_ as BossHundertwasserPhaseOne;
                }

                public BHPOIdle(BossHundertwasserPhaseOne bossInstance) : base(bossInstance, null)
                {
                }

                internal override void OnEnter()
                {
                    base.OnEnter();
                    GetBossInstance().PulledSpawnLever = false;
                }
            }

            public class BHPOSpinningWheel : BossState
            {
                public BHPOSpinningWheel(BossHundertwasserPhaseOne bossInstance) : base(bossInstance, null)
                {
                    // Unconditional transition, so this state hands over to BHPOSpawningMobs
                    // without waiting on any game event.
                    TransitionCondition condition = () => true;
                    AddTransition<BHPOSpawningMobs>(new FsmTransition(condition));
                }
            }

            public class BHPOSpawningMobs : BossState
            {
                public BossHundertwasserPhaseOne GetBossInstance()
                {
                    return bossInstance_ as BossHundertwasserPhaseOne;
                }
                public BHPOSpawningMobs(BossHundertwasserPhaseOne bossInstance) : base(bossInstance, null)
                {
                }

                internal override void OnEnter()
                {
                    base.OnEnter();
                    GetBossInstance().PulledSpawnLever = true;
                }
            }
        }
        #endregion
    }
}
