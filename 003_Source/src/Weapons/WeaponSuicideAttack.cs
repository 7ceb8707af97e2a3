using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Melee attack that destroys its owner when it hits
    /// (DestroyableComponent.OnDamageByWeapon kills the owner of a PSuicideAttack weapon).
    /// </summary>
    public class WeaponSuicideAttack : WeaponMeleeSimple
    {
        /// <summary>
        /// Takes a PSuicideAttack, so only that pattern builds this weapon; all shown behaviour
        /// comes from WeaponMeleeSimple.
        /// </summary>
        public WeaponSuicideAttack(PSuicideAttack pattern,
            WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }
    }
}
