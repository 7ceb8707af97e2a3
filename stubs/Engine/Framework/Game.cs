// Stand-in for the absent engine: the game loop.
using System;
using System.Diagnostics;
using Engine.FileSystem;
using Engine.Audio;
using Engine.Graphics;
using Engine.Input;

namespace Engine.Framework
{
    /// <summary>
    /// The game: owns the devices, the options and the current game state, and runs the loop the main form drives
    /// (<see cref="Update"/>, <see cref="Paint"/>).
    /// </summary>
    public class Game : IDisposable
    {
        internal const string ConfigurationFileName = "configuration.xml";

        /// <summary>
        /// The longest time step handed to a state, so a stall does not make the game jump.
        /// </summary>
        private const float MaxTimeStep = 0.1f;

        private static Game instance_;
        private static GameConfiguration configuration_;

        private readonly Stopwatch stopwatch_ = new Stopwatch();
        private double lastClock_;
        private float time_;
        private float stateTime_;

        private GameState gameState_;
        private GameState nextGameState_;
        private bool gameStateChanging_;
        private bool loaded_;
        private bool finished_;
        private bool disposed_;

        private InputHandler inputHandler_;

        public Game()
        {
            instance_ = this;
        }

        public static Game Instance
        {
            get { return instance_; }
        }

        /// <summary>
        /// Gets or sets the game configuration, read from the data file by <see cref="LoadConfiguration"/>.
        /// </summary>
        public static GameConfiguration Configuration
        {
            get { return configuration_; }
            internal set { configuration_ = value; }
        }

        public DpkFileSystem Archive { get; set; }

        public GameOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the input handler; replacing it (also with null) disposes the old one.
        /// </summary>
        public InputHandler InputHandler
        {
            get { return this.inputHandler_; }
            set
            {
                if (this.inputHandler_ != null && this.inputHandler_ != value)
                {
                    this.inputHandler_.Dispose();
                }

                this.inputHandler_ = value;
            }
        }

        public Renderer Renderer { get; set; }

        public ALSoundSystem SoundSystem { get; set; }

        /// <summary>
        /// Gets or sets the game state. A new state takes over at the next update, so it can be set at any time,
        /// also from inside <see cref="OnLoad"/> or a state's update; until then this returns the new state.
        /// </summary>
        public GameState GameState
        {
            get { return this.gameStateChanging_ ? this.nextGameState_ : this.gameState_; }
            set
            {
                if (this.gameStateChanging_ && this.nextGameState_ != null && this.nextGameState_ != value)
                {
                    // Replaced before it took over.
                    this.nextGameState_.Dispose();
                }

                this.nextGameState_ = value;
                this.gameStateChanging_ = value != this.gameState_;
            }
        }

        /// <summary>
        /// Gets whether the game has ended: a state finished with no next state.
        /// </summary>
        public bool IsFinished
        {
            get { return this.finished_; }
        }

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
            if (disposing)
            {
                if (this.gameStateChanging_ && this.nextGameState_ != null)
                {
                    this.nextGameState_.Dispose();
                }

                this.nextGameState_ = null;
                this.gameStateChanging_ = false;

                if (this.gameState_ != null)
                {
                    this.gameState_.Dispose();
                    this.gameState_ = null;
                }

                this.InputHandler = null;

                if (instance_ == this)
                {
                    instance_ = null;
                }
            }
        }

        /// <summary>
        /// Raises the load event once, when everything the game needs is set up.
        /// </summary>
        public void RaiseLoadEvent()
        {
            if (this.loaded_)
            {
                return;
            }

            this.loaded_ = true;
            this.stopwatch_.Start();
            this.lastClock_ = 0.0;

            this.OnLoad(EventArgs.Empty);
            this.ApplyGameStateChange();
        }

        /// <summary>
        /// Advances the time, updates the game and its current state, and applies a change of state.
        /// </summary>
        public void Update()
        {
            if (this.disposed_)
            {
                return;
            }

            this.ApplyGameStateChange();

            double clock = this.stopwatch_.Elapsed.TotalSeconds;
            float timeStep = (float)System.Math.Min(clock - this.lastClock_, MaxTimeStep);
            this.lastClock_ = clock;

            this.time_ += timeStep;
            this.OnUpdate(new UpdateEventArgs(this.time_, timeStep));

            if (this.gameState_ != null)
            {
                this.stateTime_ += timeStep;
                this.gameState_.RaiseUpdate(new UpdateEventArgs(this.stateTime_, timeStep));
            }

            this.ApplyGameStateChange();
        }

        /// <summary>
        /// Paints the current state.
        /// </summary>
        public void Paint()
        {
            if (this.gameState_ != null)
            {
                this.gameState_.RaisePaint(new PaintEventArgs(this.Renderer));
            }
        }

        /// <summary>
        /// Tells the current state that the window changed its size.
        /// </summary>
        public void Reshape()
        {
            if (this.gameState_ != null)
            {
                this.gameState_.RaiseReshape(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tells the current state that the game went to the background.
        /// </summary>
        public void Suspend()
        {
            if (this.gameState_ != null)
            {
                this.gameState_.RaiseSuspended(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tells the current state that the game came back to the foreground.
        /// </summary>
        public void Resume()
        {
            if (this.gameState_ != null)
            {
                this.gameState_.RaiseResume(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises a typed character; no state of the game takes text input, so it stays unhandled.
        /// </summary>
        public void RaiseCharacterInputEvent(CharacterInputEventArgs e)
        {
        }

        /// <summary>
        /// Reads the game configuration data file into <see cref="Configuration"/> and raises its load event.
        /// </summary>
        protected void LoadConfiguration()
        {
            configuration_ = GameConfiguration.Load(ConfigurationFileName);
        }

        protected virtual void OnLoad(EventArgs e)
        {
        }

        protected virtual void OnUpdate(EventArgs e)
        {
        }

        private void ApplyGameStateChange()
        {
            while (this.gameStateChanging_)
            {
                GameState previous = this.gameState_;
                GameState next = this.nextGameState_;

                this.gameStateChanging_ = false;
                this.nextGameState_ = null;
                this.gameState_ = next;
                this.stateTime_ = 0.0f;

                if (previous != null)
                {
                    previous.Dispose();
                }

                GameWorldState worldState = next as GameWorldState;
                if (worldState != null)
                {
                    GameWorldState.Current = worldState;
                }

                if (next == null && previous != null)
                {
                    this.finished_ = true;
                }
            }
        }
    }
}
