/*
 * Defines the state machine for the golem boss level. Its four states each hold the level
 * controller and poll it on every update. In the first phase one golem surfaces at a time; hitting
 * it hard enough spawns a wave and hides it, and after a delay a random golem surfaces. Once no
 * golem is above the phase trigger, the transition state hides them all, waits out the delay and
 * brings every golem up together. The second phase waits for all golems to die, and the finished
 * state ends the level.
 */
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossLevelFsm : Fsm
    {
        public BossLevelFsm()
        {
        }

        public abstract class BossLevelState : FsmState
        {
            public BossLevelState()
            {

            }
        }
    }

    public class BossGolemLevelFsm : BossLevelFsm
    {
        public BossGolemLevelFsm(BossGolemLevelController levelController)
        {
            AddState(new BLSGolemFirstPhase(levelController));
            AddState(new BLSGolemFirstToSecondPhase(levelController));
            AddState(new BLSGolemSecondPhase(levelController));
            AddState(new BLSGolemFinishedPhase(levelController));

            // This runs only after all four states are registered and each state's constructor has
            // declared its transitions.
            PrepareConnections();

            // The machine starts in the first phase. That state's OnEnter loads the delay, so the
            // first golem surfaces only after the delay has run out.
            SetState<BLSGolemFirstPhase>();
        }

        public class BLSGolemFirstPhase : BossLevelState
        {
            private BossGolemLevelController levelController_;
            public BLSGolemFirstPhase(BossGolemLevelController levelController)
            {
                levelController_ = levelController;

                // The move to the transition phase happens once every golem is at or below the
                // phase trigger.
                AddTransition<BLSGolemFirstToSecondPhase>(new FsmTransition(() =>
                {
                    return levelController_.AllGolemsHaveTriggerHP();
                }));
            }

            internal override void OnEnter()
            {
                base.OnEnter();
                levelController_.ResetDelayCounter();
            }

            internal override void OnLeave()
            {
                base.OnLeave();
                // Leaving this phase hides whichever golem is up before every golem is brought up
                // together.
                levelController_.HideAllGolems();
            }

            /// <summary>
            /// The hide check runs before the countdown, so a golem that is hit is hidden even
            /// while the delay is still running. Example: with a delay of 5 and a time step of 0.1,
            /// about 50 updates pass before the counter goes negative. From then on the counter
            /// stays negative, but ChangeGolem runs only while every golem is hidden, so a surfaced
            /// golem is not replaced.
            /// </summary>
            internal override void OnUpdate(UpdateEventArgs e)
            {
                base.OnUpdate(e);

                if (levelController_.CanHideGolem())
                {
                    levelController_.SpawnWave();
                    levelController_.HideAllGolems();
                }

                if (levelController_.DelayCounter >= 0.0f)
                {
                    levelController_.DelayCounter -= e.TimeStep;
                    return;
                }
                if(levelController_.DelayCounter < 0.0f && levelController_.AllGolemsHidden())
                {                    
                    levelController_.ChangeGolem();
                }                
            }
        }

        public class BLSGolemFirstToSecondPhase : BossLevelState
        {
            private BossGolemLevelController levelController_;
            public BLSGolemFirstToSecondPhase(BossGolemLevelController levelController)
            {
                levelController_ = levelController;

                AddTransition<BLSGolemSecondPhase>(new FsmTransition(() =>
                {
                    return levelController_.AllGolemsEmerged();
                }));
            }

            /// <summary>
            /// This hides any golem still up and restarts the delay, so the group emergence waits a
            /// full delay.
            /// </summary>
            internal override void OnEnter()
            {
                base.OnEnter();                
                levelController_.HideAllGolems();
                levelController_.ResetDelayCounter();
            }

            /// <summary>
            /// After the counter goes negative, EmergeAllGolems runs on every update until
            /// AllGolemsEmerged fires the transition.
            /// </summary>
            internal override void OnUpdate(UpdateEventArgs e)
            {
                base.OnUpdate(e);

                if (levelController_.DelayCounter >= 0.0f)
                {
                    levelController_.DelayCounter -= e.TimeStep;
                }

                if (levelController_.DelayCounter < 0.0f)
                {
                    levelController_.EmergeAllGolems();
                }
            }
        }

        public class BLSGolemSecondPhase : BossLevelState
        {
            private BossGolemLevelController levelController_;
            public BLSGolemSecondPhase(BossGolemLevelController levelController)
            {
                levelController_ = levelController;

                // The level ends when every golem is dying or dead.
                AddTransition<BLSGolemFinishedPhase>(new FsmTransition(() =>
                {
                    return levelController_.CanFinishLevel();
                }));
            }

            internal override void OnUpdate(UpdateEventArgs e)
            {
                base.OnUpdate(e);    
            }
        }
        public class BLSGolemFinishedPhase : BossLevelState
        {
            private BossGolemLevelController levelController_;
            public BLSGolemFinishedPhase(BossGolemLevelController levelController)
            {
                levelController_ = levelController;
            }

            /// <summary>
            /// Entering this state marks the level finished, which kills the remaining zombie NPCs
            /// and runs the end-of-level check.
            /// </summary>
            internal override void OnEnter()
            {
                base.OnEnter();
                levelController_.SetLevelFinished();
            }
        }
    }
}
