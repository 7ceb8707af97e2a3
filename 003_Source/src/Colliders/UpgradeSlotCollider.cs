/*
 * Sets up a cylinder collider that is detected as a Wall-category shape with a RaycastAi mask, but
 * that produces no collision response.
 */
using System.Drawing.Design;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Imaging;
using Engine.Physics;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Colliders
{
public class UpgradeSlotCollider :  PredefinedCylinderCollider
{
	//**************************************************************************    
	public UpgradeSlotCollider() 		
	{
		CollisionDetection = true;
		ElrelinCollisionCategory = Model.ElrelinCollisionCategories.Wall;
		ElrelinCollisionMask = Model.ElrelinCollisionCategories.RaycastAi;
		CollisionResponse = false;

		// The shape is fixed: centered at the origin, radius 1, height 4.
		Center = Vector3.Zero;
		Radius = 1.0f;
		Height = 4;
	}
}
}
