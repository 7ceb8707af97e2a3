using Engine.ObjectSystem;
using Engine.Physics;

using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.VFX_System;
using GartaLix.ObjectSystem.SFX_System;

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
