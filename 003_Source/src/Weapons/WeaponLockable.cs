using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// Base class for weapons that lock themselves for a while after an attack
    /// and measure how long their trigger is held (charged attacks).
    /// </summary>
    public abstract class WeaponLockable : Weapon
    {
        float lockTimer_;
        float holdTimer_;

        public WeaponLockable(WeaponPattern pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }

        /// <summary>
        /// Gets or sets the time left until the weapon unlocks (set after an attack, counts down).
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public float LockTimer
        {
            get { return lockTimer_; }
            // Negative values are clamped to zero, so IsLocked never sees a negative remainder.
            protected set { lockTimer_ = value > 0.0f ? value : 0.0f; }
        }

        /// <summary>
        /// Gets or sets how long the trigger has been held; kept after the release until the next update.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public float HoldTimer
        {
            get { return holdTimer_; }
            protected set { holdTimer_ = value; }
        }

        /// <summary>
        /// Queries whether the weapon is still locked after its last attack.
        /// </summary>
        public bool IsLocked()
        {
            return lockTimer_ > 0.0f;
        }

        public override bool StartShooting()
        {
            // a new press starts measuring the hold time again
            if (!IsShooting)
                holdTimer_ = 0.0f;

            return base.StartShooting();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            // Cleared after the base deactivation so a hold begun before switching away does not
            // count toward a later charge.
            holdTimer_ = 0.0f;
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // The countdown stops at zero: 0.1 s left with a 0.15 s step gives 0, not -0.05.
            if (lockTimer_ > 0.0f)
            {
                lockTimer_ -= e.TimeStep;
                if (lockTimer_ < 0.0f)
                    lockTimer_ = 0.0f;
            }

            // While held, the timer grows by the step on every update. Any update without the
            // trigger resets it, so a charge never carries over between presses.
            if (IsShooting)
                holdTimer_ += e.TimeStep;
            else
                holdTimer_ = 0.0f;
        }
    }
}
