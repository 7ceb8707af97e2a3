/*
 * Weapon slot whose weapon comes from the owning object's pattern rather than from the slot
 * itself.
 */
using System;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.WeaponSlots
{
    /// <summary>
    /// Needed to fire some traps as Elecpad.
    /// Uses the weapon pattern of the owning trap.
    /// </summary>
    public class WeaponSlotForTrap : WeaponSlot
    {
        #region Public Methods
        /// <summary>
        /// Adds a weapon only when Owner is a PatternOwner whose pattern has a non-empty weapon
        /// pattern name; otherwise the slot stays empty.
        /// </summary>
        public WeaponSlotForTrap(WeaponOwner parent)
            : base(parent)
        {
            PatternOwner patternOwner = Owner as PatternOwner;
            if (patternOwner == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(patternOwner.Pattern.WeaponPatternName))
            {
                return;
            }

            AddWeapon(this.CreateWeaponByPattern(patternOwner.Pattern.WeaponPatternName));
        }
        #endregion
        #region Overriden Methods
        /// <summary>
        /// Activates the weapon by the same pattern name the constructor used, and silently does
        /// nothing under the same conditions.
        /// </summary>
        public override void SetDefaultWeapon()
        {
            PatternOwner patternOwner = Owner as PatternOwner;
            if (patternOwner == null)
            {
                return;
            }
            if (String.IsNullOrEmpty(patternOwner.Pattern.WeaponPatternName))
            {
                return;
            }

            this.SetActiveWeapon(patternOwner.Pattern.WeaponPatternName);
        }
        #endregion
    }
}
