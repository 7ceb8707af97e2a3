/*
 * Variant of the simple melee pattern whose factory creates a WeaponSuicideAttack; as in its
 * parent, the given controller is ignored and null is passed to the weapon.
 */
using Engine.ObjectSystem;
using Engine.Physics;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PSuicideAttack : PMeleeSimple
    {
        public override Weapon CreateWeaponInstance(WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
        {
            return new WeaponSuicideAttack(this, owner, parentSlot, null);
        }
    }
}
