// Stand-in for the absent engine: the arguments of the input events.
using System;

namespace Engine.Input
{
    /// <summary>
    /// Arguments of a keyboard key event.
    /// </summary>
    public class KeyEventArgs : EventArgs
    {
        private readonly KeyCode keyCode_;

        public KeyEventArgs(KeyCode keyCode)
        {
            this.keyCode_ = keyCode;
        }

        public KeyCode KeyCode
        {
            get { return this.keyCode_; }
        }
    }

    /// <summary>
    /// Arguments of a mouse button event.
    /// </summary>
    public class MouseButtonEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a mouse move or wheel event.
    /// </summary>
    public class MouseAxisEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a bound button action event (game controllers; none is attached here).
    /// </summary>
    public class ButtonEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a bound axis action event (game controllers; none is attached here).
    /// </summary>
    public class AxisEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a game controller button event (none is attached here).
    /// </summary>
    public class ControllerButtonEventArgs : EventArgs
    {
    }
}
