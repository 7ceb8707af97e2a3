/*
 * Whether an interval action repeats continuously or runs only once.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    public enum IntervalActionType
    {
        Continuous,
        OneTime
    }
}
