namespace GartaLix.ObjectSystem.StateMachines 
{
	using Engine.Framework;
	using Engine.ObjectSystem;
	using Engine.Physics;
	using Engine.Graphics;
	using Engine.Math;

	/// <summary>
	/// Defines a transition from one state to another within a finite state machine. 
	/// </summary>
	public class FsmTransition
	{
		#region << private members >>

		/// <summary>
		/// Stays null until SetNextState is called. The transition itself never reads it.
		/// </summary>
		private FsmState nextState_ = null;
		private TransitionCondition condition_;

		/// <summary>
		/// Sets condition used by constructor as delegate method for <see cref="TransitionCondition"/>.
		/// This can be used to define a method rather than an anonymous method.
		/// 
		/// </summary>
		/// <param name="condition">The new condition.</param>
		protected void SetCondition( TransitionCondition condition )
		{
			this.condition_ = condition;
		}

		#endregion // << private members >>

		#region << constructors >>

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="condition"></param>
		public FsmTransition( TransitionCondition condition )
		{
			this.condition_ = condition;
		}

		#endregion // << constructors >>

		#region << public members >>

		/// <summary>
		/// Gets the next state.
		/// </summary>
		/// <returns>The next state.</returns>
		public FsmState GetNextState()
		{
			return this.nextState_;
		}

		/// <summary>
		/// Sets the next state.
		/// </summary>
		/// <param name="nextState">The next state.</param>
		public void SetNextState( FsmState nextState )
		{
			this.nextState_ = nextState;
		}

		/// <summary>
		/// Re-initializes the state to make this machine work again.
		/// </summary>
		public virtual void Reinitialize()
		{
		}

		/// <summary>
		/// frame update method
		/// </summary>
		/// <param name="e">The <see cref="Engine.Framework.UpdateEventArgs"/> instance containing the event data.</param>
		/// <returns></returns>
		public virtual bool OnUpdate( UpdateEventArgs e )
		{
			// A null condition never fires. A true result tells the caller to move to the state
			// returned by GetNextState.
			if ( this.condition_ != null && this.condition_() )
			{
				return true;
			}
			return false;
		}

		#endregion // << public members >>
	}

	/// <summary>
	/// This transition simply waits a specific amount of time before it fires.
	/// </summary>
	public class FsmDelayTransition : FsmTransition
	{
		#region << private members >>

		private float delayTime_;
		private float delayTimer_;

		#endregion // << private members >>

		#region << constructors >>

		/// <summary>
		/// Initializes a new instance of the <see cref="FsmDelayTransition"/> class.
		/// </summary>
		/// <param name="delayTime">Delay time in seconds.</param>
		public FsmDelayTransition( float delayTime ) : base( null )
		{
			TransitionCondition cond = null;
			this.delayTime_ = delayTime;

			// The timer is loaded with the delay before the first update.
			this.Reinitialize();

			if ( cond == null )
			{
				cond = delegate( ) {
					// The delegate reads the field on every check, so Reinitialize restarts the
					// delay without installing a new condition.
					return this.delayTimer_ <= 0.0f;
				};
			}

			this.SetCondition( cond );
		}

		#endregion // << constructors >>
        
		/// <summary>
		/// Re-initializes the state to make this machine work again.
		/// </summary>
		public override void Reinitialize()
		{
			base.Reinitialize();
			
			this.delayTimer_ = this.delayTime_;
		}

		/// <summary>
		/// frame update method
		/// </summary>
		/// <param name="e">The <see cref="Engine.Framework.UpdateEventArgs"/> instance containing the event data.</param>
		/// <returns></returns>
		public override bool OnUpdate( UpdateEventArgs e )
		{
			// The timer is decremented before the check, so the frame whose step covers the
			// remaining delay fires at once. With a 0.5 s delay and 0.2 s steps it fires on the
			// third update, at -0.1. A zero delay fires on the first update. Without Reinitialize
			// the timer keeps falling and the transition keeps firing.
			this.delayTimer_ -= e.TimeStep;
			return base.OnUpdate( e );
		}
	}
}
