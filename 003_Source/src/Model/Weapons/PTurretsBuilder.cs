/*
 * Weapon pattern whose CreateWeaponInstance builds a WeaponBuilder from this pattern, the given
 * owner and the parent slot, passing null as the fourth argument.
 */
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponSlots;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Weapons;
using Engine.Graphics;
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PTurretsBuilder : WeaponPattern
    {
        public override Weapon CreateWeaponInstance(WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
        {
            return new GartaLix.ObjectSystem.Weapons.WeaponBuilder(this, owner, parentSlot, null);
        }
    }
}
