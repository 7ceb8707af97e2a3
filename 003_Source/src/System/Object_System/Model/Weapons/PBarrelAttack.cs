using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Serialization;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Abilities;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Core.Model;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Fx.Weapons;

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
