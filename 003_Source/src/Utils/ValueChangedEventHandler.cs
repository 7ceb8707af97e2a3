/*
 * Handler signature for a changed gameplay value, receiving GameplayStatusEventArgs.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
	public delegate void ValueChangedEventHandler(GameplayStatusEventArgs e);
}
