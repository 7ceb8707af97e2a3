/*
 * Sphere collider preset for the cocoon: a sphere of radius 2 raised 1.2 above the origin, placed
 * in the destroyable category. It detects AI raycasts, physical and player weapons, and tower
 * ghosts, with collision response switched off.
 */
using System;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Colliders
{
    [GameObjectComponent]
    public class CoconCollider : PredefinedSphereCollider
    {
        public CoconCollider()
        {
            this.CollisionDetection = true;
            this.ElrelinCollisionCategory = GartaLix.ObjectSystem.Model.ElrelinCollisionCategories.Destroyable;
            this.ElrelinCollisionMask = GartaLix.ObjectSystem.Model.ElrelinCollisionCategories.RaycastAi | GartaLix.ObjectSystem.Model.ElrelinCollisionCategories.PhysicalWeapon | GartaLix.ObjectSystem.Model.ElrelinCollisionCategories.PlayersWeapon | GartaLix.ObjectSystem.Model.ElrelinCollisionCategories.TowerGhost;
            this.CollisionResponse = false;            

            this.Center = new Engine.Math.Vector3(0.0f,1.2f, 0.0f);
            this.Radius = 2.0f;
            this.FitToModel = false;
            this.SurfaceLayerDepth = 0.0f;

            // Friction uses the same global value as walls.
            this.FrictionCoefficient = GlobalConfig.WALLS_FRICTION;
        }
    }
}
