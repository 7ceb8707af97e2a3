/*
 * Sets up a mesh collider as floor: it sits in the Floor category, its mask covers AI raycasts,
 * physical weapons, tower ghosts and physics bullets, and it responds to contacts with high
 * friction and no bounce.
 */
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Physics;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Colliders
{
	[GameObjectComponent]
	public class FloorCollider : PredefinedMeshCollider
	{
		public FloorCollider() : base()
		{
			CollisionDetection = true;
			ElrelinCollisionCategory = ElrelinCollisionCategories.Floor;
			ElrelinCollisionMask = ElrelinCollisionCategories.RaycastAi
								| ElrelinCollisionCategories.PhysicalWeapon
								| ElrelinCollisionCategories.TowerGhost
								| ElrelinCollisionCategories.BulletPhys;

			CollisionResponse = true;

			FrictionCoefficient = 1.5f;
			RestitutionCoefficient = 0f;
		}
	}
}
