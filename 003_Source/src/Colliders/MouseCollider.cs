/*
 * Makes a mesh collider that is detected only by mouse raycasts: it sits in the MousePlane
 * category, matches the RaycastMouse mask, and produces no collision response.
 */
using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Colliders
{
    /// <summary>
    /// create a plane for mouse cases
    /// </summary>
    [GameObjectComponent]
    public class MouseCollider : PredefinedMeshCollider
    {
        public MouseCollider()
        {
            CollisionDetection = true;
            ElrelinCollisionCategory = ElrelinCollisionCategories.MousePlane;
            ElrelinCollisionMask = ElrelinCollisionCategories.RaycastMouse;
            CollisionResponse = false;
        }
    }
}
