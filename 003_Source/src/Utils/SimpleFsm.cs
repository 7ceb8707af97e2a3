/*
 * Minimal state machine in which each state owns an ordered list of transitions and the machine
 * tracks the current state. The SimpleFsm constructor calls PrepareConnections on every state so
 * each transition can bind to the machine. SetCurrentState must run before OnUpdate, because
 * OnUpdate dereferences the current state. On each update the current state polls its transitions
 * in order, and the first one that reports true supplies the next state.
 */
using System.Collections.Generic;

namespace GartaLix.ObjectSystem.Utils
{
    internal abstract class SimpleFsmState
    {
        string name_;
        List<SimpleFsmTransition> transitions_;

        internal virtual void OnEnter() { }
        internal virtual void OnLeave() { }
        internal virtual SimpleFsmState OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            foreach (var trans in transitions_)
            {
                // Order matters. The first transition that returns true wins, and later
                // transitions are not polled on that update.
                bool ok = trans.OnUpdate(e);
                if (ok)
                    return trans.GetNextState();
            }
            return null;
        }

        public SimpleFsmState(SimpleFsmTransition[] transitions)
        {
            // The name is the concrete class name, so FindStateByName matches on class names.
            name_ = GetType().Name;
            transitions_ = new List<SimpleFsmTransition>();
            transitions_.AddRange(transitions);
        }

        internal void PrepareConnections(SimpleFsm fsm)
        {
            foreach (var t in transitions_)
                t.PrepareConnections(fsm);
        }

        internal string GetName()
        {
            return name_;
        }
    }

    internal class SimpleFsm
    {
        string name_;
        List<SimpleFsmState> states_;
        SimpleFsmState currentState_;

        public SimpleFsm(string name, SimpleFsmState[] states)
        {
            name_ = name;
            states_ = new List<SimpleFsmState>();
            states_.AddRange(states);
            PrepareConnections();
        }

        void PrepareConnections()
        {
            foreach (var s in states_)
                s.PrepareConnections(this);
        }

        internal void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            SimpleFsmState newState = currentState_.OnUpdate(e);
            if (newState != null)
                SetCurrentState(newState);
        }

        internal void SetCurrentState(SimpleFsmState newState)
        {
            // OnLeave and then OnEnter run even when newState is already current, so re-entering a
            // state repeats its hooks. On the first call there is no state to leave.
            if (currentState_ != null)
                currentState_.OnLeave();
            currentState_ = newState;
            newState.OnEnter();
        }

        internal SimpleFsmState FindStateByName(string stateName)
        {
            // If two states share a class, their names are equal and the first one in the list is
            // returned.
            foreach (var state in states_)
                if (state.GetName() == stateName)
                    return state;
            return null;
        }
    }
}
