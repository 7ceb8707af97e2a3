#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    public delegate bool TransitionCondition();
}
