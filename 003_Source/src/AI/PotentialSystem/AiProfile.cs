/*
 * Names the AI behaviour profiles that AiUserNpc branches on to set up target selection.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    public enum AiProfile
	{
		PlayerCy,
		PlayerChrome,
		Guardian,
		Basic,
		Artillery,
		Shooter,
		Tank,
		Exploder,
		Shaman,
        Default
	}
}
