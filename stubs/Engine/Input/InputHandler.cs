// Stand-in for the absent engine: keyboard and mouse input from the game's window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Engine.Framework;
using Engine.Math;

namespace Engine.Input
{
    /// <summary>
    /// Listens to the key and mouse events of the game's window, keeps the state of keys and buttons for the static
    /// queries, and hands each event to the current game state. Named actions are bound to keys and mouse buttons by
    /// the bindings file <see cref="BindingsFileName"/>, read from the current directory.
    /// </summary>
    public class InputHandler : IDisposable
    {
        internal const string BindingsFileName = "input.xml";

        private static InputHandler current_;

        private readonly Control keyboardControl_;
        private readonly Control mouseControl_;
        private readonly HashSet<Keys> keysDown_ = new HashSet<Keys>();
        private readonly HashSet<MouseButtons> buttonsDown_ = new HashSet<MouseButtons>();
        private readonly InputBindings bindings_;
        private float mouseX_;
        private float mouseY_;
        private float wheelNotches_;
        private bool disposed_;

        /// <summary>
        /// Creates a handler listening to the windows of the given handles (the same form for both in the game).
        /// </summary>
        public InputHandler(IntPtr keyboardWindow, IntPtr mouseWindow)
        {
            this.keyboardControl_ = Control.FromHandle(keyboardWindow);
            this.mouseControl_ = Control.FromHandle(mouseWindow);
            this.bindings_ = InputBindings.Load(BindingsFileName);

            if (this.keyboardControl_ != null)
            {
                this.keyboardControl_.KeyDown += this.HandleKeyDown;
                this.keyboardControl_.KeyUp += this.HandleKeyUp;
                this.keyboardControl_.LostFocus += this.HandleLostFocus;
            }

            if (this.mouseControl_ != null)
            {
                this.mouseControl_.MouseDown += this.HandleMouseDown;
                this.mouseControl_.MouseUp += this.HandleMouseUp;
                this.mouseControl_.MouseMove += this.HandleMouseMove;
                this.mouseControl_.MouseWheel += this.HandleMouseWheel;
            }

            current_ = this;
        }

        public static bool IsKeyDown(KeyCode keyCode)
        {
            return (current_ != null) && current_.keysDown_.Contains((Keys)keyCode);
        }

        /// <summary>
        /// Gets whether every modifier asked for is held.
        /// </summary>
        public static bool IsModifierKeyDown(ModifierKeys modifierKeys)
        {
            if (current_ == null)
            {
                return false;
            }

            bool down = true;
            if ((modifierKeys & ModifierKeys.Shift) != 0)
            {
                down &= current_.keysDown_.Contains(Keys.ShiftKey);
            }

            if ((modifierKeys & ModifierKeys.Control) != 0)
            {
                down &= current_.keysDown_.Contains(Keys.ControlKey);
            }

            if ((modifierKeys & ModifierKeys.Alt) != 0)
            {
                down &= current_.keysDown_.Contains(Keys.Menu);
            }

            return down;
        }

        public static bool IsMouseButtonDown(MouseButton button)
        {
            return (current_ != null) && current_.buttonsDown_.Contains((MouseButtons)button);
        }

        /// <summary>
        /// Gets whether a key or mouse button bound to the action is held.
        /// </summary>
        public static bool IsButtonDown(string action)
        {
            if (current_ == null)
            {
                return false;
            }

            foreach (InputBindings.Binding binding in current_.bindings_.Find(action))
            {
                if (current_.IsDown(binding))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the position of the axis bound to the action, from -1 to 1: the sum of the values of the held keys and
        /// buttons bound to it.
        /// </summary>
        public static float GetAxisAbsoluteNormalized(string action)
        {
            if (current_ == null)
            {
                return 0.0f;
            }

            float value = 0.0f;
            foreach (InputBindings.Binding binding in current_.bindings_.Find(action))
            {
                if (current_.IsDown(binding))
                {
                    value += binding.Value;
                }
            }

            return Functions.Clamp(value, -1.0f, 1.0f);
        }

        /// <summary>
        /// Gets the change of the axis bound to the action since the last call: the notches the mouse wheel turned,
        /// times the binding's value, if the action is bound to the wheel.
        /// </summary>
        public static float GetAxisRelativeNormalized(string action)
        {
            if (current_ == null)
            {
                return 0.0f;
            }

            float value = 0.0f;
            bool wheelRead = false;
            foreach (InputBindings.Binding binding in current_.bindings_.Find(action))
            {
                if (binding.IsWheel)
                {
                    value += binding.Value * current_.wheelNotches_;
                    wheelRead = true;
                }
            }

            if (wheelRead)
            {
                current_.wheelNotches_ = 0.0f;
            }

            return value;
        }

        /// <summary>
        /// Gets the mouse position along X or Y in the window's client area, from 0 (left, top) to 1 (right, bottom).
        /// </summary>
        public static float GetMouseAxisAbsoluteNormalized(Axis axis)
        {
            if (current_ == null)
            {
                return 0.0f;
            }

            switch (axis)
            {
                case Axis.X:
                    return current_.mouseX_;
                case Axis.Y:
                    return current_.mouseY_;
                default:
                    return 0.0f;
            }
        }

        public void Dispose()
        {
            if (this.disposed_)
            {
                return;
            }

            this.disposed_ = true;

            if (this.keyboardControl_ != null)
            {
                this.keyboardControl_.KeyDown -= this.HandleKeyDown;
                this.keyboardControl_.KeyUp -= this.HandleKeyUp;
                this.keyboardControl_.LostFocus -= this.HandleLostFocus;
            }

            if (this.mouseControl_ != null)
            {
                this.mouseControl_.MouseDown -= this.HandleMouseDown;
                this.mouseControl_.MouseUp -= this.HandleMouseUp;
                this.mouseControl_.MouseMove -= this.HandleMouseMove;
                this.mouseControl_.MouseWheel -= this.HandleMouseWheel;
            }

            if (current_ == this)
            {
                current_ = null;
            }
        }

        private static GameState CurrentState
        {
            get { return (Game.Instance != null) ? Game.Instance.GameState : null; }
        }

        /// <summary>
        /// Gets whether the game states hear of the button's presses and releases: the left, right and middle ones.
        /// </summary>
        private static bool IsGameButton(MouseButtons buttons)
        {
            return (buttons == MouseButtons.Left) || (buttons == MouseButtons.Right) || (buttons == MouseButtons.Middle);
        }

        private bool IsDown(InputBindings.Binding binding)
        {
            if (binding.Key.HasValue)
            {
                return this.keysDown_.Contains(binding.Key.Value);
            }

            if (binding.Button.HasValue)
            {
                return this.buttonsDown_.Contains(binding.Button.Value);
            }

            return false;
        }

        private void HandleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.keysDown_.Add(e.KeyCode);
            if (e.KeyCode == Keys.ShiftKey)
            {
                // The window reports no side for Shift: take it as the left one.
                this.keysDown_.Add(Keys.LShiftKey);
            }
        }

        private void HandleKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.keysDown_.Remove(e.KeyCode);
            if (e.KeyCode == Keys.ShiftKey)
            {
                this.keysDown_.Remove(Keys.LShiftKey);
                this.keysDown_.Remove(Keys.RShiftKey);
            }

            GameState state = CurrentState;
            if (state != null)
            {
                state.RaiseKeyReleased(new KeyEventArgs((KeyCode)e.KeyCode));
            }
        }

        private void HandleLostFocus(object sender, EventArgs e)
        {
            // Keys released while the window had no focus send no event: forget them all.
            this.keysDown_.Clear();
            this.buttonsDown_.Clear();
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            this.buttonsDown_.Add(e.Button);

            GameState state = CurrentState;
            if ((state != null) && IsGameButton(e.Button))
            {
                state.RaiseMouseButtonPressed(new MouseButtonEventArgs());
            }
        }

        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            this.buttonsDown_.Remove(e.Button);

            GameState state = CurrentState;
            if ((state != null) && IsGameButton(e.Button))
            {
                state.RaiseMouseButtonReleased(new MouseButtonEventArgs());
            }
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            System.Drawing.Size size = this.mouseControl_.ClientSize;
            float x = (size.Width > 0) ? (float)e.X / size.Width : 0.0f;
            float y = (size.Height > 0) ? (float)e.Y / size.Height : 0.0f;
            bool moved = (x != this.mouseX_) || (y != this.mouseY_);
            this.mouseX_ = x;
            this.mouseY_ = y;

            GameState state = CurrentState;
            if ((state != null) && moved)
            {
                state.RaiseMouseAxisChanged(new MouseAxisEventArgs());
            }
        }

        private void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            float notches = e.Delta / (float)SystemInformation.MouseWheelScrollDelta;
            this.wheelNotches_ += notches;

            GameState state = CurrentState;
            if (state != null)
            {
                state.RaiseMouseAxisChanged(new MouseAxisEventArgs());
            }
        }
    }
}
