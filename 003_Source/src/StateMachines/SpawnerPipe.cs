/*
 * Defines a finite state machine with five states (idle, opening, spawn, spawn delay and closing),
 * added in that order before the connections are prepared. Only the idle state declares a
 * transition: it goes to opening, and its condition always returns true. The other four states
 * declare no transitions.
 */
using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;
using Engine.Input;

namespace GartaLix.ObjectSystem.StateMachines
{
    public class SpawnerPipe : Fsm
	{
		public SpawnerPipe()
        {
            this.AddState<StateIdle>();
            this.AddState<StateOpening>();
            this.AddState<StateSpawn>();
            this.AddState<StateSpawnDelay>();
            this.AddState<StateClosing>();

            this.PrepareConnections();
        }
        //--------------------------------------------------------------------------------
        public class StateIdle : FsmState
        {
            public StateIdle()
            {
                // The condition is always true, so the move to opening is allowed whenever idle is
                // checked.
                this.AddTransition<StateOpening>(new FsmTransition(new TransitionCondition(()=>true  )));
            }
        }
        public class StateOpening : FsmState
        {
            public StateOpening()
            {
            }
        }
        public class StateSpawn : FsmState
        {
            public StateSpawn()
            {
            }
        }
        public class StateSpawnDelay : FsmState
        {
            public StateSpawnDelay()
            {
            }
        }
        public class StateClosing : FsmState
        {
            public StateClosing()
            {
            }
        }
    }
}
