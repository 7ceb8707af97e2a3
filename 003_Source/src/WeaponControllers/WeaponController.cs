using Engine.Framework;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.WeaponControllers
{
    /// <summary>
    /// Data controller type for <see cref="Weapon"/>.
    /// <para>Use to implement customized logic, like the AI for enemies.</para>
    /// </summary>
    public abstract class WeaponController
    {
        #region Fields
        private Weapon weapon_;
        #endregion // Fields

        #region Properties
        [NonSerializable]
        internal abstract bool HasTarget { get; }

        [NonSerializable]
        protected Weapon Weapon { get { return weapon_; } }
        #endregion // Properties

        #region Internal Methods
        /// <summary>
        /// Default initialization.
        /// <para>Called before the first <see cref="OnUpdate"/>.</para>
        /// </summary>
        internal virtual void Initialize(Weapon weapon)
        {
            // Only assignment of the weapon, so Weapon is null until Initialize runs; overrides
            // must call base to set it.
            weapon_ = weapon;
        }

        /// <summary>
        /// The base body is empty, so overrides need not call base.
        /// </summary>
        internal virtual void OnUpdate(UpdateEventArgs e)
        { 
            //No-op
        }
        #endregion // Internal Methods
    }
}
