/*
 * Handler signature for a gameplay value reaching zero, receiving GameplayStatusEventArgs.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
	public delegate void ValueReachesZeroEventHandler(GameplayStatusEventArgs e);
}
