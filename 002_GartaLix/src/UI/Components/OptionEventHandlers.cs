/*
 * Delegate signatures for option clip events, each taking a plain EventArgs.
 */
using System;

namespace GartaLix.UI.Components
{
    public delegate void SelectionChangedEventHandler(EventArgs e);
    public delegate void ValueChangedEventHandler(EventArgs e);
}
