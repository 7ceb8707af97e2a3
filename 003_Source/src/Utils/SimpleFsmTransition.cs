/*
 * Holds one transition of a simple state machine. It pairs a target state, resolved by name in
 * PrepareConnections, with a condition delegate that OnUpdate evaluates. A null condition means
 * the transition never fires.
 */
using System;
using Engine.Framework;
using GartaLix.ObjectSystem.StateMachines;

namespace GartaLix.ObjectSystem.Utils
{
	/// <summary>
	/// Represents transition result for simple FSM update.
	/// </summary>
	internal class SimpleFsmTransition
	{
		private String nextStateName_;
		private SimpleFsmState nextState_;
		private TransitionCondition condition_;

		public SimpleFsmState GetNextState() { return nextState_; }

		public bool OnUpdate( UpdateEventArgs e )
		{
            return ( condition_ != null ) ? condition_() : false;
        }

		public SimpleFsmTransition( String nextStateName, TransitionCondition condition )
		{
			nextStateName_ = nextStateName;
			condition_ = condition;
		}

		internal void PrepareConnections( SimpleFsm fsm )
		{
			// This must run before GetNextState is used. An unknown name only logs a message and
			// leaves the target state null.
			nextState_ = fsm.FindStateByName( nextStateName_ );
			if( nextState_ == null )
			{
				Console.WriteLine( "State not found: " + nextStateName_ );
			}
		}
	};


}
