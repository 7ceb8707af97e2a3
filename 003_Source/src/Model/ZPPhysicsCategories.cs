#region References
using Engine.Physics;
#endregion

namespace GartaLix.ObjectSystem.Model
{
	/// <summary>
	/// Physics categories of the characters' logic colliders (the same LevelManager.InitNpc gives enemies).
	/// </summary>
	public static class ZPPhysicsCategories
	{
		public const CollisionCategories ENEMIES = CollisionCategories.C;
		/// <summary>
		/// This is a bitwise union of four categories, so a collider in any one of them matches
		/// NPC_TARGETS.
		/// </summary>
		public const CollisionCategories NPC_TARGETS = CollisionCategories.Category10 | CollisionCategories.Category11 | CollisionCategories.Category12 | CollisionCategories.Category13;
	}
}
