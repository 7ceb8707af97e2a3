/*
 * Named masks, each the bitwise OR of several collision categories cast to int; for example,
 * FightingLivingObjects covers players, NPCs and towers in one value.
 */
namespace GartaLix.ObjectSystem.Model
{
	/// <summary>
	/// Collision masks made of several ElrelinCollisionCategories.
	/// </summary>
	[System.Flags]
	public enum ElrelinCollisionGroups
	{
		FightingLivingObjects = (int)(ElrelinCollisionCategories.Player | ElrelinCollisionCategories.Npc | ElrelinCollisionCategories.Tower),
		AllHostilesExceptPlayers = (int)(ElrelinCollisionCategories.Npc | ElrelinCollisionCategories.Tower | ElrelinCollisionCategories.Trap),
		AllAgainstPlayerTower = (int)(ElrelinCollisionCategories.Npc | ElrelinCollisionCategories.PhysicalWeapon)
	}
}
