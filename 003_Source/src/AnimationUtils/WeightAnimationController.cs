/*
 * Drives one animation's blend weight in one of two modes. Looped mode follows DynaWeight, a
 * linearly driven value using the speed given at construction, clamped to 0..1. Play-once mode
 * instead shapes the weight from a countdown started by PlayOnce, using the attack and release
 * fractions. Update must run every frame: it advances the dynamic value and the countdown, then
 * writes the weight onto the animation.
 */
using System;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;
using Engine.Physics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using RigidBody = Engine.Physics.RigidBody;

namespace GartaLix.ObjectSystem.AnimationUtils
{
	public class WeightAnimationController
	{
		#region members
		bool looped_ = true;

		Animation animation_;
		/// <summary>
		/// Clip length cached from the animation; a zero value disables play-once mode.
		/// </summary>
		float duration_;

		internal DynamicFloat DynaWeight = new DynamicFloat();

		//PlayOnce members
		float playOnceTimer_;
		/// <summary>
		/// Passed to AnimationHelpers.MapTimeToWeight to ramp the play-once weight in and out.
		/// </summary>
		float playOnceAttack_;
		float playOnceRelease_;

		#endregion members

		#region properties
		public bool Looped
		{
			get
			{
				return looped_;
			}
			set
			{
				looped_ = value;
			}
		}


		internal float GetDuration()
		{
			return duration_;
		}

		internal void SetPlayOnceBlendTimes(float attack01, float release01)
		{
			playOnceAttack_ = attack01;
			playOnceRelease_ = release01;
		}

		public Animation InternalAnimation
		{
			get
			{
				return animation_;
			}
		}

		#endregion properties

		public WeightAnimationController(Animation animation, float weightSpeed)
		{
			looped_ = true;
			DynaWeight.InitializeLinear(weightSpeed);

			Reinitialize(animation);
		}

		public void Reinitialize(Animation animation)
		{
			animation_ = animation;
			if (animation_ != null)
			{
				duration_ = animation_.TimeLength;

				if (animation_.PlayMode == AnimationPlayMode.Random)
				{
					// Random-mode clips get a random start offset between 0 and 10 so that
					// identical animations do not run in lockstep.
					animation_.TimeOffset = RndManager.GetRandomSingle(RndManager.GenType.Animations, 0, 10);
				}
			}
		}

		internal void Update(UpdateEventArgs e)
		{
			DynaWeight.Update(e.TimeStep);

			// The countdown only runs in play-once mode with a nonzero clip length, and it stops
			// at 0, which ends IsPlayingOnce.
			if (!looped_ && (duration_ > 0.0f))
			{
				playOnceTimer_ -= e.TimeStep;
				if (playOnceTimer_ < 0.0f)
					playOnceTimer_ = 0.0f;
			}

			UpdateInternalAnimation();
		}

		void UpdateInternalAnimation()
		{
			// Stays 0 in play-once mode when the clip has no duration.
			float weight01 = 0.0f;

			if (looped_)
			{
				//DYNAMIC
				weight01 = Functions.Clamp(DynaWeight.GetValue(), 0, 1);
			}
			else
			{
				//PLAY ONCE
				if (duration_ > 0.0f)
				{
					if (playOnceTimer_ <= 0.0f)
					{
						weight01 = 0.0f;
					}
					else
					{
						// Progress runs from 0 to 1 as the timer drains. For example, a duration
						// of 2 with 1.5 left gives 0.25, which MapTimeToWeight turns into a
						// weight.
						weight01 = AnimationHelpers.MapTimeToWeight(1.0f - playOnceTimer_ / duration_, playOnceAttack_, playOnceRelease_);
					}
				}
			}

			if (animation_ != null)
			{
				animation_.Weight = weight01;
			}
		}

		internal void SetTimeOffset(float timeOffset)
		{
			if (InternalAnimation != null)
			{
				InternalAnimation.TimeOffset = timeOffset;
			}
		}

		internal void SetWeightAndResetIfNeeded(GameWorld world, float weight)
		{
			// Only a rise from zero weight re-aligns the clip's time offset to the current world
			// time; changes between nonzero weights keep the clip's phase.
			if (DynaWeight.GetValue() == 0 && weight > 0)
			{
				SetTimeOffset(-world.Time);
			}

			DynaWeight.SetValue(weight);
		}

		internal float PlayOnce(GameWorld world)
		{
			if (duration_ == 0.0f)
				return 0.0f;

			// Restarts the countdown from the full duration and zeroes DynaWeight, so a later
			// switch back to looped mode starts from 0. The return value is the clip length.
			playOnceTimer_ = duration_;
			SetTimeOffset(-world.Time);
			DynaWeight.SetValue(0);
			return duration_;
		}

		internal bool IsPlayingOnce()
		{
			return (playOnceTimer_ > 0.0f);

		}

		internal float GetPlayOnceTime01()
		{
			if (duration_ <= 0.0f)
				return 0.0f;

			return 1.0f - playOnceTimer_ / duration_;
		}
	}
}
