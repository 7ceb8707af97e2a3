/*
 * An EventArgs subclass that adds no data of its own.
 */
using System;

namespace GartaLix.ObjectSystem.UI.Generic.Events
{
    public class UiActionEventArgs : EventArgs
    {
        public UiActionEventArgs()
        {
        }
    }

}
