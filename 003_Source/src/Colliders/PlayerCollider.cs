/*
 * Sets up the player's collision cylinder. It detects powerups, AI raycasts and physical weapons,
 * and its collision response is switched off.
 */
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Colliders
{
    [GameObjectComponent]
    public class PlayerCollider : PredefinedCylinderCollider
    {
        public PlayerCollider() :
            base()
        {
            CollisionDetection = true;
            ElrelinCollisionCategory = ElrelinCollisionCategories.Player;
            ElrelinCollisionMask = ElrelinCollisionCategories.Powerup
                                | ElrelinCollisionCategories.RaycastAi
                                | ElrelinCollisionCategories.PhysicalWeapon;
            CollisionResponse = false;

            Height = 2.0f;
            // The cylinder is 2 units tall with a radius of 1, and its centre is raised by the gun
            // offset above the object's origin.
            Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;
            Radius = 1.0f;
        }
    }
}
