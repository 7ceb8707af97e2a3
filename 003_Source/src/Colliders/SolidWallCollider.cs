/*
 * Game-object component that keeps the floor collider's behaviour and only replaces its friction
 * coefficient with the global wall friction value.
 */
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Colliders
{
    [GameObjectComponent]
    public class SolidWallCollider : FloorCollider //WallCollider (don't inherit wall properties)
    {
        public SolidWallCollider()
        {
            FrictionCoefficient = GlobalConfig.WALLS_FRICTION;
        }
    }
}
