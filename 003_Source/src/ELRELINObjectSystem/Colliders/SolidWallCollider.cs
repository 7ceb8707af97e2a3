using Engine.ObjectSystem;
using Engine.Math;
using Engine.MathEx;
using Engine.Renderer;
using Engine.Renderer.RayTracing;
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
