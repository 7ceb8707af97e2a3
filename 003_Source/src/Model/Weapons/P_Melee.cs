/*
 * Melee weapon pattern built on the directional cone pattern; its factory creates a WeaponMelee
 * bound to this pattern with the given owner, slot and controller.
 */
using Engine.ObjectSystem;
using Engine.Physics;

using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PMelee : PDirCone
    {
        public override Weapon CreateWeaponInstance(WeaponOwner owner, WeaponSlots.WeaponSlot parentSlot, WeaponControllers.WeaponController controller)
        {
            return new WeaponMelee(this, owner, parentSlot, controller);
        }
    }
}
