/*
 * Gives a sphere collider the powerup collision category and a mask that detects only
 * player-category objects, with collision response off, a fixed radius of 1.5 and the centre at
 * the object's origin.
 */
using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Input;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Colliders
{
    [GameObjectComponent]
    public class PowerupCollider : PredefinedSphereCollider
    {
		public PowerupCollider()
		{
			this.CollisionDetection = true;
			this.ElrelinCollisionCategory = ElrelinCollisionCategories.Powerup;
			this.ElrelinCollisionMask = ElrelinCollisionCategories.Player;
			this.CollisionResponse = false;
            this.Radius = 1.5f;
            this.Center = Vector3.Zero;
        }
    }
}
