/*
 * Kinds of target that the potential-field AI can select.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
	public enum TargetsType
	{
        Player,
        Npc,
        Tower,
        Base,
        BaseInfected,
	}
}
