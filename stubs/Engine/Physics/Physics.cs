// Stand-in for the absent engine: the physics world, rigid bodies and ghosts, which keep their settings and simulate nothing.
using System;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

namespace Engine.Physics
{
    public enum RigidBodyType
    {
        Dynamic,
        Static
    }

    public struct ContactPoint
    {
        public Vector3 WorldPosition;
        public Vector3 WorldNormal;
    }

    public delegate void CollisionDelegate(Collider colliderA, Collider colliderB, ContactPoint[] contactPoints);

    public class CollisionEventArgs : EventArgs
    {
        private readonly GameObject collider_;
        private readonly ContactPoint[] contactPoints_;

        public CollisionEventArgs(GameObject collider, ContactPoint[] contactPoints)
        {
            collider_ = collider;
            contactPoints_ = contactPoints;
        }

        public GameObject Collider
        {
            get { return collider_; }
        }

        public ContactPoint[] ContactPoints
        {
            get { return contactPoints_; }
        }
    }

    /// <summary>
    /// A collision shape built from a math volume.
    /// </summary>
    public class Shape
    {
        public Shape(Box box)
        {
        }

        public Shape(Cone cone)
        {
        }
    }

    public abstract class Collider : IDisposable
    {
        protected Collider(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public DynamicsWorld Owner { get; internal set; }

        public bool HasOwner
        {
            get { return Owner != null; }
        }

        public Vector3 Position { get; set; }

        public Matrix3 Orientation { get; set; }

        public int CollisionCategory { get; set; }

        public int CollisionMask { get; set; }

        public bool CollisionResponse { get; set; }

        public void DispatchCollisions(CollisionDelegate handler)
        {
        }

        public void Dispose()
        {
            if (Owner != null)
            {
                Owner.Colliders.Remove(this);
            }
        }
    }

    public class Ghost : Collider
    {
        public Ghost(string name, Shape shape)
            : base(name)
        {
        }
    }

    public class RigidBody : IDisposable
    {
        private readonly string name_;

        private RigidBody(string name, RigidBodyType type)
        {
            name_ = name;
            RigidBodyType = type;
            AngularFactor = new Vector3(1.0f, 1.0f, 1.0f);
            Mass = 1.0f;
        }

        public string Name
        {
            get { return name_; }
        }

        public DynamicsWorld Owner { get; internal set; }

        public RigidBodyType RigidBodyType { get; set; }

        public Vector3 Position { get; set; }

        public Matrix3 Orientation { get; set; }

        public Vector3 LinearVelocity { get; set; }

        public float Speed
        {
            get { return LinearVelocity.Length; }
        }

        public Vector3 Force { get; set; }

        public Vector3 AngularFactor { get; set; }

        public float Mass { get; set; }

        public float FrictionCoefficient { get; set; }

        public bool InfluencedByGravity { get; set; }

        public bool SimulationEnabled { get; set; }

        public int CollisionCategory { get; set; }

        public int CollisionMask { get; set; }

        public bool CollisionDetection { get; set; }

        public bool CollisionResponse { get; set; }

        public static RigidBody CreateCapsule(string name, RigidBodyType type, float radius, float height)
        {
            return new RigidBody(name, type);
        }

        public static RigidBody CreateCylinder(string name, RigidBodyType type, float radius, float height)
        {
            return new RigidBody(name, type);
        }

        public void ApplyLinearImpulse(Vector3 impulse)
        {
            if (Mass > 0.0f)
            {
                LinearVelocity = LinearVelocity + impulse / Mass;
            }
        }

        public void WakeUp()
        {
        }

        public void Dispose()
        {
            if (Owner != null)
            {
                Owner.RigidBodies.Remove(this);
            }
        }
    }

    public class DynamicsWorld
    {
        private readonly NamedCollection<Collider> colliders_;
        private readonly NamedCollection<RigidBody> rigidBodies_;

        public DynamicsWorld()
        {
            Gravity = new Vector3(0.0f, -9.81f, 0.0f);
            colliders_ = new NamedCollection<Collider>(
                collider => collider.Name,
                (collider, added) => collider.Owner = added ? this : null);
            rigidBodies_ = new NamedCollection<RigidBody>(
                body => body.Name,
                (body, added) => body.Owner = added ? this : null);
        }

        public Vector3 Gravity { get; set; }

        public NamedCollection<Collider> Colliders
        {
            get { return colliders_; }
        }

        public NamedCollection<RigidBody> RigidBodies
        {
            get { return rigidBodies_; }
        }
    }

    /// <summary>
    /// Casts rays through the physics world; nothing is simulated, so no ray hits anything.
    /// </summary>
    public class PhysicsRayCaster
    {
        public GameObject Cast(Vector3 start, Vector3 end, CollisionCategories category, CollisionCategories mask, out ContactPoint contact)
        {
            contact = new ContactPoint();
            contact.WorldPosition = end;
            return null;
        }
    }
}
