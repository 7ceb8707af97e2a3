/*
 * A stationary trap item that, once a collision is reported while it is in the Default gameplay
 * state, arms itself and then detonates its mine weapon when a countdown ends.
 * InitAdditionalComponents adds a detection-only sphere collider with radius 0. OnChangePattern
 * resizes that collider to the pattern's activation radius. OnCollision switches the state to
 * Arming and loads the mine's arming duration into armingTimer_. OnUpdate counts that timer down,
 * shows a label as each whole second passes, and calls OnArmingComplete when it drops below zero.
 * OnArmingComplete deals area damage and moves the trap to Dying.
 */
using System;
using System.Collections.Generic;

using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Framework;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem
{
	[GameObjectComponent]
	public class MobileTrap : MobileItem
	{
		// #####  General Methods

		public GartaLix.ObjectSystem.Model.Patterns.PTrap GetPattern()
		{
			return Pattern as GartaLix.ObjectSystem.Model.Patterns.PTrap;
		}

		// #####  MobileItem overrides

		internal override float SafeDistance
		{
			get { return 0.1f; }
		}

		internal override bool IsSteerable()
		{
			return false;
		}

		[NonSerializable, System.ComponentModel.Browsable(false)]
		internal override float WeaponRangeToShow
		{
			get
			{
				if (WeaponSlotPrimary == null) return 0;
				// Only a mine launcher gives a range here; an empty slot or any other weapon type
				// shows 0.
				var mine = WeaponSlotPrimary.GetActiveWeapon() as WeaponMissleLauncherMines;
				if (mine == null) return 0;

				return mine.GetPattern().AreaDamageRangeFar;
			}
		}

		[NonSerializable]
		[System.ComponentModel.Browsable(false)]
		internal override float WeaponMinRangeToShow
		{
			get
			{
				if (WeaponSlotPrimary == null) return 0;
				var mine = WeaponSlotPrimary.GetActiveWeapon() as WeaponMissleLauncherMines;
				if (mine == null) return 0;

				return mine.GetPattern().AreaDamageRangeClose;
			}
		}

		internal override ElrelinCollisionCategories GhostCollisionMask
		{
			// The ghost mask covers NPCs, other traps, towers and physical weapons.
			get { return ElrelinCollisionCategories.Npc | ElrelinCollisionCategories.Trap | ElrelinCollisionCategories.Tower | ElrelinCollisionCategories.PhysicalWeapon; }
		}

		internal override bool IsUsingUpgradeSlots()
		{
			return false;
		}

		internal override bool IsValidAsTarget(BasicComponents.WeaponOwner source)
		{
			return false;
		}

		// #####  overrides (MobileItem, MovingGameObject)

		protected override void RigidBodySetup(RigidBody body)
		{
			base.RigidBodySetup(body);

			// This runs after the base setup so the base cannot put the bit back; the rigid body
			// then ignores PhysicalWeapon objects.
			body.CollisionMask &= ~(int)ElrelinCollisionCategories.PhysicalWeapon;
		}

		internal override void InitAdditionalComponents(List<Component> componentsList)
		{
			base.InitAdditionalComponents(componentsList);

			// The collider only detects overlaps and never pushes back. It sits in the Trap
			// category and looks only for towers. Its radius stays 0 until OnChangePattern sets
			// the activation radius.
			SphereCollider collider = new SphereCollider();
			collider.CollisionDetection = true;
			collider.CollisionResponse = false;
			collider.CollisionCategory = (CollisionCategories)ElrelinCollisionCategories.Trap;
			collider.CollisionMask = (CollisionCategories)ElrelinCollisionCategories.Tower;
			collider.Radius = 0;
			collider.Center = Engine.Math.Vector3.Zero;

			componentsList.Add(collider);
		}

		protected override void OnChangePattern()
		{
			base.OnChangePattern();

			// A trap without the sphere collider keeps its collider-less setup, but the weapon
			// slot is still reset below.
			var sphereCollider = Siblings.TryGetItemOfType<SphereCollider>();
			if (sphereCollider != null)
			{
				sphereCollider.Radius = GetPattern().ActivationRadius;
			}

			if (WeaponSlotPrimary == null) return;
			// Switches the slot back to its default weapon whenever the pattern changes.
			WeaponSlotPrimary.SetDefaultWeapon();
		}

		protected override void OnCollision(CollisionEventArgs e)
		{
			base.OnCollision(e);

			if (IsPassive) return;
			if (IsDead) return;
			// Requiring the Default state makes the trap arm only once; further collisions while
			// Arming or Dying are ignored.
			if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default) return;

			if (WeaponSlotPrimary == null) return;
			var mine = WeaponSlotPrimary.GetActiveWeapon() as WeaponMissleLauncherMines;
			if (mine == null) return;

			SetGameplayState(GameplayStatesUser.GameplayStates.Arming);
			// The countdown length comes from the active mine's pattern, not from the trap's own
			// pattern.
			armingTimer_ = mine.GetPattern().ArmingDuration;
		}

		/// <summary>
		/// Seconds left until detonation; only meaningful while the state is Arming.
		/// </summary>
		float armingTimer_;
		protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
		{
			base.OnUpdate(e);

			if (GetGameplayState() == GameplayStatesUser.GameplayStates.Arming)
			{
				// Example with a 0.5 step: 2.3 becomes 1.8, so oldInt 2 differs from newInt 1 and
				// "2s" is shown. Going from 0.3 to -0.2 gives oldInt 0, so no "0s" label appears.
				int oldInt = (int)Engine.Math.Functions.Floor(armingTimer_);
				armingTimer_ -= e.TimeStep;
				int newInt = (int)Engine.Math.Functions.Floor(armingTimer_);

				if (newInt != oldInt && oldInt > 0)
				{
					ShowLabelBonus((oldInt).ToString() + "s", false, Engine.Imaging.Color4.White,
						GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Engine.Math.Vector2.Zero);
				}

				if (armingTimer_ < 0)
				{
					// The timer is clamped to 0 before completion is triggered, so it is never
					// left negative.
					armingTimer_ = 0;
					OnArmingComplete(null);
				}
			}
		}

		/// <summary>
		/// The event argument is not read. The Arming state check makes a second call after the
		/// trap has moved to Dying do nothing.
		/// </summary>
		internal void OnArmingComplete(IntervalActionEventArgs e)
		{
			if (IsPassive) return;
			if (GetGameplayState() != GameplayStatesUser.GameplayStates.Arming) return;

			if (WeaponSlotPrimary == null) return;
			var mine = WeaponSlotPrimary.GetActiveWeapon() as WeaponMissleLauncherMines;
			if (mine == null) return;

			var weaponPattern = mine.GetPattern() as PMissleLauncherMines;
			// The blast radius starts at the mine's far damage range. It is replaced by the
			// upgraded value when a power slot is linked to the mine.
			float explosionRadius = weaponPattern.AreaDamageRangeFar;
			PowerEquipmentSlot linkedPowerSlot = mine.GetLinkedPowerSlot();
			if (linkedPowerSlot != null)
			{
				explosionRadius = PowerInfo.GetCalculatedUpgradeValue(linkedPowerSlot.ObjectType, PowerDefinition.PowerUpgradeType.ExplosionArea, explosionRadius);
			}

			// Damage is centred on the trap's current position, with a factor of 1.0, spanning
			// from the close range out to the computed radius.
			mine.DoAreaDamage(GameObject.Position, 1.0f, weaponPattern.AreaDamageRangeClose, explosionRadius, false);

			// Switching to Dying after the damage keeps OnUpdate and OnArmingComplete from firing
			// again.
			SetGameplayState(GameplayStatesUser.GameplayStates.Dying);

			TryToPlayVfxWreck();
		}
	}
}
