/*
 * Weapon definition for a mine-laying missile launcher. It extends the physical launcher
 * definition with an editable arming duration, defaulting to 0, and supplies mine-specific
 * factories. CreateWeaponInstance builds a WeaponMissleLauncherMines from this definition together
 * with the owner, slot and controller. CreateMissleInstance returns a new MissleMine on each call.
 */
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.BasicComponents;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PMissleLauncherMines : PMissleLauncherPhysical
    {
        #region Arming duration
        float armingDuration_ = 0.0f;
        [DisplayName( "Arming duration" )]
        [CategoryAttribute( "Missle Launcher (mines)" )]
        public float ArmingDuration
        {
            get { return armingDuration_ ; }
            set { armingDuration_ = value; }
        }
        #endregion

        public override Weapon CreateWeaponInstance( GartaLix.ObjectSystem.BasicComponents.WeaponOwner owner, GartaLix.ObjectSystem.WeaponSlots.WeaponSlot parentSlot, GartaLix.ObjectSystem.WeaponControllers.WeaponController controller )
        {
            return new WeaponMissleLauncherMines( this, owner, parentSlot, controller );
        }

        internal override GartaLix.ObjectSystem.Weapons.MissleBase CreateMissleInstance()
        {
            return new MissleMine();
        }
    }
}
