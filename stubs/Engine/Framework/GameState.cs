// Stand-in for the absent engine: the base of the game's states.
using System;
using Engine.Input;

namespace Engine.Framework
{
    /// <summary>
    /// A state of the game (menu, level, cutscene...). The game updates and paints its current state, and the input
    /// handler hands the input events to it.
    /// </summary>
    public abstract class GameState : IDisposable
    {
        private bool disposed_;

        public void Dispose()
        {
            if (!this.disposed_)
            {
                this.disposed_ = true;
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected internal virtual void OnUpdate(UpdateEventArgs e)
        {
        }

        protected internal virtual void OnPaint(PaintEventArgs e)
        {
        }

        protected internal virtual void OnReshape(EventArgs e)
        {
        }

        protected internal virtual void OnSuspended(EventArgs e)
        {
        }

        protected internal virtual void OnResume(EventArgs e)
        {
        }

        protected internal virtual void OnKeyReleased(KeyEventArgs e)
        {
        }

        protected internal virtual void OnMouseButtonPressed(MouseButtonEventArgs e)
        {
        }

        protected internal virtual void OnMouseButtonReleased(MouseButtonEventArgs e)
        {
        }

        protected internal virtual void OnMouseAxisChanged(MouseAxisEventArgs e)
        {
        }

        protected internal virtual void OnButtonPressed(ButtonEventArgs e)
        {
        }

        protected internal virtual void OnButtonReleased(ButtonEventArgs e)
        {
        }

        protected internal virtual void OnAxisChanged(AxisEventArgs e)
        {
        }

        protected internal virtual void OnControllerButtonReleased(ControllerButtonEventArgs e)
        {
        }
    }
}
