/*
 * Serves as the base for a state that owns outgoing transitions keyed by target state type.
 * Entering the state reinitializes every transition. Each update runs OnUpdate and then checks the
 * transitions in dictionary order, returning the target of the first one that passes.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;

namespace GartaLix.ObjectSystem.StateMachines
{
    public abstract class FsmState
    {
        #region Internal methods
        /// <summary>
        /// An override that skips this base call keeps the transition data from the previous visit.
        /// </summary>
        internal virtual void OnEnter()
        {
            ResetTransitionsData();
        }
        internal virtual void OnLeave()
        {
        }
        internal virtual void OnUpdate(UpdateEventArgs e)
        {
        }

        internal FsmState OnInternalUpdate(UpdateEventArgs e)
        {
            OnUpdate(e);

            // Only the first passing transition counts. The transitions after it are not updated
            // in that frame.
            foreach (var pair in transitions_)
            {
                FsmTransition tran = pair.Value;

                bool pass = tran.OnUpdate(e);
                if (pass)
                {
                    var nextState = tran.GetNextState();
                    return nextState;
                }
            }

            return null;
        }

        void ResetTransitionsData()
        {
            foreach (var pair in transitions_)
            {
                FsmTransition t = pair.Value;
                t.Reinitialize();
            }
        }

        /// <summary>
        /// Because the key is the target type, a state can hold at most one transition to each
        /// target. A duplicate is logged and dropped.
        /// </summary>
        internal void AddTransition<T>(FsmTransition transition) where T : FsmState
        {
            Type key = typeof(T);
            if (transitions_.ContainsKey(key))
            {
                Console.WriteLine("WARNING: FiniteStateMachine already contains key: " + key.ToString());
                return;
            }
            transitions_[key] = transition;
        }

        internal void PrepareConnections(Fsm fsm)
        {
            foreach (var pair in transitions_)
            {
                FsmTransition transition = pair.Value;
                // A target type that is not registered resolves to null, and that null is still
                // set on the transition.
                FsmState refNextState = fsm.FindStateInstanceByType(pair.Key);
                transition.SetNextState(refNextState);
            }
        }
        #endregion
        
        #region private
        Dictionary<Type, FsmTransition> transitions_ = new Dictionary<Type, FsmTransition>();
        #endregion
    }
}
