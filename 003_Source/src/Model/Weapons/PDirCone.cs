/*
 * Abstract weapon pattern that adds one editable setting, a limit on targets, shared by the
 * cone-shaped weapon patterns derived from it.
 */
using System.ComponentModel;

using Engine;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Model.Weapons
{
    public abstract class PDirCone : WeaponPattern
    {
        #region --- Fields ---

        /// <summary>
        /// Defaults to 0, and the setter takes any value without checking it.
        /// </summary>
        int targetsLimit_ = 0;

        #endregion

        #region --- Properties ---

        [Category("(2) Basic parameters"), DisplayName("Targets limit")]
        public int TargetsLimit
        {
            get { return (targetsLimit_); }
            set { targetsLimit_ = value; }
        }

        #endregion
    }

}
