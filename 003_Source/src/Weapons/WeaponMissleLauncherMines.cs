using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponControllers;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Physical missle launcher laying mines (MissleMine); a trap uses it for its area damage.
    /// </summary>
    internal class WeaponMissleLauncherMines : WeaponMissleLauncherPhysical
    {
        /// <summary>
        /// Hides the base GetPattern with the mines pattern type; the "as" cast gives null for any
        /// other pattern type.
        /// </summary>
        public new PMissleLauncherMines GetPattern() { return Pattern as PMissleLauncherMines; }

        public WeaponMissleLauncherMines(PMissleLauncherMines pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }
    }
}
