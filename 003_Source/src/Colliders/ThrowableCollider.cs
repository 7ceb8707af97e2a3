/*
 * Cylinder collider preset for thrown objects: a dynamic-geometry cylinder 3 high with radius 1.
 * It collides with static geometry, printers and spawners, with detection on and response off.
 */
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Colliders
{
    [GameObjectComponent]
    public class ThrowableCollider : PredefinedCylinderCollider
    {
        public ThrowableCollider() :
            base()
        {
            CollisionDetection = true;            
            CollisionResponse = false;

            Height = 3.0f;
            // Center is derived from Height, so Height must be assigned first; here it gives (0,
            // 1.5, 0).
            Center = 0.5f * Height * Vector3.UnitY;
            Radius = 1.0f;

            FrictionCoefficient = 0.5f;

            CollisionCategory = Engine.Physics.CollisionCategories.DynamicGeometry;
			CollisionMask = 
           		 Engine.Physics.CollisionCategories.StaticGeometry 
           		| Engine.Physics.CollisionCategories.Printer 
           		| Engine.Physics.CollisionCategories.Spawner;
        }
    }
}
