// Stand-in for the absent engine: the arguments of the object system's events.
using System;
using Engine.Framework;
using Engine.Graphics;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// Arguments of a world's load event.
    /// </summary>
    public class LoadEventArgs : EventArgs
    {
        private readonly bool designMode_;
        private readonly ProgressDelegate progress_;

        public LoadEventArgs(bool designMode, bool preloadResources, ProgressDelegate progress)
        {
            this.designMode_ = designMode;
            this.progress_ = progress;
        }

        /// <summary>
        /// Gets whether the world is loaded in an editor rather than in the game.
        /// </summary>
        public bool DesignMode
        {
            get { return this.designMode_; }
        }

        internal void ReportProgress(float progress)
        {
            if (this.progress_ != null)
            {
                this.progress_(progress);
            }
        }
    }

    /// <summary>
    /// Arguments of a world's start event.
    /// </summary>
    public class StartEventArgs : EventArgs
    {
        private readonly ProgressDelegate progress_;

        public StartEventArgs(ProgressDelegate progress)
        {
            this.progress_ = progress;
        }

        internal void ReportProgress(float progress)
        {
            if (this.progress_ != null)
            {
                this.progress_(progress);
            }
        }
    }

    /// <summary>
    /// Arguments of the drawing of the components' debug helpers.
    /// </summary>
    public class DebugDrawEventArgs : EventArgs
    {
        private readonly DebugDrawer debugDrawer_;

        public DebugDrawEventArgs(DebugDrawer debugDrawer)
        {
            this.debugDrawer_ = debugDrawer;
        }

        public DebugDrawer DebugDrawer
        {
            get { return this.debugDrawer_; }
        }
    }
}
