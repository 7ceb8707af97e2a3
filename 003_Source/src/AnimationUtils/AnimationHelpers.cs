using System;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.AnimationUtils
{
	public static class AnimationHelpers
	{
		/// <summary>
		/// Returns null for a null object, an empty name, or an object without a rig.
		/// </summary>
		public static Joint FindJoint(GameObject gameObject, string jointName)
		{
			if (gameObject == null || string.IsNullOrEmpty(jointName))
				return null;

			RiggedObject riggedObject = gameObject.RiggedObject;
			if (riggedObject == null)
				return null;

			return riggedObject.Joints.FindByName(jointName);
		}

		public static Animation FindAnimation(string name, GameObject gameObject, bool registerInTimeMgr = false)
		{
			if (gameObject == null)
				return null;

			return FindAnimation(name, gameObject.RiggedObject);
		}

		public static Animation FindAnimation(string name, RiggedObject riggedObject)
		{
			if (riggedObject == null || string.IsNullOrEmpty(name))
				return null;

			return riggedObject.MotionMixer.Animations.TryGetNamedItem(name);
		}

		/// <summary>
		/// Creates a controller for the named animation of the rigged object. min is the speed of the
		/// controller's dynamic weight, attack/release the fade in/out fractions of a play once,
		/// dynaWeight its starting weight.
		/// </summary>
		public static WeightAnimationController CreateWeightAnimationController(string animationName, RiggedObject riggedObject,
			string ownerName, bool logErrors = true, float min = 0.0f, bool loop = true, float attack = 0.0f, float release = 0.0f,
			float dynaWeight = 0.0f)
		{
			// A controller is returned even when the animation is missing. It then sets no
			// weights.
			Animation anim = FindAnimation(animationName, riggedObject);
			if (anim == null && logErrors)
			{
				Console.WriteLine("WARNING: animation not found: " + animationName + " (object: " + ownerName + ")");
			}

			WeightAnimationController ctrl = new WeightAnimationController(anim, min);
			ctrl.Looped = loop;
			ctrl.SetPlayOnceBlendTimes(attack, release);
			ctrl.DynaWeight.SetValue(dynaWeight);
			ctrl.DynaWeight.Reset();
			return ctrl;
		}

		/// <summary>
		/// Only a RiggedObject has its weights cleared; any other object is ignored.
		/// </summary>
		public static void ClearAllAnimationsWeights(SpatialObject spatialObject)
		{
			RiggedObject riggedObject = spatialObject as RiggedObject;
			if (riggedObject == null)
				return;

			foreach (Animation anim in riggedObject.MotionMixer.Animations)
			{
				anim.Weight = 0.0f;
			}
		}

		/// <summary>
		/// Maps the time of a play once (0..1) to a weight that rises during the first 'attack' part
		/// and falls during the last 'release' part.
		/// </summary>
		public static float MapTimeToWeight(float time01, float attack, float release)
		{
			// Times outside 0..1 give weight 0. Example with attack 0.2 and release 0.3: t 0.1
			// gives 0.5, t 0.5 gives 1, t 0.85 gives 0.15 / 0.3 = 0.5. Where the two ramps
			// overlap, the lower value wins.
			if (time01 < 0.0f || time01 > 1.0f)
				return 0.0f;

			float weight = 1.0f;

			if (attack > 0.0f && time01 < attack)
				weight = time01 / attack;

			if (release > 0.0f && time01 > 1.0f - release)
				weight = System.Math.Min(weight, (1.0f - time01) / release);

			return Functions.Clamp(weight, 0.0f, 1.0f);
		}
	}
}
