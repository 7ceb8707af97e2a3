/*
 * Keeps named weight animation controllers for the owning object's model, advances them on each
 * update while animation is allowed, and mirrors that permission onto the mesh renderer's Animated
 * flag. Controllers are registered by animation name and rebound to the animation of the same name
 * whenever the model changes. The Animated flag is recomputed on each update and on every pause
 * change, unless DoNotAffectAnimationFlag is set.
 */
using System;
using Engine;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Imaging;
using System.ComponentModel;
using GartaLix.ObjectSystem.Weapons;
using System.Collections.Generic;
using Engine.Physics;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem
{
	[GameObjectComponent]
	public abstract class AnimatedObject : MarkersOwner
	{
		/// <summary>
		/// The key is the animation name, and RefreshAnimationControllers uses it again to find the
		/// matching animation on a new model.
		/// </summary>
		private Dictionary<string, WeightAnimationController>	animControllers_ = 
			new Dictionary<string, WeightAnimationController>();


		/// <summary>
		/// When true, UpdateAnimationFlag leaves MeshRenderer.Animated untouched, so other code can
		/// drive it.
		/// </summary>
		private bool	doNotAffectAnimationFlag_ = false;
		/// <summary>
		/// Gates both controller updates and the renderer flag; it starts false, so nothing
		/// animates until it is set.
		/// </summary>
		private bool	animationsEnabled_;


		[NonSerializable()]
		[Browsable(false)]
		public	bool	AnimationsEnabled
		{
			get { return animationsEnabled_; }
			set { animationsEnabled_ = value; }
		}

		[NonSerializable()]
		[Browsable(false)]
		public bool DoNotAffectAnimationFlag
		{
			get { return doNotAffectAnimationFlag_; }
			set { doNotAffectAnimationFlag_ = value; }
		}


		public void	RemoveAllAnimControllers()
		{
			animControllers_.Clear();
		}


		/// <summary>
		/// A duplicate name is rejected with null and the first controller is kept, so callers must
		/// check the result. The animation is looked up on the current GameObject at the moment of
		/// registration.
		/// </summary>
		public WeightAnimationController	RegisterAnimController(string name, float weightSpeed)
		{
			if (animControllers_.ContainsKey(name))
			{
				Console.WriteLine("WARNING: RegisterAnimController - controller already registered: " + name);
				return null;
			}
			
			Animation anim = AnimationHelpers.FindAnimation(name, GameObject);
			WeightAnimationController ctrl = new WeightAnimationController(anim, weightSpeed);
			animControllers_.Add(name, ctrl);
			return ctrl;
		}


		protected override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);

			// Pokud neni, prirazen model, ignorovat update

			if (GameObject == null) return;
			if (GameObject.MeshRenderer == null) return;

			// Runs before the pause and passive checks so the renderer flag is switched off while
			// paused or passive.
			UpdateAnimationFlag();

			if (IsGamePaused) return;
			if (IsPassive) return;

			if (!animationsEnabled_) return;
			
			foreach (KeyValuePair<string, WeightAnimationController> entry in animControllers_)
			{
				WeightAnimationController ctrl = entry.Value;
				ctrl.Update(e);
			}
		}


		private void	UpdateAnimationFlag()
		{
			if (DoNotAffectAnimationFlag) return;
			if (GameObject.MeshRenderer == null) return;

			GameObject.MeshRenderer.Animated = !GlobalConfig.DEBUG_NO_ANIMATIONS && !IsGamePaused && !IsPassive && animationsEnabled_;
		}


		internal override void	OnPauseChanged(bool isGamePaused)
		{
			base.OnPauseChanged(isGamePaused);

			UpdateAnimationFlag();
		}


		protected override void OnGameObjectModelChanged(EventArgs e)
		{
			base.OnGameObjectModelChanged(e);

			// Existing controllers keep their settings and are only pointed at the new model's
			// animations.
			RefreshAnimationControllers();
		}


		private void	RefreshAnimationControllers()
		{
			foreach (KeyValuePair<string, WeightAnimationController> entry in animControllers_)
			{
				string name = entry.Key;
				WeightAnimationController ctrl = entry.Value;

				Animation anim = AnimationHelpers.FindAnimation(name, GameObject);
				ctrl.Reinitialize(anim);
			}
		}
	}
}
