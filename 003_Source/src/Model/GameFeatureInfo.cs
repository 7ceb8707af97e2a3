/*
 * Names game features, from controls to turret slots, with None as the empty value.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Model
{
	public enum GameFeatureInfo
	{
		None,
		Controls,
		Reactors,
		Powers,
		Turrets,
		PowerAttacks,
		Boost,
		Respawn,
		Combo,
		Pwnage,
		CrystalEnergy,
		Barrels,
		TurretsSlots
	}
}
