/*
 * Handler signature for interval actions, receiving IntervalActionEventArgs.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    public delegate void IntervalActionEventHandler(IntervalActionEventArgs e);
}
