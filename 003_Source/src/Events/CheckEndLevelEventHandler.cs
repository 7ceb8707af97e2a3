/*
 * Handler signature for end-of-level checks, taking CheckEndLevelEventArgs.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Events
{
    public delegate void CheckEndLevelEventHandler(CheckEndLevelEventArgs e);
}
