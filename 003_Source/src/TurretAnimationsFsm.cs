/*
 * Drives a MobileTower's idle animations between standard and upgraded through four states in a
 * cycle. Each idle state leaves when IsWorkingInUpgradeSlot changes, and each transition state
 * plays a one-shot clip and leaves after a delay. Idle states raise their animation weight to 1 on
 * enter and drop it to 0 on leave.
 */
using GartaLix.ObjectSystem.StateMachines;

namespace GartaLix.ObjectSystem
{
	public class TurretAnimationsFsm : Fsm
    {
        //------------------------------------------

        public abstract class TurretState : FsmState
        {
            /// <summary>
            /// Set once by the constructor; every state reads the tower's animation controllers and
            /// slot through it.
            /// </summary>
            protected MobileTower TurretInstance = null;
            public TurretState(MobileTower turretInstance)
            {
                TurretInstance = turretInstance;
            }
        }

        //------------------------------------------
        public class StateIdleStandard : TurretState
        {
            public StateIdleStandard(MobileTower turretInstance) : base(turretInstance)
            {
                // Polls the condition; it becomes true as soon as the tower is installed and in
                // Default or Dying.
                AddTransition<StateTransitionToUpgraded>(new FsmTransition(new TransitionCondition(
                delegate()
                {
                    bool toUpgraded = TurretInstance.IsWorkingInUpgradeSlot();
                    return (toUpgraded);
                }
                )));
            }

            override internal void OnEnter()
            {
                base.OnEnter();
                TurretInstance.GetAnimCtrlIdleStandard().DynaWeight.SetValue(1);
            }
            override internal void OnLeave()
            {
                base.OnLeave();
                TurretInstance.GetAnimCtrlIdleStandard().DynaWeight.SetValue(0);
            }
        }

        //------------------------------------------
        public class StateTransitionToUpgraded : TurretState
        {

            public StateTransitionToUpgraded(MobileTower turretInstance) : base(turretInstance)
            {
                // The delay is 0.9 of the clip's length, so a 2 second clip moves on to upgraded
                // idle after 1.8 seconds, before the clip ends.
                AddTransition<StateIdleUpgraded>(new FsmDelayTransition(TRANSITIONS_TIME_MULTIPLER * TurretInstance.GetAnimCtrlStandardToUpgraded().GetDuration()));
            }

            override internal void OnEnter()
            {
                base.OnEnter();
                TurretInstance.GetAnimCtrlStandardToUpgraded().PlayOnce(TurretInstance.GameWorld);
                // Starts the slot's upgrade effect only when a slot is still set.
                if (TurretInstance.GetUpgradeSlot() != null)
                {
                    TurretInstance.GetUpgradeSlot().StartUpgradeEffect();
                }
            }
        }

        //------------------------------------------
        public class StateIdleUpgraded : TurretState
        {
            public StateIdleUpgraded(MobileTower turretInstance)
                : base(turretInstance)
            {
                AddTransition<StateTransitionToStandard>(new FsmTransition(new TransitionCondition(
                delegate()
                {
                    // Returns to standard once the tower leaves its slot or moves out of Default
                    // and Dying.
                    bool toStandard = !TurretInstance.IsWorkingInUpgradeSlot();
                    return (toStandard);
                }
                )));
            }

            override internal void OnEnter()
            {
                base.OnEnter();
                TurretInstance.GetAnimCtrlIdleUpgraded().DynaWeight.SetValue(1);
            }
            override internal void OnLeave()
            {
                base.OnLeave();
                TurretInstance.GetAnimCtrlIdleUpgraded().DynaWeight.SetValue(0);
            }
        }

        //------------------------------------------
        public class StateTransitionToStandard : TurretState
        {
            public StateTransitionToStandard(MobileTower turretInstance)
                : base(turretInstance)
            {
                // Uses the same 0.9 clip-length delay as the opposite transition.
                AddTransition<StateIdleStandard>(new FsmDelayTransition(TRANSITIONS_TIME_MULTIPLER * TurretInstance.GetAnimCtrlUpgradedToStandard().GetDuration()));
            }

            override internal void OnEnter()
            {
                base.OnEnter();
                TurretInstance.GetAnimCtrlUpgradedToStandard().PlayOnce(TurretInstance.GameWorld);
            }
        }

        //----------------------------------
        static readonly float TRANSITIONS_TIME_MULTIPLER = 0.9f;

        public TurretAnimationsFsm(MobileTower turretInstance)
        {
            AddState(new StateIdleStandard(turretInstance));
            AddState(new StateTransitionToUpgraded(turretInstance));
            AddState(new StateIdleUpgraded(turretInstance));
            AddState(new StateTransitionToStandard(turretInstance));

            // Connections are prepared after all four states are added, because each state names
            // its target state by type, and StateIdleStandard is the starting state.
            PrepareConnections();
            SetState<StateIdleStandard>();
        }
	}
}
