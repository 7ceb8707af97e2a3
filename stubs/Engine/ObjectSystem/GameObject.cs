// Stand-in for the absent engine: an object of a game world, with a transform and components.
using System;
using Engine.Graphics;
using Engine.Math;

namespace Engine.ObjectSystem
{
    /// <summary>
    /// An object of a game world: a name, a transform and components.
    /// </summary>
    public class GameObject : ComponentObject
    {
        private string name_;
        private string groupName_;
        private GameWorld gameWorld_;
        private Vector3 position_ = Vector3.Zero;
        private Matrix3 orientation_ = Matrix3.Identity;
        private Euler localRotation_ = new Euler(0.0f, 0.0f, 0.0f, EulerOrder.XYZ);
        private Vector3 localScale_ = new Vector3(1.0f, 1.0f, 1.0f);
        private Vector3 velocity_ = Vector3.Zero;
        private Vector3 lastPosition_ = Vector3.Zero;
        private ProximitySensor proximitySensor_;

        public GameObject(string name, params Component[] components)
        {
            this.name_ = name;

            if (components != null)
            {
                foreach (Component component in components)
                {
                    if (component != null)
                    {
                        this.Components.Add(component);
                    }
                }
            }
        }

        public string Name
        {
            get { return this.name_; }
            set { this.name_ = value; }
        }

        public string GroupName
        {
            get { return this.groupName_; }
            set { this.groupName_ = value; }
        }

        /// <summary>
        /// Gets the world this object is in, or null.
        /// </summary>
        public GameWorld GameWorld
        {
            get { return this.gameWorld_; }
        }

        public Vector3 Position
        {
            get { return this.position_; }
            set { this.position_ = value; }
        }

        /// <summary>
        /// Gets or sets the position relative to the parent; game objects have no parent here, so it is the position.
        /// </summary>
        public Vector3 LocalPosition
        {
            get { return this.position_; }
            set { this.position_ = value; }
        }

        /// <summary>
        /// Gets or sets the orientation: its rows are the object's X, Y and Z (forward) axes.
        /// </summary>
        public Matrix3 Orientation
        {
            get { return this.orientation_; }
            set
            {
                this.orientation_ = value;
                this.localRotation_ = Euler.FromMatrix(value, this.localRotation_.Order);
            }
        }

        public Euler LocalRotation
        {
            get { return this.localRotation_; }
            set
            {
                this.localRotation_ = value;
                this.orientation_ = Matrix3.FromEuler(value);
            }
        }

        public Vector3 LocalScale
        {
            get { return this.localScale_; }
            set { this.localScale_ = value; }
        }

        /// <summary>
        /// Gets the transformation from the object's space to the world: scale, then orientation, then position.
        /// </summary>
        public AffineTransform Transformation
        {
            get { return new AffineTransform(Matrix3.Scaling(this.localScale_) * this.orientation_, this.position_); }
        }

        public Vector3 Forward
        {
            get { return new Vector3(this.orientation_.M31, this.orientation_.M32, this.orientation_.M33); }
        }

        public Vector3 Up
        {
            get { return new Vector3(this.orientation_.M21, this.orientation_.M22, this.orientation_.M23); }
        }

        public Vector3 Right
        {
            get { return new Vector3(this.orientation_.M11, this.orientation_.M12, this.orientation_.M13); }
        }

        /// <summary>
        /// Gets the velocity measured over the world's last update.
        /// </summary>
        public Vector3 Velocity
        {
            get { return this.velocity_; }
        }

        /// <summary>
        /// Gets a box around the object; objects have no model here, so it is an empty box at the position.
        /// </summary>
        public Box BoundingBox
        {
            get { return new Box(this.position_, this.orientation_, Vector3.Zero); }
        }

        public ProximitySensor ProximitySensor
        {
            get
            {
                if (this.proximitySensor_ == null)
                {
                    this.proximitySensor_ = new ProximitySensor(this);
                }

                return this.proximitySensor_;
            }
        }

        public MeshRenderer MeshRenderer
        {
            get { return this.Components.TryGetItemOfType<MeshRenderer>(); }
        }

        public RiggedMeshRenderer RiggedMeshRenderer
        {
            get { return this.Components.TryGetItemOfType<RiggedMeshRenderer>(); }
        }

        public ParticleEmitter ParticleEmitter
        {
            get { return this.Components.TryGetItemOfType<ParticleEmitter>(); }
        }

        /// <summary>
        /// Gets the model of the object's mesh renderer, or null.
        /// </summary>
        public SpatialObject SpatialObject
        {
            get
            {
                MeshRenderer renderer = this.MeshRenderer;
                return (renderer != null) ? renderer.Model : null;
            }
        }

        public GeometricObject GeometricObject
        {
            get
            {
                MeshRenderer renderer = this.MeshRenderer;
                return (renderer != null) ? renderer.GeometricObject : null;
            }
        }

        public RiggedObject RiggedObject
        {
            get
            {
                MeshRenderer renderer = this.MeshRenderer;
                return (renderer != null) ? renderer.RiggedObject : null;
            }
        }

        public ColliderComponent Collider
        {
            get { return this.Components.TryGetItemOfType<ColliderComponent>(); }
        }

        public SpatialComponent SpatialComponent
        {
            get { return this.Components.TryGetItemOfType<SpatialComponent>(); }
        }

        internal void SetGameWorld(GameWorld world)
        {
            if (this.gameWorld_ == world)
            {
                return;
            }

            Component[] components = this.Components.ToArray();
            foreach (Component component in components)
            {
                component.RaiseGameWorldChanging();
            }

            this.gameWorld_ = world;
            this.lastPosition_ = this.position_;
            this.velocity_ = Vector3.Zero;

            foreach (Component component in components)
            {
                component.WorldChanged();
            }
        }

        internal void MeasureVelocity(float timeStep)
        {
            if (timeStep > 0.0f)
            {
                this.velocity_ = (this.position_ - this.lastPosition_) / timeStep;
            }

            this.lastPosition_ = this.position_;
        }

        public override string ToString()
        {
            return this.name_;
        }
    }
}
