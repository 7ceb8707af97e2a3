/*
 * Handler signature for a gameplay value reaching full, receiving GameplayStatusEventArgs.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    public delegate void ValueReachesFullEventHandler(GameplayStatusEventArgs e);
}
