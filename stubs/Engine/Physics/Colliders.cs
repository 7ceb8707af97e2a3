// Stand-in for the absent engine: the collider components of game objects, which keep their settings and collide with nothing.
using Engine.Math;
using Engine.Physics;

namespace Engine.ObjectSystem
{
    public abstract class ColliderComponent : GameObjectComponent
    {
        protected ColliderComponent()
        {
            CollisionDetection = true;
            CollisionResponse = true;
            CollisionCategory = CollisionCategories.Category0;
            CollisionMask = (CollisionCategories)0xffff;
        }

        public CollisionCategories CollisionCategory { get; set; }

        public CollisionCategories CollisionMask { get; set; }

        public bool CollisionDetection { get; set; }

        public bool CollisionResponse { get; set; }

        public float FrictionCoefficient { get; set; }

        public float RestitutionCoefficient { get; set; }
    }

    public class CylinderCollider : ColliderComponent
    {
        public CylinderCollider()
        {
            Axis = Axis.Y;
            Radius = 0.5f;
            Height = 1.0f;
        }

        public Vector3 Center { get; set; }

        public Axis Axis { get; set; }

        public float Radius { get; set; }

        public float Height { get; set; }

        public bool FitToModel { get; set; }

        public float SurfaceLayerDepth { get; set; }
    }

    public class SphereCollider : ColliderComponent
    {
        public SphereCollider()
        {
            Radius = 0.5f;
        }

        public Vector3 Center { get; set; }

        public float Radius { get; set; }

        public bool FitToModel { get; set; }

        public float SurfaceLayerDepth { get; set; }
    }

    public class MeshCollider : ColliderComponent
    {
    }
}
