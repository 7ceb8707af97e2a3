/*
 * Lets a tester play the first nine animations of the object's motion mixer with keys 1 to 9, and
 * cycle the play mode with key 0. On start it turns mesh animation on unless the global
 * no-animations debug flag is set. Every frame it checks each key, applies the chosen mode through
 * the animation blender, and writes the current mode to the debug output.
 */
using System;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Tools;

namespace GartaLix.ObjectSystem.Tests
{
	[GameObjectComponent]
	public class AnimationDebugger : Component
	{
		enum DebugPlayMode
		{
			CrossFade,
			SwitchTo,
			PlayOnce,
		};

		protected override void OnStart(StartEventArgs e)
		{
			base.OnStart(e);
			// The flag is read only once, at start.
			GameObject.MeshRenderer.Animated = !GlobalConfig.DEBUG_NO_ANIMATIONS;
		}

		protected override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);
			// Objects without a rigged renderer are skipped every frame, because the key handlers
			// read that renderer's mixer and blender.
			if (GameObject.RiggedMeshRenderer == null)
				return;

			HandleAnimationDebug(debugKey1_, 0);
			HandleAnimationDebug(debugKey2_, 1);
			HandleAnimationDebug(debugKey3_, 2);
			HandleAnimationDebug(debugKey4_, 3);
			HandleAnimationDebug(debugKey5_, 4);
			HandleAnimationDebug(debugKey6_, 5);
			HandleAnimationDebug(debugKey7_, 6);
			HandleAnimationDebug(debugKey8_, 7);
			HandleAnimationDebug(debugKey9_, 8);

			// Key 0 cycles the mode from CrossFade to SwitchTo, then to PlayOnce, and back to
			// CrossFade.
			if (toggleAnimMode_.Update())
			{
				switch (playMode_)
				{
					case DebugPlayMode.CrossFade:
						playMode_ = DebugPlayMode.SwitchTo;
						break;

					case DebugPlayMode.SwitchTo:
						playMode_ = DebugPlayMode.PlayOnce;
						break;

					case DebugPlayMode.PlayOnce:
						playMode_ = DebugPlayMode.CrossFade;
						break;
				}
			}

			Debug.WriteLine("[Animation debugger] Play mode: " + playMode_);
		}

		private void HandleAnimationDebug(KeyAction debugKey, int animIndex)
		{
			int animCount = GameObject.RiggedMeshRenderer.MotionMixer.Animations.Count;
			// Indexes past the animation count are ignored. For example, with 4 animations, keys 5
			// to 9 do nothing.
			if (animIndex >= animCount)
				return;

			Animation anim = GameObject.RiggedMeshRenderer.MotionMixer.Animations[animIndex];

			if (debugKey.Update())
			{
				var animBlender = GameObject.RiggedMeshRenderer.AnimationBlender;
				switch (playMode_)
				{
					case DebugPlayMode.CrossFade:
						// The crossfade time is fixed at 0.3 for every key.
						animBlender.CrossfadeTo(anim.Name, 0.3f, true);
                        Console.WriteLine("CrossfadeTo: " + anim.Name);
						break;

					case DebugPlayMode.SwitchTo:
						animBlender.SwitchTo(anim.Name);
                        Console.WriteLine("SwitchTo: " + anim.Name);
						break;

					case DebugPlayMode.PlayOnce:
						animBlender.PlayOnce(anim.Name);
                        Console.WriteLine("PlayOnce: " + anim.Name);
						break;
				}
				// Sets the offset so that world time plus the offset is 0 at the key press. For
				// example, at time 12.5 the offset becomes -12.5.
				anim.TimeOffset = -GameWorld.Time;
			}
		}

		KeyAction debugKey1_ = new KeyAction(KeyCode.Digit1);
		KeyAction debugKey2_ = new KeyAction(KeyCode.Digit2);
		KeyAction debugKey3_ = new KeyAction(KeyCode.Digit3);
		KeyAction debugKey4_ = new KeyAction(KeyCode.Digit4);
		KeyAction debugKey5_ = new KeyAction(KeyCode.Digit5);
		KeyAction debugKey6_ = new KeyAction(KeyCode.Digit6);
		KeyAction debugKey7_ = new KeyAction(KeyCode.Digit7);
		KeyAction debugKey8_ = new KeyAction(KeyCode.Digit8);
		KeyAction debugKey9_ = new KeyAction(KeyCode.Digit9);

		/// <summary>
		/// Key 0 only changes the mode and does not play any animation.
		/// </summary>
		KeyAction toggleAnimMode_ = new KeyAction(KeyCode.Digit0);

		/// <summary>
		/// The mode starts as CrossFade.
		/// </summary>
		DebugPlayMode playMode_ = DebugPlayMode.CrossFade;
	}
}
