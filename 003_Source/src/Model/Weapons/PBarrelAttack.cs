/*
 * Weapon model that keeps its base directional-cone settings and builds a WeaponBarrelAttack from
 * itself, the owner and the parent slot. The controller argument is not passed on.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PBarrelAttack : PDirCone
    {
		  public override Weapon CreateWeaponInstance(WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
		  {
		    return new WeaponBarrelAttack(this, owner, parentSlot);
		  }
    }
} // namespace GartaLix.ObjectSystem.Model.Weapons
