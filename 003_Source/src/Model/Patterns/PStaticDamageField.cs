/*
 * Character pattern holding two timing values that the editor sets for a static damage field: the
 * shooting interval and the pause interval. Neither setter checks its range, so zero or negative
 * values are stored as given.
 */
using System.ComponentModel;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.Model.Patterns
{
    public class PStaticDamageField : CharacterPattern
    {
		[Category("Static Damage Field Properties")]
		[DisplayName("Shooting Time Interval")]
		public float ShootingTimeInterval
		{
			get { return shootingTimeInterval_; }
			set { shootingTimeInterval_ = value; }
		}

		[Category("Static Damage Field Properties")]
		[DisplayName("Pause Time Interval")]
		public float PauseTimeInterval
		{
			get { return pauseTimeInterval_; }
			set { pauseTimeInterval_ = value; }
		}

		#region Private data fields

		private float pauseTimeInterval_;
		private float shootingTimeInterval_;
        #endregion

    }
} // namespace GartaLix.ObjectSystem.Model.Patterns
