/*
 * Runs a finite state machine whose states are keyed by their type, with at most one instance per
 * type. SetState changes the current state by calling OnLeave on the old one and OnEnter on the
 * new one. Subclasses add their states and then call PrepareConnections, so that each transition
 * gets its target instance. OnUpdate lets the current state choose a passing transition and
 * switches to the target it returns.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;

namespace GartaLix.ObjectSystem.StateMachines
{
    public abstract class Fsm
    {
        #region private
        /// <summary>
        /// Lookups use the exact type, so a state registered under a derived type is not found by
        /// asking for its base type.
        /// </summary>
        Dictionary<Type, FsmState> allStates_ = new Dictionary<Type, FsmState>();
        FsmState currentState_;
        #endregion
    
        #region Protected methods
        /// <summary>
        /// Resolves each transition's target type to the registered instance once. It should run
        /// after all states and transitions have been added.
        /// </summary>
        protected void PrepareConnections()
        {
            foreach (var pair in allStates_)
            {
                FsmState state = pair.Value;
                state.PrepareConnections(this);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Get current state.
        /// </summary>
        public FsmState GetCurrentState()
        {
            return currentState_;
        }

	    /// <summary>
	    /// Check if currently in state T.
	    /// </summary>
	    public bool IsInState<T>() where T:FsmState
	    {
		    if ( currentState_ == null )
			    return false;
		    if( currentState_ is T )
			    return true;
		    return false;
	    }
        #endregion

        #region Internal methods
        /// <summary>
        /// When the type is already registered, this returns null and keeps the existing instance,
        /// so callers must check the result.
        /// </summary>
        protected FsmState AddState<T>() where T : FsmState, new()
        {
            Type key = typeof(T); 
            if (allStates_.ContainsKey(key))
            {
                Console.WriteLine("WARNING: FiniteStateMachine already contains key: " + key.ToString());
                return null;
            }
            FsmState newState = Activator.CreateInstance<T>();
            allStates_[key] = newState;
            return newState;
        }

        /// <summary>
        /// The key is the runtime type, so a second instance of the same class is rejected, and the
        /// method returns null.
        /// </summary>
        protected FsmState AddState(FsmState stateToAdd)
        {
            Type key = stateToAdd.GetType();
            if (allStates_.ContainsKey(key))
            {
                Console.WriteLine("WARNING: FiniteStateMachine already contains key: " + key.ToString());
                return null;
            }
            allStates_[key] = stateToAdd;
            return stateToAdd;
        }

        internal T GetState<T>() where T : FsmState
        {
            return FindStateInstanceByType(typeof(T)) as T;
        }

        /// <summary>
        /// Returns null both when the type is unknown and when that state is already current,
        /// because SetState returns null for a repeat.
        /// </summary>
        internal T SetState<T>() where T : FsmState
        {
            Type key = typeof(T);

            FsmState  newState = FindStateInstanceByType(key);
	        if( newState == null )
		        return null;

            return SetState(newState) as T;
        }

        internal FsmState SetState(FsmState newState)
        {
            // Re-entering the current state does nothing: OnLeave and OnEnter are not called, and
            // the method returns null.
            if (newState == currentState_)
            {
                return null;
            }

            // Passing null calls OnLeave and leaves the machine with no state, after which
            // OnUpdate does nothing.
            if (currentState_ != null)
            {
                currentState_.OnLeave();
            }

            currentState_ = newState;

            if (currentState_ != null)
            {
                currentState_.OnEnter();
            }

            return currentState_;
        }

        internal FsmState FindStateInstanceByType(Type key)
        {
            if (!allStates_.ContainsKey(key))
            {
                Console.WriteLine("WARNING: state not found: " + key.ToString());
                return null;
            }

            return allStates_[key];
        }
        #endregion

        #region override methods
        internal virtual void OnUpdate(UpdateEventArgs e)
        {
            if (currentState_ != null)
            {
                // A null result means no transition passed, so the current state stays.
                var newState = currentState_.OnInternalUpdate(e);
                if (newState != null)
                {
                    SetState(newState);
                }
            }
        }
        #endregion
    }
}
