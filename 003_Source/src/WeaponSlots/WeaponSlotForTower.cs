/*
 * Weapon slot whose single weapon comes from its owner's pattern: the constructor creates and adds
 * the weapon named by the pattern, and SetDefaultWeapon activates that same name. An owner that
 * isn't a PatternOwner, or a pattern without a weapon name, leaves the slot without a weapon and
 * the active weapon unchanged.
 */
using Engine.Framework;
using System;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.WeaponSlots
{
    public class WeaponSlotForTower : WeaponSlot
    {
        public WeaponSlotForTower(WeaponOwner parent)
            : base(parent)
        {
            PatternOwner pattOwner = Owner as PatternOwner;
            if (pattOwner == null)
                return;

            if (String.IsNullOrEmpty(pattOwner.Pattern.WeaponPatternName))
                return;

            AddWeapon(CreateWeaponByPattern(pattOwner.Pattern.WeaponPatternName));
        }

        public override void SetDefaultWeapon()
        {
            PatternOwner pattOwner = Owner as PatternOwner;
            if (pattOwner == null)
                return;

            if (String.IsNullOrEmpty(pattOwner.Pattern.WeaponPatternName))
                return;

            // The weapon is activated by its pattern name, the same name used to create it in the
            // constructor.
            SetActiveWeapon(pattOwner.Pattern.WeaponPatternName);
        }


    }
}
