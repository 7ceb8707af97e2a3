/*
 * Game-object component for walls built on a predefined mesh collider. Its constructor turns on
 * collision detection and response, assigns the wall category and mask, and uses the global wall
 * friction.
 */
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Colliders
{
    [GameObjectComponent]
    public class WallCollider : PredefinedMeshCollider
    {
        public WallCollider()
        {
            CollisionDetection = true;
            ElrelinCollisionCategory = ElrelinCollisionCategories.Wall;
            // Bitwise OR joins the three categories into one mask value.
            ElrelinCollisionMask = (ElrelinCollisionCategories.RaycastAi | ElrelinCollisionCategories.TowerGhost | ElrelinCollisionCategories.BulletPhys);
            CollisionResponse = true;
            FrictionCoefficient = GlobalConfig.WALLS_FRICTION;
        }
    }
}
