/*
 * Keeps an object's mesh model, its primary weapon's gun bone and its particle emitter in step
 * with the model and effect names a subclass reports. UpdateGfx does this once after early
 * initialization and again on each zombie-state change. It writes a new value and restarts the
 * emitter only when the reported value differs from the current one.
 */
using System;
using System.ComponentModel;
using Engine.Framework;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.BasicComponents
{
	[GameObjectComponent()]
	public abstract class MultifigureComponent : WeaponOwner
	{
		protected override void InitializeEarly(LoadEventArgs e)
		{
			base.InitializeEarly(e);
			UpdateGfx();
		}

		[NonSerializable()]
		[Browsable(false)]
		public virtual String ModelName
		{
			get
			{
				if (GameObject != null && GameObject.MeshRenderer != null)
				{
					return GameObject.MeshRenderer.ModelPath;
				}
				return "";
			}
		}

		[Browsable(false)]
		[NonSerializable()]
		public virtual String ParticleEffectName
		{
			get
			{
				if (GameObject == null)
				{
					return "";
				}

				var emitter = GameObject.Components.TryGetItemOfType<ParticleEmitter>();
				if (emitter == null)
				{
					return "";
				}
				return emitter.EmitterName;
			}
		}

		protected virtual void UpdateGfx()
		{
			if (GameObject == null)
			{
				return;
			}

			// The base ModelName returns the renderer's own path, so this write happens only when
			// a subclass overrides ModelName.
			if (GameObject.MeshRenderer != null && GameObject.MeshRenderer.ModelPath != ModelName)
			{
				GameObject.MeshRenderer.ModelPath = ModelName;
			}

			if (WeaponSlotPrimary != null && WeaponSlotPrimary.GetActiveWeapon() != null)
			{
				WeaponSlotPrimary.GetActiveWeapon().FindGunBone(false);
			}

			var emitter = GameObject.Components.TryGetItemOfType<ParticleEmitter>();
			if (emitter != null)
			{
				String oldName = emitter.EmitterName;
				String newName = ParticleEffectName;
				bool changed = newName != oldName;
				emitter.EmitterName = newName;

				// An empty new name just switches the emitter off. Otherwise reset, off and on
				// restart it so the new effect plays from the start.
				if (changed)
				{
					if (String.IsNullOrEmpty(newName))
					{
						emitter.TurnOff();
						return;
					}

					emitter.Reset();
					emitter.TurnOff();
					emitter.TurnOn();
				}
			}
		}

		protected override void OnChangeZombieState()
		{
			base.OnChangeZombieState();
			UpdateGfx();
		}
	}
}
