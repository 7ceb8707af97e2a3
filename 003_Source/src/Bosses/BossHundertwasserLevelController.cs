/*
 * Runs a two-phase boss fight from a nested state machine. InitBoss places both boss bodies at the
 * Boss spawn points, builds one generator per BossAttack spawn point, gathers every enemy pattern
 * name from the level's waves into a pool, and registers a repeating spawn callback on the
 * phase-one boss. Each Update ticks the state machine first. While it is in the first phase,
 * generators hurt past their trigger are hidden and each one draws a pattern "slot"; once every
 * living generator holds a slot, a wave is spawned from those slots. When all generators are dead,
 * the machine damages away the phase-one body and activates the phase-two body, and interval
 * spawns run until both bodies are dying or dead and the level finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GartaLix.ObjectSystem;

using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;


using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossHundertwasserLevelController : BossLevelController
    {
        /// <summary>
        /// Copied into each generator's TriggerDamage only in InitBoss, so setting
        /// GeneratorHPTrigger later does not reach generators that already exist.
        /// </summary>
        float generatorHPTrigger_ = 0.2f;
        float hundertwasserHPTrigger_ = 0.2f;
        /// <summary>
        /// attackDelay_ and dizzyDelay_ reach the phase-two boss only through InitTimers in
        /// InitBoss; later property changes have no effect on it.
        /// </summary>
        float attackDelay_ = 2;
        float dizzyDelay_ = 4;
        /// <summary>
        /// Read once in InitBoss as the first argument of the continuous interval action that
        /// drives OnIntervalSpawn.
        /// </summary>
        float spawnFrenzyDelay_ = 10;
        /// <summary>
        /// Set true by SpawnWave and read by the first-phase transition into the spawning phase;
        /// cleared in InitBoss and on entering the spawning phase.
        /// </summary>
        public bool SlotMachineStarted { get; set; }
        /// <summary>
        /// Only the first two entries are used: index 0 gives the phase-one position and index 1
        /// the phase-two position.
        /// </summary>
        List<SpawnPoint> bossSpawnPoint_ = new List<SpawnPoint>();
        /// <summary>
        /// Entry i supplies the position of generators_[i].
        /// </summary>
        List<SpawnPoint> generatorSpawnPoints_ = new List<SpawnPoint>();
        List<SpawnPoint> enemySpawnPoints_ = new List<SpawnPoint>();

        /// <summary>
        /// Filled in spawn point order: Stun, Disorient, then Freezer.
        /// </summary>
        List<BossHundertwasserGenerator> generators_ = new List<BossHundertwasserGenerator>();
        /// <summary>
        /// Distinct pattern names from all wave entries, in first-seen order; both the generator
        /// slots and the second-phase spawns draw from copies of this pool.
        /// </summary>
        List<string> enemySet_ = new List<string>();

        /// <summary>
        /// SpawningLimitReached compares the number of active zombie NPCs against this value.
        /// </summary>
        int enemyLimit_ = 10;
        /// <summary>
        /// Passed as the upper bound of the random per-pattern count: with 1 as the lower bound in
        /// SpawnWave and with 0 in OnIntervalSpawn.
        /// </summary>
        int singleEnemySpawnLimit_ = 2;

        /// <summary>
        /// Both stay Vector3.Zero unless InitBoss finds at least two Boss spawn points.
        /// </summary>
        Vector3 bossPhaseOneSpawnPoint_ = Vector3.Zero;
        Vector3 bossPhaseTwoSpawnPoint_ = Vector3.Zero;

        /// <summary>
        /// Stays null until InitBoss runs, and Update returns early while it is null, so generator
        /// and slot logic never runs before initialisation.
        /// </summary>
        BossHundertwasserLevelFsm levelFsm_;
        BossHundertwasserPhaseOne hundertwasserPOne_;
        internal BossHundertwasserPhaseOne LevelBossPhaseOne
        {
            get { return hundertwasserPOne_; }
        }

        BossHundertwasserPhaseTwo hundertwasserPTwo_;
        internal BossHundertwasserPhaseTwo LevelBossPhaseTwo
        {
            get { return hundertwasserPTwo_; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Generator HP Trigger")]
        [Description("Ułamkowa wartość utraty HP generatora powodujący chowanie się go pod ziemię")]
        [ValueRange(0f, 1f)]
        [Editor(typeof(Gde.Editors.NumberEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public float GeneratorHPTrigger
        {
            get { return generatorHPTrigger_; }
            set { generatorHPTrigger_ = value; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Hundertwasser HP Trigger")]
        [Description("Ułamkowa wartość utraty HP Hundertwassera powodujący podniesienie się po upadku")]
        [ValueRange(0f, 1f)]
        [Editor(typeof(Gde.Editors.NumberEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public float HundertwasserHPTrigger
        {
            get { return hundertwasserHPTrigger_; }
            set { hundertwasserHPTrigger_ = value; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Enemy Limit")]
        [Description("Limit przeciwników wyspawnowanych naraz na levelu")]
        public int EnemyLimit
        {
            get { return enemyLimit_; }
            set { enemyLimit_ = value; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Single Enemy Spawn Limit")]
        [Description("Limit przeciwników danego typu w pojedynczej fali")]
        public int SingleEnemySpawnLimit
        {
            get { return singleEnemySpawnLimit_; }
            set { singleEnemySpawnLimit_ = value; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Hundertwasser Attack Delay")]
        [Description("Przerwa pomiędzy kolejnymi atakami bossa")]
        public float AttackDelay
        {
            get { return attackDelay_; }
            set { attackDelay_ = value; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Hundertwasser Dizzy Delay")]
        [Description("Czas ogłuszenia bossa w drugiej fazie walki")]
        public float DizzyDelay
        {
            get { return dizzyDelay_; }
            set { dizzyDelay_ = value; }
        }

        [Category("Fight Parameters")]
        [DisplayName("Spawn Frenzy Delay")]
        [Description("Czas przerwy pomiędzy kolejnymi spawnami w drugiej fazie")]
        public float SpawnFrenzyDelay
        {
            get { return spawnFrenzyDelay_; }
            set { spawnFrenzyDelay_ = value; }
        }

        protected override void InitBoss()
        {
            levelFsm_ = new BossHundertwasserLevelFsm(this);
            bossSpawnPoint_ = LevelMgr.FindAllSpawnPointsByType(SpawnPoint.SpawnerType.Boss);

            
            generatorSpawnPoints_ = LevelMgr.FindAllSpawnPointsByType(SpawnPoint.SpawnerType.BossAttack);

            hundertwasserPOne_ = BossHundertwasserPhaseOne.InitBossHundertwasser(LevelMgr.GameWorld, "BossHundertwasserPhaseOne","BossHundertwasserPOne_GO");
            hundertwasserPTwo_ = BossHundertwasserPhaseTwo.InitBossHundertwasser(LevelMgr.GameWorld, "BossHundertwasserPhaseTwo", "BossHundertwasser_PTwoGO");

            // With fewer than two Boss points both bodies are placed at Vector3.Zero.
            if(bossSpawnPoint_.Count > 1)
            {
                bossPhaseOneSpawnPoint_ = bossSpawnPoint_[0].GameObject.Position;
                bossPhaseTwoSpawnPoint_ = bossSpawnPoint_[1].GameObject.Position;
            }

            hundertwasserPOne_.SetPhysicsPosition(bossPhaseOneSpawnPoint_);
            hundertwasserPTwo_.SetPhysicsPosition(bossPhaseTwoSpawnPoint_);

            hundertwasserPOne_.SetGameplayState(GameplayStatesUser.GameplayStates.Default);
            // The phase-two body starts as ReadyToReuse and is kept out of play until
            // SetBossInSecondPhase switches it to Default.
            hundertwasserPTwo_.SetGameplayState(GameplayStatesUser.GameplayStates.ReadyToReuse);

            hundertwasserPTwo_.InitTimers(attackDelay_, dizzyDelay_);

            // Indices 0, 1 and 2 create the Stun, Disorient and Freezer generators; each is then
            // positioned at its matching point, made destroyable, given the hide trigger and
            // shown.
            for(int i = 0; i < generatorSpawnPoints_.Count; ++i)
            {
                if(i == 0)
                {
                    generators_.Add(BossHundertwasserGenerator.InitHundertwasserGenerator(LevelMgr.GameWorld, "BossHundertwasserGeneratorStun", "BossHundertwasserGeneratorStun_GO", true));
                }
                else if(i == 1)
                {
                    generators_.Add(BossHundertwasserGenerator.InitHundertwasserGenerator(LevelMgr.GameWorld, "BossHundertwasserGeneratorDisorient", "BossHundertwasserGeneratorDisorient_GO", true));
                }
                else if(i == 2)
                {
                    generators_.Add(BossHundertwasserGenerator.InitHundertwasserGenerator(LevelMgr.GameWorld, "BossHundertwasserGeneratorFreezer", "BossHundertwasserGeneratorFreezer_GO", true));
                }

                generators_[i].SpawnPosition = generatorSpawnPoints_[i].GameObject.Position;
                generators_[i].CanBeDestroyed = true;
                generators_[i].TriggerDamage = GeneratorHPTrigger;
                generators_[i].Show();
            }

            // Walks every group, wave and entry; a pattern name that appears in several entries is
            // added only once.
            foreach(WavesGroup group in LevelMgr.EnemiesMgr.Groups)
            {
                foreach(SingleWave wave in group.Waves)
                {
                    foreach(WaveEntry waveEntry in wave.WaveEntries)
                    {
                        if(!enemySet_.Contains(waveEntry.PatternName))
                            enemySet_.Add(waveEntry.PatternName);
                    }
                }
            }

            SlotMachineStarted = false;
            // The callback fires in every state but returns at once outside the second phase, so
            // registering it on the phase-one boss this early does not spawn anything during the
            // first phase.
            hundertwasserPOne_.IntervalActionsMgr.RegisterContinuousAction(spawnFrenzyDelay_, 0.5f, new IntervalActionEventHandler(OnIntervalSpawn), null);
        }

        /// <summary>
        /// The order matters: state transitions run first, then a generator hidden this frame gets
        /// its slot in UpdateGenerators before UpdateSlotMachine counts slots in the same frame.
        /// </summary>
        internal override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            if(levelFsm_ == null)
                return;

            levelFsm_.OnUpdate(e);

            UpdateGenerators(e);
            UpdateSlotMachine(e);
        }

        /// <summary>
        /// Called from the transition state's OnEnter; damage of twice the maximum life brings the
        /// phase-one body down whatever its remaining HP, then the phase-two body is moved to its
        /// point and activated.
        /// </summary>
        internal void SetBossInSecondPhase()
        {
            hundertwasserPOne_.DoDamageFromNowhere(hundertwasserPOne_.MaxLifePoints * 2);
            hundertwasserPTwo_.SetPhysicsPosition(bossPhaseTwoSpawnPoint_);
            hundertwasserPTwo_.SetGameplayState(GameplayStatesUser.GameplayStates.Default);
        }

        public bool BossIsDead()
        {
            // Needs both bodies down; the second-phase state uses this to move to the finished
            // state.
            return hundertwasserPOne_.IsDyingOrDead && hundertwasserPTwo_.IsDyingOrDead;
        }

        /// <summary>
        /// Runs only in the first phase, not in the spawning phase. The Hidden check makes each
        /// generator draw a slot once per round; ShowAllGenerators on re-entering the first phase
        /// makes it eligible again.
        /// </summary>
        private void UpdateGenerators(UpdateEventArgs e)
        {
            if(!levelFsm_.IsInState<BossHundertwasserLevelFsm.BLSHundertwasserFirstPhase>())
                return;
            foreach(BossHundertwasserGenerator generator in generators_)
            {
                if(generator.IsHurtEnough() && !generator.Hidden)
                {
                    generator.Hide();
                    SetSlotMachineEnemy(generator);
                }
            }
        }

        /// <summary>
        /// With no generators the loop is skipped and this returns true, so the first phase moves
        /// straight to the transition state.
        /// </summary>
        internal bool AllGeneratorsDead()
        {
            foreach(BossHundertwasserGenerator generator in generators_)
            {
                if(!generator.IsDyingOrDead)
                    return false;
            }

            return true;
        }

        internal void ShowAllGenerators()
        {
            foreach(BossHundertwasserGenerator generator in generators_)
            {
                generator.Show();
            }
        }

        /// <summary>
        /// Copies the pool, removes every pattern already held by any generator, then picks one at
        /// random from the rest. Example: pool {A, B, C} with another generator holding B leaves
        /// {A, C} to choose from.
        /// </summary>
        private void SetSlotMachineEnemy(BossHundertwasserGenerator generator)
        {
            List<string> enemyCopy = new List<string>(enemySet_);

            foreach(BossHundertwasserGenerator genera in generators_)
            {
                if(enemyCopy.Contains(genera.EnemySlot))
                {
                    enemyCopy.Remove(genera.EnemySlot);
                }
            }
            {
                // Draws from the StartPointsLocations random stream, with 0 and Count - 1 as the
                // bounds.
                int enemyIndex = RndManager.GetRandomInt(RndManager.GenType.StartPointsLocations, 0, enemyCopy.Count - 1);
                generator.EnemySlot = enemyCopy[enemyIndex];
                generator.SlotSet = true;
            }
        }

        /// <summary>
        /// Fires when the number of generators with a slot equals the number of living generators.
        /// Example: three generators, one dead and two with slots, gives 2 == 2 and triggers. A
        /// dead generator that still holds a slot counts as set but not as living.
        /// </summary>
        private void UpdateSlotMachine(UpdateEventArgs e)
        {
            if(!levelFsm_.IsInState<BossHundertwasserLevelFsm.BLSHundertwasserFirstPhase>())
                return;

            int livingGeneratorsCounter = 0;
            int setGeneratorsCounter = 0;
            foreach(BossHundertwasserGenerator genera in generators_)
            {
                if(!genera.IsDyingOrDead)
                    livingGeneratorsCounter++;

                if(genera.SlotSet)
                    setGeneratorsCounter++;
            }

            if(setGeneratorsCounter == livingGeneratorsCounter)
            {
                // Until the phase-one boss reports the lever pulled, each frame only asks it to
                // start spawning; the wave itself comes from SpawnWave.
                if(LevelBossPhaseOne.PulledSpawnLever)
                    SpawnWave();
                else
                  LevelBossPhaseOne.SetToSpawning();
            }

        }

        /// <summary>
        /// Second phase only, within the enemy limit: it picks one spawner and spawns three
        /// patterns there. Each pick is removed from the copy, so the three patterns are distinct,
        /// and each gets a random count between 0 and SingleEnemySpawnLimit.
        /// </summary>
        internal void OnIntervalSpawn(IntervalActionEventArgs e)
        {
            if(!levelFsm_.IsInState<BossHundertwasserLevelFsm.BLSHundertwasserSecondPhase>())
                return;

            if(SpawningLimitReached())
                return;

            EnemySpawner spawner = GetRandomEnemySpawner();

            if(spawner == null)
                return;

            List<string> enemyCopy = new List<string>(enemySet_);

            for(int i = 0; i < 3; ++i)
            {
                int enemyIndex = RndManager.GetRandomInt(RndManager.GenType.Ai, 0, enemyCopy.Count - 1);
                ReusableObjectsManager.SpawnEnemiesOnDemand(LevelMgr, spawner, RndManager.GetRandomInt(RndManager.GenType.Common, 0, SingleEnemySpawnLimit), enemyCopy[enemyIndex]);
                enemyCopy.Remove(enemyCopy[enemyIndex]);
            }
        }

        /// <summary>
        /// Counts NPCs that are zombies in the Default state. Example: with EnemyLimit 10, ten such
        /// NPCs already return true and block spawning.
        /// </summary>
        private bool SpawningLimitReached()
        {
            int counter = 0;

            List<NPCController> allEnemies = LevelMgr.GetAllNpcs();

            foreach(NPCController enemy in allEnemies)
            {
                if(enemy.GetGameplayState() == GameplayStatesUser.GameplayStates.Default && enemy.IsZombie)
                    counter++;
            }

            if(counter >= EnemyLimit)
                return true;
            
            return false;
        }

        private EnemySpawner GetRandomEnemySpawner()
        {
            List<EnemySpawner> spawners = LevelMgr.GetAllSpawners();

            // Returns null whenever the drawn index is not below the spawner count; both callers
            // stop on null.
            int toSpawn = RndManager.GetRandomInt(RndManager.GenType.Common, 0, spawners.Count - 1);

            if(toSpawn < spawners.Count)
                return spawners[toSpawn];

            return null;
        }

        /// <summary>
        /// SlotMachineStarted is set before the limit and spawner checks, so the state machine
        /// enters the spawning phase even when nothing spawns. In that case the slots also stay
        /// set.
        /// </summary>
        private void SpawnWave()
        {
            SlotMachineStarted = true;

            if(SpawningLimitReached())
                return;

            EnemySpawner spawner = GetRandomEnemySpawner();

            if(spawner == null)
                return;

            // All generators, living or dead, spawn their pattern at the same spawner; each slot
            // is then cleared so the next round draws fresh ones.
            foreach(BossHundertwasserGenerator genera in generators_)
            {
                ReusableObjectsManager.SpawnEnemiesOnDemand(LevelMgr, spawner, RndManager.GetRandomInt(RndManager.GenType.Common, 1, SingleEnemySpawnLimit), genera.EnemySlot);
                genera.EnemySlot = "";
                genera.SlotSet = false;
            }
        }

        /// <summary>
        /// True only when every spawner is Ready and no zombie NPC is still in the Default state;
        /// this gates the return from the spawning phase to the first phase.
        /// </summary>
        internal bool AllEnemiesSpawnedAndDead()
        {
            List<EnemySpawner> spawners = LevelMgr.GetAllSpawners();


            foreach(EnemySpawner spawner in spawners)
            {
                if(spawner.GetSpawnerState() != EnemySpawner.SpawnerState.Ready)
                  return false;
            }

            List<NPCController> npcs = LevelMgr.GetAllNpcs();

            foreach(NPCController npc in npcs)
            {
                if(npc.IsZombie && npc.GetGameplayState() == GameplayStatesUser.GameplayStates.Default)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// The flow is first phase and spawning phase in a loop, then from the first phase to the
        /// transition state, the second phase and the finished state. The machine starts in the
        /// first phase.
        /// </summary>
        public class BossHundertwasserLevelFsm : BossLevelFsm
        {
            public BossHundertwasserLevelFsm(BossHundertwasserLevelController levelController)
            {
                AddState(new BLSHundertwasserFirstPhase(levelController));
                AddState(new BLSHundertwasserFirstSpawningPhase(levelController));
                AddState(new BLSHundertwasserFirstToSecondPhase(levelController));
                AddState(new BLSHundertwasserSecondPhase(levelController));
                AddState(new BLSHundertwasserFinishedPhase(levelController));

                PrepareConnections();
                SetState<BLSHundertwasserFirstPhase>();
            }

            public class BLSHundertwasserFirstPhase : BossLevelState
            {
                BossHundertwasserLevelController levelController_;

                public BLSHundertwasserFirstPhase(BossHundertwasserLevelController levelController)
                {
                    levelController_ = levelController;
                    AddTransition<BLSHundertwasserFirstToSecondPhase>(new FsmTransition(() => { return levelController_.AllGeneratorsDead(); }));
                    AddTransition<BLSHundertwasserFirstSpawningPhase>(new FsmTransition(() => { return levelController_.SlotMachineStarted; }));
                }

                /// <summary>
                /// Re-shows the generators hidden in the previous round and idles the phase-one
                /// boss; the null check covers the case where no phase-one boss exists yet.
                /// </summary>
                internal override void OnEnter()
                {
                    base.OnEnter();
                    levelController_.ShowAllGenerators();

                    if(levelController_.LevelBossPhaseOne != null)
                        levelController_.LevelBossPhaseOne.SetToIdle();
                }
            }

            public class BLSHundertwasserFirstSpawningPhase : BossLevelState
            {
                BossHundertwasserLevelController levelController_;

                public BLSHundertwasserFirstSpawningPhase(BossHundertwasserLevelController levelController)
                {
                    levelController_ = levelController;

                    AddTransition<BLSHundertwasserFirstPhase>(new FsmTransition(() => { return levelController_.AllEnemiesSpawnedAndDead(); }));
                }

                internal override void OnEnter()
                {
                    base.OnEnter();
                    // Clearing the flag here stops the first phase from jumping straight back into
                    // this state when the enemies are done.
                    levelController_.SlotMachineStarted = false;
                }
            }

            public class BLSHundertwasserFirstToSecondPhase : BossLevelState
            {
                BossHundertwasserLevelController levelController_;

                public BLSHundertwasserFirstToSecondPhase(BossHundertwasserLevelController levelController)
                {
                    levelController_ = levelController;
                    // The always-true transition makes this a pass-through: OnEnter switches the
                    // bosses, then the machine moves on to the second phase.
                    AddTransition<BLSHundertwasserSecondPhase>(new FsmTransition(() => { return true; }));
                }

                internal override void OnEnter()
                {
                    base.OnEnter();
                    levelController_.SetBossInSecondPhase();
                }
            }

            public class BLSHundertwasserSecondPhase : BossLevelState
            {
                BossHundertwasserLevelController levelController_;

                public BLSHundertwasserSecondPhase(BossHundertwasserLevelController levelController)
                {
                    levelController_ = levelController;
                    AddTransition<BLSHundertwasserFinishedPhase>(new FsmTransition(() => { return levelController_.BossIsDead(); }));
                }
            }

            /// <summary>
            /// Has no transitions, so the machine stays here once it has finished the level.
            /// </summary>
            public class BLSHundertwasserFinishedPhase : BossLevelState
            {
                BossHundertwasserLevelController levelController_;

                public BLSHundertwasserFinishedPhase(BossHundertwasserLevelController levelController)
                {
                    levelController_ = levelController;
                }

                internal override void OnEnter()
                {
                    base.OnEnter();
                    levelController_.SetLevelFinished(); 
                }
            }
        }

    }
}
