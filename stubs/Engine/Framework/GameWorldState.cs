// Stand-in for the absent engine: a game state that runs a game world.
using System;
using Engine.ObjectSystem;

namespace Engine.Framework
{
    /// <summary>
    /// A game state that loads a game world and updates it each frame.
    /// </summary>
    public class GameWorldState : GameState
    {
        private static GameWorldState current_;

        private GameWorld gameWorld_;
        private double timeScaleFactor_ = 1.0;

        public GameWorldState(string path)
            : this(path, true, false)
        {
        }

        public GameWorldState(string path, bool raiseLoadEvent, bool preloadResources)
            : this(path, raiseLoadEvent, preloadResources, null)
        {
        }

        public GameWorldState(string path, bool raiseLoadEvent, bool preloadResources, ProgressDelegate progressCallback)
        {
            current_ = this;

            this.gameWorld_ = GameWorld.Load(path);

            if (progressCallback != null)
            {
                progressCallback(1.0f);
            }

            if (raiseLoadEvent)
            {
                this.gameWorld_.RaiseLoadEvent(new LoadEventArgs(false, preloadResources, null));
                this.gameWorld_.RaiseStartEvent(new StartEventArgs(null));
            }
        }

        /// <summary>
        /// Gets the game world state created or made current last.
        /// </summary>
        public static GameWorldState Current
        {
            get { return current_; }
            internal set { current_ = value; }
        }

        public GameWorld GameWorld
        {
            get { return this.gameWorld_; }
        }

        /// <summary>
        /// Gets the time since the state started, in seconds, scaled by <see cref="TimeScaleFactor"/>: its world's time.
        /// </summary>
        public double Time
        {
            get { return this.gameWorld_.Time; }
        }

        public double TimeScaleFactor
        {
            get { return this.timeScaleFactor_; }
            set { this.timeScaleFactor_ = value; }
        }

        public bool FillForegroundBeforeFirstUpdate { get; set; }

        /// <summary>
        /// Ends this state and makes <paramref name="next"/> the game's state.
        /// </summary>
        public void Finish(GameState next)
        {
            Game.Instance.GameState = next;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.gameWorld_ != null)
            {
                this.gameWorld_.Dispose();
            }

            if (current_ == this)
            {
                current_ = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            float timeStep = (float)(e.TimeStep * this.timeScaleFactor_);
            this.gameWorld_.Update(new UpdateEventArgs(this.gameWorld_.Time + timeStep, timeStep));
        }
    }
}
