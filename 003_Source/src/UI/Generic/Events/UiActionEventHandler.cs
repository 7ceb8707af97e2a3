/*
 * Handler signature for UI actions, receiving UiActionEventArgs.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.UI.Generic.Events
{
	public delegate void UiActionEventHandler(UiActionEventArgs e);
}
