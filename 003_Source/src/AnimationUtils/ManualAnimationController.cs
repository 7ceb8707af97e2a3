using System;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem.AnimationUtils
{
	/// <summary>
	/// Drives an animation by hand: the animation shows the pose at a progress (0 = start, 1 = end)
	/// that moves towards the requested progress at a constant speed (progress per second).
	/// </summary>
	public class ManualAnimationController
	{
		#region members
		GameWorld world_;
		Animation animation_;
		float duration_;

		DynamicFloat dynaProgress_ = new DynamicFloat();
		#endregion members

		public ManualAnimationController(GameWorld world, Animation animation, float progressSpeed)
		{
			world_ = world;
			animation_ = animation;
			// A null animation gives duration 0, and updates then change nothing.
			duration_ = (animation_ != null) ? animation_.TimeLength : 0.0f;

			dynaProgress_.InitializeLinear(progressSpeed, true);
			dynaProgress_.SetValue(0.0f);

			UpdateInternalAnimation();
		}

		public void SetTimeProgress01(float progress01)
		{
			// Requests outside 0..1 are clamped; the shown progress moves towards this value at
			// the set speed.
			dynaProgress_.SetValue(Functions.Clamp(progress01, 0, 1));
		}

		public void Update(UpdateEventArgs e)
		{
			dynaProgress_.Update(e.TimeStep);

			UpdateInternalAnimation();
		}

		void UpdateInternalAnimation()
		{
			if (animation_ == null)
				return;

			// the animation plays at the world's time: offset it so that it shows the current progress
			float progress01 = Functions.Clamp(dynaProgress_.GetValue(), 0, 1);
			animation_.Weight = 1.0f;
			// Example: duration 2 s, progress 0.25 and world time 100 give an offset of -99.5.
			// World time plus the offset is then 0.5 s into the animation.
			animation_.TimeOffset = progress01 * duration_ - world_.Time;
		}
	}
}
