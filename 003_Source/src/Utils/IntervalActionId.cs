/*
 * Identifies timed actions such as input disabling, delayed melee hits, celebrations and hint
 * checks, with None as the empty value.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
	public enum IntervalActionId
	{
		None,
		DisableSteerByVelocity,
		DisableInputByWeapon,
		RessurectionAllowed,
		WeaponMeeleDelayedHit,
		WeaponMeeleOneShootDelayedHit,
		CelebrationWon,
		CelebrationLoss,
        AurasManagerRejuvenatingAura,
        DoDelayedShoot,
        CheckHints
	}
}
