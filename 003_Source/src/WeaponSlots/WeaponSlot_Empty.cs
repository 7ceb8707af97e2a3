/*
 * Weapon slot that falls back to the weapon named by its owner's pattern when it is asked for a
 * default weapon.
 */
using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;

using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.WeaponSlots
{
	public class WeaponSlotEmpty : WeaponSlot
	{
		public WeaponSlotEmpty(WeaponOwner parent)
			: base(parent)
		{
		}

		public override void SetDefaultWeapon()
		{
			// Owners that are not pattern owners get no default weapon.
			PatternOwner owner = Owner as PatternOwner;

			if(owner != null)
			{
                SetActiveWeapon(owner.Pattern.WeaponPatternName);
			}
		}
	}
}
