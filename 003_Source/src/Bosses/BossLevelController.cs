/*
 * Runs a boss fight level. The base class keeps the level manager and a finished flag. Initialize
 * stores the manager and then calls InitBoss, and SetLevelFinished kills any leftover zombie NPCs
 * and asks the manager to check for the end of the level. The golem subclass builds three golems
 * that start hidden, then feeds each Update into a BossGolemLevelFsm. That state machine polls and
 * drives the golems through the controller's query and action methods. The controller and the
 * states share the current golem index, its life baseline, the wave flag and a delay countdown.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Framework;
using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Bosses
{
    [SerializableType]
    [System.ComponentModel.TypeConverter(typeof(BossLevelControllerConverter))]
    public abstract class BossLevelController
    {
        protected enum FightPhases
        {
            FirstPhase,
            SecondPhase,
        }

        protected FightPhases phase_ = FightPhases.FirstPhase;

        protected bool canStartCurrentPhase_ = false;
        protected bool canFinishCurrentPhase_ = false;
        protected bool isBossLevelFinished_ = false;

        protected LevelManager levelMgr_;
        internal LevelManager LevelMgr { get { return levelMgr_; } }

        internal bool IsBossLevelFinished
        {
            get
            {
                return isBossLevelFinished_;
            }
        }
        protected virtual void InitBoss()
        { }

        internal virtual void Update(UpdateEventArgs e)
        {
            
        }

        /// <summary>
        /// Only NPCs flagged IsZombie that are not already dying are hit. Each takes damage equal
        /// to its own MaxLifePoints, and every other NPC is left untouched.
        /// </summary>
        protected void KillAllEnemiesLeft()
        {
            List<NPCController> npcs = LevelMgr.GetAllNpcs();
            foreach(var npc in npcs)
            {
                if (!npc.IsDyingOrDead && npc.IsZombie)
                {
                    npc.DoDamageFromNowhere(npc.MaxLifePoints);
                }
            }   
        }

        /// <summary>
        /// The flag is set before the kill and the end check, so IsBossLevelFinished already
        /// reports true when OnCheckEndLevel runs.
        /// </summary>
        internal void SetLevelFinished()
        {
            isBossLevelFinished_ = true;

            KillAllEnemiesLeft();
            LevelMgr.OnCheckEndLevel(null);
        }

        /// <summary>
        /// This must run before Update. InitBoss reads LevelMgr, so the manager is stored first.
        /// </summary>
        public void Initialize(LevelManager lvlMgr)
        {
            levelMgr_ = lvlMgr;
            InitBoss();
        }
    }

    public class BossGolemLevelController : BossLevelController
    {
        private List<BossGolem> golems_ = new List<BossGolem>();
        /// <summary>
        /// This is both the number of golems InitBoss creates and the upper bound passed to the
        /// random golem and spawn point picks.
        /// </summary>
        static int GolemsCnt = 3;

        /// <summary>
        /// This holds the current golem's life fraction at the moment it surfaced. CanHideGolem
        /// measures its loss from here.
        /// </summary>
        private float currentGolemHP01_ = 0;
        private int currentGolemIndex_ = 0;
        private int currentSpawnPointIndex_ = 0;

        private float delayCounter_ = 0;

        private bool waveTriggered_ = false;

        /// <summary>
        /// Example: a golem that surfaced at 0.9 with a trigger of 0.1 hides once its fraction
        /// drops below 0.8.
        /// </summary>
        private float hpLossGolemTrigger_ = 0.1f;
        /// <summary>
        /// Ułamkowa wartość HP, której utrata wywołuje zmianę golema
        /// </summary>
        [System.ComponentModel.Category("Fight Parameters")]
        [System.ComponentModel.Description("Ułamkowa wartość HP, której utrata wywołuje zmianę golema")]
        [System.ComponentModel.Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.0f, 1.0f)]
        [System.ComponentModel.DisplayName("HP Loss Golem Trigger")]
        public float HPLossGolemTrigger
        {
            get { return hpLossGolemTrigger_; }
            set { hpLossGolemTrigger_ = value; }
        }

        /// <summary>
        /// The first phase ends once no golem is above this fraction. EmergeGolem also refuses to
        /// surface a golem that is already below it.
        /// </summary>
        private float hpLossPhaseTrigger_ = 0.5f;
        /// <summary>
        /// Ułamkowa wartość HP każdego z golemów, wywołująca przejście do kolejnej fazy
        /// </summary>
        [System.ComponentModel.Category("Fight Parameters")]
        [System.ComponentModel.Description("Ułamkowa wartość HP każdego z golemów, wywołująca przejście do kolejnej fazy")]
        [System.ComponentModel.Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.0f, 1.0f)]
        [System.ComponentModel.DisplayName("HP Loss Phase Trigger")]
        public float HPLossPhaseTrigger
        {
            get { return hpLossPhaseTrigger_; }
            set { hpLossPhaseTrigger_ = value; }
        }

        /// <summary>
        /// HideAllGolems and ResetDelayCounter load this into delayCounter_, and the FSM states
        /// count it down.
        /// </summary>
        private float emergeGolemDelay_ = 5.0f;

        /// <summary>
        /// Opóźnienie pomiędzy zanurzeniem jednego golema i wynurzeniem następnego
        /// </summary>
        [System.ComponentModel.Category("Fight Parameters")]
        [System.ComponentModel.DisplayName("Emerge Golem Delay")]
        [System.ComponentModel.Description("Opóźnienie pomiędzy zanurzeniem jednego golema i wynurzeniem następnego")]
        public float EmergeGolemDelay
        {
            get { return emergeGolemDelay_; }
            set { emergeGolemDelay_ = value; }
        }

        /// <summary>
        /// This is handed to the golems only once, in InitBoss. Changing it after Initialize does
        /// not reach existing golems.
        /// </summary>
        private float attackGolemDelay_ = 1.0f;

        /// <summary>
        /// Przerwa pomiędzy atakami golemów
        /// </summary>
        [System.ComponentModel.Category("Fight Parameters")]
        [System.ComponentModel.DisplayName("Attack Golem Delay")]
        [System.ComponentModel.Description("Przerwa pomiędzy atakami golemów")]
        public float AttackGolemDelay
        {
            get { return attackGolemDelay_; }
            set { attackGolemDelay_ = value; }
        }

        private List<SpawnPoint> bossSpawnPoints_ = new List<SpawnPoint>();


        /// <summary>
        /// The FSM states count this down by UpdateEventArgs.TimeStep and test it against zero.
        /// </summary>
        internal float DelayCounter
        {
            get { return delayCounter_; }
            set { delayCounter_ = value; }
        }

        private BossGolemLevelFsm levelFsm_;

        /// <summary>
        /// Nothing happens until InitBoss has created the state machine.
        /// </summary>
        internal override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            if (levelFsm_ == null)
                return;

            levelFsm_.OnUpdate(e);            
        }

        /// <summary>
        /// The state machine's constructor only resets the delay counter and touches no golem, so
        /// it can be built before the golems exist. Each golem gets a physical, a lava and an
        /// exploding part, is paused, and is sent lurking, so every golem starts hidden.
        /// </summary>
        protected override void InitBoss()
        {
            bossSpawnPoints_ = LevelMgr.FindAllSpawnPointsByType(SpawnPoint.SpawnerType.Boss);

            levelFsm_ = new BossGolemLevelFsm(this);

            for (int i = 0; i < GolemsCnt; i++)
            {
                golems_.Add(BossGolem.InitBossGolem(levelMgr_.GameWorld, "BossGolem", "BossGolemGO_" + i));
                
                golems_[i].BossParts.Add(BossPart.InitBossPart(levelMgr_.GameWorld, "BossGolemPhysicalPart", golems_[i].GameObject.Name + "_BossGolemPhysicalPart"));
                golems_[i].BossParts.Add(BossPart.InitBossPart(levelMgr_.GameWorld, "BossGolemLavaPart", golems_[i].GameObject.Name + "_BossGolemLavaPart_" + i));
                golems_[i].BossParts.Add(BossPart.InitBossPart(levelMgr_.GameWorld, "BossGolemExplodingPart", golems_[i].GameObject.Name + "_BossGolemExplodingPart_" + i));
                
                golems_[i].SetGameplayState(GameplayStatesUser.GameplayStates.Paused);

                golems_[i].InitAttackParameters(attackGolemDelay_);
                golems_[i].Lurk();
            }            
        }

        /// <summary>
        /// Nothing surfaces when the index is out of range, the golem is null, or its life is below
        /// the phase trigger. Otherwise the golem at currentGolemIndex_ shows up at a random boss
        /// spawn point. Its life becomes the new baseline, and the wave flag is cleared so the next
        /// hit can spawn a wave again.
        /// </summary>
        internal void EmergeGolem()
        {
            if (golems_ == null)
                return;

            if (currentGolemIndex_ >= golems_.Count)
                return;

            if (golems_[currentGolemIndex_] == null)
                return;

            if (golems_[currentGolemIndex_].LifePoints.Value01 < hpLossPhaseTrigger_)
                return;

            for (int i = 0; i < golems_.Count; i++)
            {
                if (i == currentGolemIndex_)
                {
                    currentSpawnPointIndex_ = RndManager.GetRandomInt(RndManager.GenType.Ai, 0, GolemsCnt - 1);
                    // With fewer spawn points than the chosen index, the first spawn point is used
                    // instead.
                    if (currentSpawnPointIndex_ >= bossSpawnPoints_.Count)
                    {
                        currentSpawnPointIndex_ = 0;
                    }
                    golems_[currentGolemIndex_].ShowUp(bossSpawnPoints_[currentSpawnPointIndex_].GameObject.Position);
                    currentGolemHP01_ = golems_[currentGolemIndex_].LifePoints.Value01;
                    waveTriggered_ = false;
                }
            }            
        }

        /// <summary>
        /// Golem i uses spawn point i, or point 0 when there are fewer points. The transition state
        /// calls this on every update once its delay has run out.
        /// </summary>
        internal void EmergeAllGolems()
        {
            if (golems_ == null)
                return;

            for (int i = 0; i < GolemsCnt; i++)
            {
                golems_[i].ShowUpWithDelay(bossSpawnPoints_[i < bossSpawnPoints_.Count ? i : 0].GameObject.Position);
            }
        }

        /// <summary>
        /// The random pick may repeat the previous golem. If the pick is below the phase trigger,
        /// EmergeGolem does nothing, every golem stays hidden, and the first phase picks again on
        /// its next update.
        /// </summary>
        internal void ChangeGolem()
        {
            currentGolemIndex_ = RndManager.GetRandomInt(RndManager.GenType.Ai, 0, GolemsCnt - 1);            
            EmergeGolem();
        }

        internal bool AllGolemsHidden()
        {            
            foreach (var golem in golems_)
            {
                if (!golem.IsLurking)
                {
                    return false;
                }
            }

            return true;
        }
        internal bool AllGolemsEmerged()
        {
            foreach (var golem in golems_)
            {
                if (golem.IsLurking)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A wave group is triggered at most once per surfacing, because waveTriggered_ is cleared
        /// only in EmergeGolem.
        /// </summary>
        internal void SpawnWave()
        {
            if (waveTriggered_)
                return;

            LevelMgr.EnemiesMgr.TriggerWavesGroup(null);
            waveTriggered_ = true;
        }

        /// <summary>
        /// A hit golem keeps CanHideGolem true on every following update. This early return stops
        /// the delay from restarting once every golem reports IsLurking.
        /// </summary>
        internal void HideAllGolems()
        {
            if (AllGolemsHidden())
            {
                return;
            }

            delayCounter_ = emergeGolemDelay_;

            foreach (var golem in golems_)
            {
                golem.Lurk();
            }
        }

        /// <summary>
        /// This is true once the current golem has lost more than hpLossGolemTrigger_ since it
        /// surfaced. Example: a baseline of 0.9 with a trigger of 0.1 gives true at 0.79 and false
        /// at 0.8.
        /// </summary>
        internal bool CanHideGolem()
        {
            if (golems_[currentGolemIndex_] == null)
                return false;

            return (golems_[currentGolemIndex_].LifePoints.Value01 < currentGolemHP01_ - hpLossGolemTrigger_);
        }

        internal void ResetDelayCounter()
        {
            delayCounter_ = emergeGolemDelay_;
        }

        /// <summary>
        /// Null golems are skipped. A golem exactly at the trigger counts as reached, and only one
        /// strictly above it blocks the result.
        /// </summary>
        internal bool AllGolemsHaveTriggerHP()
        {
            foreach (var golem in golems_)
            {
                if (golem == null)
                    continue;

                if (golem.LifePoints.Value01 > hpLossPhaseTrigger_)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This is true only when every golem is dying or dead, and it drives the move into the
        /// finished state.
        /// </summary>
        internal bool CanFinishLevel()
        {
            foreach (var golem in golems_)
            {
                if (!golem.IsDyingOrDead)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
