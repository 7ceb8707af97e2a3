// Stand-in for the absent engine: the base of every component of a game object or a game world.
using System;
using Engine.Framework;
using Engine.Input;
using Engine.Physics;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// A part of a game object or of a game world. Its world calls its lifecycle methods: <see cref="OnLoad"/> and
    /// <see cref="OnStart"/> once each, then <see cref="OnUpdate"/> every frame.
    /// </summary>
    public abstract class Component : IDisposable
    {
        private ComponentObject owner_;
        private bool loaded_;
        private bool started_;
        private bool disposed_;

        /// <summary>
        /// Gets the game object this component belongs to, or null for a component of a world.
        /// </summary>
        public GameObject GameObject
        {
            get { return this.owner_ as GameObject; }
        }

        /// <summary>
        /// Gets the game world this component is in, through its game object or directly.
        /// </summary>
        public GameWorld GameWorld
        {
            get { return WorldOf(this.owner_); }
        }

        /// <summary>
        /// Gets the components of the same owner, this one included.
        /// </summary>
        public ComponentObject.ComponentCollection Siblings
        {
            get { return (this.owner_ != null) ? this.owner_.Components : null; }
        }

        /// <summary>
        /// Gets whether the component runs in an editor; the stand-in runs only the game.
        /// </summary>
        protected bool DesignMode
        {
            get { return false; }
        }

        internal ComponentObject Owner
        {
            get { return this.owner_; }
        }

        protected internal bool IsDisposed
        {
            get { return this.disposed_; }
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

        internal void SetOwner(ComponentObject owner)
        {
            bool worldChanges = this.GameWorld != WorldOf(owner);

            if (worldChanges)
            {
                this.OnGameWorldChanging(EventArgs.Empty);
            }

            this.owner_ = owner;

            if (owner is GameObject)
            {
                this.OnGameObjectChanged(EventArgs.Empty);
            }

            if (worldChanges)
            {
                this.WorldChanged();
            }
        }

        internal void RaiseGameWorldChanging()
        {
            this.OnGameWorldChanging(EventArgs.Empty);
        }

        internal void WorldChanged()
        {
            this.OnGameWorldChanged(EventArgs.Empty);

            // A component that joins a loaded world catches up on the load event at once; one that joins a started
            // world gets its start event at the world's next update, after its creator has set it up.
            GameWorld world = this.GameWorld;
            if (world != null && world.IsLoadRaised)
            {
                this.RaiseLoad(new LoadEventArgs(false, false, null));
            }
        }

        internal void RaiseLoad(LoadEventArgs e)
        {
            if (!this.loaded_ && !this.disposed_)
            {
                this.loaded_ = true;
                this.OnLoad(e);
            }
        }

        internal void RaiseStart(StartEventArgs e)
        {
            if (this.loaded_ && !this.started_ && !this.disposed_)
            {
                this.started_ = true;
                this.OnStart(e);
            }
        }

        internal void RaiseUpdate(UpdateEventArgs e)
        {
            if (this.started_ && !this.disposed_)
            {
                this.OnUpdate(e);
            }
        }

        internal void RaiseFixedUpdate(UpdateEventArgs e)
        {
            if (this.started_ && !this.disposed_)
            {
                this.OnFixedUpdate(e);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected virtual void OnLoad(LoadEventArgs e)
        {
        }

        protected virtual void OnStart(StartEventArgs e)
        {
        }

        protected virtual void OnUpdate(UpdateEventArgs e)
        {
        }

        protected virtual void OnFixedUpdate(UpdateEventArgs e)
        {
        }

        protected virtual void OnCollision(CollisionEventArgs e)
        {
        }

        protected virtual void OnPreRender(RenderEventArgs e)
        {
        }

        protected virtual void OnRenderLayer(RenderEventArgs e)
        {
        }

        protected virtual void OnDrawHelper(DebugDrawEventArgs e)
        {
        }

        protected virtual void OnGameObjectChanged(EventArgs e)
        {
        }

        protected virtual void OnGameObjectModelChanged(EventArgs e)
        {
        }

        protected virtual void OnGameObjectSpatialObjectChanged(EventArgs e)
        {
        }

        protected virtual void OnGameWorldChanging(EventArgs e)
        {
        }

        protected virtual void OnGameWorldChanged(EventArgs e)
        {
        }

        protected virtual void OnAxisChanged(AxisEventArgs e)
        {
        }

        /// <summary>
        /// Gets the world of an owner: the owner itself, or the world of the owning game object.
        /// </summary>
        private static GameWorld WorldOf(ComponentObject owner)
        {
            GameObject gameObject = owner as GameObject;
            return (gameObject != null) ? gameObject.GameWorld : owner as GameWorld;
        }
    }

    /// <summary>
    /// A component of a game object.
    /// </summary>
    public abstract class GameObjectComponent : Component
    {
    }

    /// <summary>
    /// A component of a game world.
    /// </summary>
    public abstract class GameWorldComponent : Component
    {
    }
}
