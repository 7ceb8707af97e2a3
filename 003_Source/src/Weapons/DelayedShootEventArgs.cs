/*
 * Interval-action event arguments that carry a read-only flag, set at construction, marking the
 * delayed shot as a power shot.
 */
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Weapons
{
    public class DelayedShootEventArgs : IntervalActionEventArgs
    {
        bool powerShoot_;
        public bool PowerShoot
        {
            get { return powerShoot_; }
        }

        public DelayedShootEventArgs(bool powerShoot)
        {
            powerShoot_ = powerShoot;
        }
    }
}
