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

        protected virtual void OnUpdate(UpdateEventArgs e)
        {
        }

        protected virtual void OnPaint(PaintEventArgs e)
        {
        }

        protected virtual void OnReshape(EventArgs e)
        {
        }

        protected virtual void OnSuspended(EventArgs e)
        {
        }

        protected virtual void OnResume(EventArgs e)
        {
        }

        protected virtual void OnKeyReleased(KeyEventArgs e)
        {
        }

        protected virtual void OnMouseButtonPressed(MouseButtonEventArgs e)
        {
        }

        protected virtual void OnMouseButtonReleased(MouseButtonEventArgs e)
        {
        }

        protected virtual void OnMouseAxisChanged(MouseAxisEventArgs e)
        {
        }

        protected virtual void OnButtonPressed(ButtonEventArgs e)
        {
        }

        protected virtual void OnButtonReleased(ButtonEventArgs e)
        {
        }

        protected virtual void OnAxisChanged(AxisEventArgs e)
        {
        }

        protected virtual void OnControllerButtonReleased(ControllerButtonEventArgs e)
        {
        }

        internal void RaiseUpdate(UpdateEventArgs e)
        {
            this.OnUpdate(e);
        }

        internal void RaisePaint(PaintEventArgs e)
        {
            this.OnPaint(e);
        }

        internal void RaiseReshape(EventArgs e)
        {
            this.OnReshape(e);
        }

        internal void RaiseSuspended(EventArgs e)
        {
            this.OnSuspended(e);
        }

        internal void RaiseResume(EventArgs e)
        {
            this.OnResume(e);
        }

        internal void RaiseKeyReleased(KeyEventArgs e)
        {
            this.OnKeyReleased(e);
        }

        internal void RaiseMouseButtonPressed(MouseButtonEventArgs e)
        {
            this.OnMouseButtonPressed(e);
        }

        internal void RaiseMouseButtonReleased(MouseButtonEventArgs e)
        {
            this.OnMouseButtonReleased(e);
        }

        internal void RaiseMouseAxisChanged(MouseAxisEventArgs e)
        {
            this.OnMouseAxisChanged(e);
        }
    }
}
