// Stand-in for the absent engine: the arguments of the input events.
using System;
using Engine.Math;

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
        private readonly MouseButton button_;

        public MouseButtonEventArgs(MouseButton button)
        {
            this.button_ = button;
        }

        public MouseButton Button
        {
            get { return this.button_; }
        }
    }

    /// <summary>
    /// Arguments of a mouse move or wheel event: the axis and its new value (normalized position for X and Y,
    /// notches turned for Z, the wheel).
    /// </summary>
    public class MouseAxisEventArgs : EventArgs
    {
        private readonly Axis axis_;
        private readonly float value_;

        public MouseAxisEventArgs(Axis axis, float value)
        {
            this.axis_ = axis;
            this.value_ = value;
        }

        public Axis Axis
        {
            get { return this.axis_; }
        }

        public float Value
        {
            get { return this.value_; }
        }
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
