/*
 * Attack categories for encyclopedia entries: close, ranged or special.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Model
{
	public enum EncyclopediaAttackType
	{
		Close,
		Ranged,
		Special
	}
}
