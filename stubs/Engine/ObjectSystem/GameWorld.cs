// Stand-in for the absent engine: a game world, holding game objects and world components.
using System;
using System.Collections.Generic;
using System.IO;
using Engine.Framework;
using Engine.Graphics;
using Engine.Physics;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// A game world: its game objects, its own components, and the clock that drives them. Raising its load and start
    /// events and updating it reach every component, those of the world first, then those of each object.
    /// </summary>
    public class GameWorld : ComponentObject
    {
        private readonly GameObjectCollection gameObjects_;
        private string name_ = string.Empty;
        private bool isLoaded_;
        private bool loadRaised_;
        private bool startRaised_;
        private float time_;
        private bool simulationEnabled_ = true;
        private readonly Scene scene_ = new Scene();
        private readonly ParticleSystem particleSystem_ = new ParticleSystem();
        private readonly DynamicsWorld dynamicsWorld_ = new DynamicsWorld();
        private readonly PhysicsRayCaster physicsRayCaster_ = new PhysicsRayCaster();
        private readonly Engine.Audio.Environment environment_ = new Engine.Audio.Environment();

        public GameWorld()
        {
            this.gameObjects_ = new GameObjectCollection(this);
            this.scene_.ActiveCamera = new Camera();
        }

        /// <summary>
        /// Loads a world file. Scenes are not written, so the world is empty whether or not the file exists; it is
        /// named after the file.
        /// </summary>
        public static GameWorld Load(string path)
        {
            GameWorld world = new GameWorld();
            world.name_ = string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileNameWithoutExtension(path);
            world.isLoaded_ = true;
            return world;
        }

        public string Name
        {
            get { return this.name_; }
        }

        public bool IsLoaded
        {
            get { return this.isLoaded_; }
        }

        public GameObjectCollection GameObjects
        {
            get { return this.gameObjects_; }
        }

        /// <summary>
        /// Gets the world's time in seconds, advanced by each update.
        /// </summary>
        public float Time
        {
            get { return this.time_; }
        }

        /// <summary>
        /// Gets or sets whether the physics simulation runs: <c>OnFixedUpdate</c> is called only while it does.
        /// </summary>
        public bool SimulationEnabled
        {
            get { return this.simulationEnabled_; }
            set { this.simulationEnabled_ = value; }
        }

        /// <summary>
        /// Gets the scene's active camera.
        /// </summary>
        public Camera Camera
        {
            get { return this.scene_.ActiveCamera; }
        }

        public Scene Scene
        {
            get { return this.scene_; }
        }

        public ParticleSystem ParticleSystem
        {
            get { return this.particleSystem_; }
        }

        public DynamicsWorld DynamicsWorld
        {
            get { return this.dynamicsWorld_; }
        }

        public PhysicsRayCaster PhysicsRayCaster
        {
            get { return this.physicsRayCaster_; }
        }

        /// <summary>
        /// Gets the sound environment, which plays through the game's sound system.
        /// </summary>
        public Engine.Audio.Environment Environment
        {
            get
            {
                if ((this.environment_.SoundSystem == null) && (Game.Instance != null))
                {
                    this.environment_.SoundSystem = Game.Instance.SoundSystem;
                }

                return this.environment_;
            }
        }

        internal bool IsLoadRaised
        {
            get { return this.loadRaised_; }
        }

        /// <summary>
        /// Calls <c>OnLoad</c> on every component that has not had it yet.
        /// </summary>
        public void RaiseLoadEvent(LoadEventArgs e)
        {
            this.loadRaised_ = true;
            this.isLoaded_ = true;

            List<Component> components = this.CollectComponents();
            foreach (Component component in components)
            {
                component.RaiseLoad(e);
            }

            if (e != null)
            {
                e.ReportProgress(1.0f);
            }
        }

        /// <summary>
        /// Calls <c>OnStart</c> on every loaded component that has not had it yet.
        /// </summary>
        public void RaiseStartEvent(StartEventArgs e)
        {
            this.startRaised_ = true;

            List<Component> components = this.CollectComponents();
            foreach (Component component in components)
            {
                component.RaiseStart(e);
            }

            if (e != null)
            {
                e.ReportProgress(1.0f);
            }
        }

        /// <summary>
        /// Advances the world's time and calls <c>OnFixedUpdate</c> (while the simulation is enabled), then
        /// <c>OnUpdate</c>, on every started component. Objects and components added
        /// to the started world since the last update get their start event first; those added during the
        /// update are updated from the next one on.
        /// </summary>
        public void Update(UpdateEventArgs e)
        {
            this.time_ += e.TimeStep;

            foreach (GameObject gameObject in this.gameObjects_.ToArray())
            {
                gameObject.MeasureVelocity(e.TimeStep);
            }

            List<Component> components = this.CollectComponents();
            if (this.startRaised_)
            {
                foreach (Component component in components)
                {
                    if (component.GameWorld == this)
                    {
                        component.RaiseStart(new StartEventArgs(null));
                    }
                }
            }

            if (this.simulationEnabled_)
            {
                foreach (Component component in components)
                {
                    if (component.GameWorld == this)
                    {
                        component.RaiseFixedUpdate(e);
                    }
                }
            }

            foreach (Component component in components)
            {
                if (component.GameWorld == this)
                {
                    component.RaiseUpdate(e);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (GameObject gameObject in this.gameObjects_.ToArray())
                {
                    gameObject.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private List<Component> CollectComponents()
        {
            List<Component> components = new List<Component>(this.Components);
            foreach (GameObject gameObject in this.gameObjects_.ToArray())
            {
                components.AddRange(gameObject.Components);
            }

            return components;
        }
    }
}
