/*
 * Parameterless predicate that a state machine evaluates to decide whether to take a transition.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.StateMachines
{
    public delegate bool TransitionCondition();
}
