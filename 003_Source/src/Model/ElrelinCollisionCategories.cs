/*
 * Collision category bits for physics filtering, one for each kind of object or raycast.
 */
#region References
using System.ComponentModel;
#endregion

namespace GartaLix.ObjectSystem.Model
{
	[System.Flags]
	public enum ElrelinCollisionCategories
	{
		Player = 1 << 2, //4
		Floor = 1 << 1, //2
		Wall = 1 << 3, //8
		MousePlane = 1 << 4, //16
		RaycastAi = 1 << 5, //32
		RaycastMouse = 1 << 6, //64
		Powerup = 1 << 7, //128
		PhysicalWeapon = 1 << 8, //256
		PlayersWeapon = 1 << 9, //512
		Destroyable = 1 << 10, //1024
		Npc = 1 << 11, //2048
		TowerGhost = 1 << 12, //4096
		Trap = 1 << 13, //8192
		Tower = 1 << 14, //16384
		BulletPhys = 1 << 15, //32768
		/// <summary>
		/// Hidden from property grids; 65535 sets bits 0 to 15, so it also covers bit 0, which no
		/// named category uses.
		/// </summary>
		[Browsable(false)]
		All = 65535
	}
}
