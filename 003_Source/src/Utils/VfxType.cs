/*
 * Visual effect kinds for status conditions, path markers, the spawner safe area, upgrade slot
 * effects and damage fields.
 */
#region References
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    public enum VfxType
    {
        Boost,
        Stun,
        Freeze,
        DamageOverTime,
        Disarmed,
        Confused,
        Vulnerable,
        PathFxNormal,
        PathFxAttack,
        SpawnerSafeArea,
        UpgradeSlotEffectDamage,
        UpgradeSlotEffectRange,
        UpgradeSlotEffectHP,
        DamageField
    }
}
