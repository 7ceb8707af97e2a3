/*
 * Gives a destroyable component up to three weapon slots (primary, secondary and special), sends
 * shooting commands to them, updates them each frame and counts frags and damage dealt. Shooting
 * does not start while the component is passive or while the DisableInputByWeapon one-time action
 * is active. A WeaponBuilder in the special slot gets the first claim on primary fire. InitWeapons
 * creates the slots from the concrete type or from pattern names that subclasses supply. The class
 * also picks random targets in range that pass a ray-cast line-of-sight check, and builds a
 * cone-shaped physics ghost sized from a weapon's range and spread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.BasicComponents
{
	[GameObjectComponent()]
	public abstract class WeaponOwner : DestroyableComponent
	{
		/// <summary>
		/// Each slot stays null until InitWeapons fills it, and every user in this class
		/// null-checks it first.
		/// </summary>
		private WeaponSlot weaponSlotPrimary_;
		private WeaponSlot weaponSlotSecondary_;
		private WeaponSlot weaponSlotSpecial_;
		/// <summary>
		/// Cone collider built by RecreateWeaponGhost. It stays null until that runs and is
		/// replaced on each later call.
		/// </summary>
		private Engine.Physics.Ghost weaponGhost_;
		/// <summary>
		/// These two only ever grow, through AddFrag and IncreaseDamageGiven; nothing here resets
		/// them.
		/// </summary>
		private int fragsCounter_;
		private float damageGiven_;

		#region Properties
		[NonSerializable()]
		[Browsable(false)]
		internal int FragsCounter
		{
			get { return fragsCounter_; }
		}

		[Browsable(false)]
		[NonSerializable()]
		internal float DamageGiven { get { return damageGiven_; } }

		[NonSerializable()]
		[Browsable(false)]
		internal WeaponSlot WeaponSlotPrimary { get { return weaponSlotPrimary_; } }

		[Browsable(false)]
		[NonSerializable()]
		internal WeaponSlot WeaponSlotSecondary { get { return weaponSlotSecondary_; } }

		[Browsable(false)]
		[NonSerializable()]
		internal WeaponSlot WeaponSlotSpecial { get { return weaponSlotSpecial_; } }

		[Browsable(false)]
		[NonSerializable()]
		internal Engine.Physics.Ghost WeaponGhost { get { return weaponGhost_; } }

		[Browsable(false)]
		[NonSerializable()]
		internal virtual bool ShouldUseGhostCollider { get { return false; } }

		internal virtual bool HasAutoAmmoRegeneration()
		{
			return false;
		}
		#endregion

		/// <summary>
		/// The ghost is removed from its owner's collider list before disposal, so that list never
		/// holds a disposed collider.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (weaponGhost_ != null)
			{
				if (weaponGhost_.HasOwner)
				{
					weaponGhost_.Owner.Colliders.Remove(weaponGhost_);
				}

				weaponGhost_.Dispose();
				weaponGhost_ = null;
			}

			Helpers.SafeDispose(ref weaponSlotPrimary_);
			Helpers.SafeDispose(ref weaponSlotSecondary_);
			Helpers.SafeDispose(ref weaponSlotSpecial_);
		}

		/// <summary>
		/// A hacking builder swallows the request. A builder whose StartShooting returns true has
		/// taken the shot, so primary fire is not started. Otherwise, or with no builder, the
		/// primary slot starts shooting.
		/// </summary>
		internal void StartShooting()
		{
			if (IsPassive)
			{
				return;
			}

			if (IntervalActionsMgr.HasOneTimeAction(IntervalActionId.DisableInputByWeapon))
			{
				return;
			}

			var builder = GetWeaponBuilder();
			if (builder != null)
			{
				if (builder.IsHacking())
				{
					return;
				}
				{
					bool result = builder.StartShooting();
					if (result)
					{
						return;
					}
				}
			}

			if (WeaponSlotPrimary != null)
			{
				WeaponSlotPrimary.StartShooting();
			}
		}

		/// <summary>
		/// Unlike StartShooting there is no input-disable check, so a non-passive owner always
		/// passes the stop to the builder and the primary slot.
		/// </summary>
		internal void StopShooting()
		{
			if (IsPassive)
			{
				return;
			}
			var builder = GetWeaponBuilder();
			if (builder != null)
			{
				builder.StopShooting();
			}

			if (WeaponSlotPrimary != null)
			{
				WeaponSlotPrimary.StopShooting();
			}
		}

		/// <summary>
		/// Same guards as StartShooting, but the builder plays no part in secondary fire.
		/// </summary>
		internal void StartShootingSecondary()
		{
			if (IsPassive)
			{
				return;
			}

			if (IntervalActionsMgr.HasOneTimeAction(IntervalActionId.DisableInputByWeapon))
			{
				return;
			}

			if (WeaponSlotSecondary != null)
			{
				WeaponSlotSecondary.StartShooting();
			}
		}

		internal void StopShootingSecondary()
		{
			if (IsPassive)
			{
				return;
			}
			if (WeaponSlotSecondary != null)
			{
				WeaponSlotSecondary.StopShooting();
			}
		}

		/// <summary>
		/// Updates each existing slot in the fixed order primary, secondary, special; OnUpdate is
		/// its only caller.
		/// </summary>
		void UpdateWeapons(Engine.Framework.UpdateEventArgs e)
		{
			if (weaponSlotPrimary_ != null)
			{
				weaponSlotPrimary_.OnUpdate(e);
			}
			if (weaponSlotSecondary_ != null)
			{
				weaponSlotSecondary_.OnUpdate(e);
			}
			if (weaponSlotSpecial_ != null)
			{
				weaponSlotSpecial_.OnUpdate(e);
			}
		}

		protected override void InitializeLate()
		{
			base.InitializeLate();
		}

		[Browsable(false)]
		[NonSerializable()]
		protected virtual String WeaponPatternNamePrimary { get { return null; } }

		[NonSerializable()]
		[Browsable(false)]
		protected virtual String WeaponPatternNameSecondary { get { return null; } }
		[Browsable(false)]
		[NonSerializable()]
		protected virtual String WeaponPatternNameSpecial { get { return null; } }

		/// <summary>
		/// FindGunBone runs again so the active weapon finds its gun bone on the new game object.
		/// </summary>
		protected override void OnGameObjectChanged(EventArgs e)
		{
			base.OnGameObjectChanged(e);

			if (WeaponSlotPrimary != null && WeaponSlotPrimary.GetActiveWeapon() != null)
			{
				WeaponSlotPrimary.GetActiveWeapon().FindGunBone(false);
			}
		}

		/// <summary>
		/// The first matching type check wins. Tower, damage field, trap, boss part and boss all
		/// get a tower or trap slot with its default weapon and ignore WeaponPatternNamePrimary.
		/// Any other type gets a primary slot only for a non-empty pattern name: an empty slot is
		/// created, one weapon built from that pattern is added, and it is activated by the same
		/// name. Secondary and special slots come only from their pattern names, whatever the type.
		/// </summary>
		protected virtual void InitWeapons()
		{
			if (this is MobileTower)
			{
				weaponSlotPrimary_ = new WeaponSlotForTower(this);
				weaponSlotPrimary_.SetDefaultWeapon();
			}
			else if (this is Utils.StaticDamageField)
			{
				weaponSlotPrimary_ = new WeaponSlotForTower(this);
				weaponSlotPrimary_.SetDefaultWeapon();
			}
			else if (this is MobileTrap)
			{
				weaponSlotPrimary_ = new WeaponSlotForTrap(this);
				weaponSlotPrimary_.SetDefaultWeapon();
			}
			else if (this is Bosses.BossPart)
			{
				weaponSlotPrimary_ = new WeaponSlotForTower(this);
				weaponSlotPrimary_.SetDefaultWeapon();
			}
			else if (this is Bosses.Boss)
			{
				weaponSlotPrimary_ = new WeaponSlotForTower(this);
				weaponSlotPrimary_.SetDefaultWeapon();
			}
			else if (!String.IsNullOrEmpty(WeaponPatternNamePrimary))
			{
				weaponSlotPrimary_ = new WeaponSlotEmpty(this);
				weaponSlotPrimary_.AddWeapon(weaponSlotPrimary_.CreateWeaponByPattern(WeaponPatternNamePrimary));
				weaponSlotPrimary_.SetActiveWeapon(WeaponPatternNamePrimary);
			}

			if (!String.IsNullOrEmpty(WeaponPatternNameSecondary))
			{
				weaponSlotSecondary_ = new WeaponSlotEmpty(this);
				weaponSlotSecondary_.AddWeapon(weaponSlotSecondary_.CreateWeaponByPattern(WeaponPatternNameSecondary));
				weaponSlotSecondary_.SetActiveWeapon(WeaponPatternNameSecondary);
			}

			if (!String.IsNullOrEmpty(WeaponPatternNameSpecial))
			{
				weaponSlotSpecial_ = new WeaponSlotEmpty(this);
				weaponSlotSpecial_.AddWeapon(weaponSlotSpecial_.CreateWeaponByPattern(WeaponPatternNameSpecial));
				weaponSlotSpecial_.SetActiveWeapon(WeaponPatternNameSpecial);
			}
		}

		/// <summary>
		/// Any existing ghost is detached and disposed first, so a component has at most one ghost.
		/// </summary>
		internal void RecreateWeaponGhost(Weapon weapon)
		{
			if (weaponGhost_ != null)
			{
				if (weaponGhost_.HasOwner)
				{
					weaponGhost_.Owner.Colliders.Remove(weaponGhost_);
				}
				weaponGhost_.Dispose();
				weaponGhost_ = null;
			}

			var length = weapon.DamageRangeMax;

			// The radius is computed before the body radius is added, so it reflects the raw
			// weapon range. Example: a range of 10 and a spread whose tangent is 0.5 give radius
			// 5, and a BulletRobot with body radius 1 then gets length 11.
			var radius = System.Math.Abs(length * Functions.Tan(weapon.SpreadAngle));

			var rigidBodyRobot = this as BulletRobot;
			if (rigidBodyRobot != null)
			{
				length += rigidBodyRobot.RigidBodyRadius;
			}

			var coneShape = new Cone(Vector3.Zero, Axis.Z, length, radius);
			var shapeCone = new Shape(coneShape);

			// The name joins the object's name and the component type, so ghosts from different
			// components can be told apart.
			weaponGhost_ = new Engine.Physics.Ghost(GameObject.Name + "_" + GetType().Name + "_weaponGhostCollider", shapeCone);
			GameWorld.DynamicsWorld.Colliders.Add(weaponGhost_);
			// With collision response off the ghost only reports contacts and does not push other
			// bodies.
			weaponGhost_.CollisionResponse = false;
			weaponGhost_.CollisionCategory = 512;
			weaponGhost_.CollisionMask = 3072;
		}

		/// <summary>
		/// Weapons update only while the game is unpaused, the component is active and the level is
		/// unfinished. The base update runs after them every frame regardless.
		/// </summary>
		protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
		{
			if (!IsGamePaused && !IsPassive && !LevelMgr.IsGameFinished())
			{
				UpdateWeapons(e);
			}
			base.OnUpdate(e);
		}

		protected override void OnDrawHelper(DebugDrawEventArgs e)
		{
			base.OnDrawHelper(e);

			if (WeaponSlotPrimary != null && WeaponSlotPrimary.GetActiveWeapon() != null)
			{
				WeaponSlotPrimary.GetActiveWeapon().OnDrawHelper(e);
			}
		}

		internal override String GetDebugLabel()
		{
			String text = "";

			text += base.GetDebugLabel();

			// The primary weapon's label is appended only while the weapons debug category is
			// selected.
			if (GlobalConfig.DEBUG_CATEGORY_WEAPONS == Debug.Category)
			{
				if (WeaponSlotPrimary != null && WeaponSlotPrimary.GetActiveWeapon() != null)
				{
					text += "\nWeapon (prim.): " + WeaponSlotPrimary.GetActiveWeapon().GetDebugLabel();
				}
			}

			return text;
		}

		internal virtual void OnKillSomething(DestroyableComponent destroyedComponent)
		{

		}

		protected void OnManaReachesZero(Utils.GameplayStatusEventArgs e)
		{

		}

		/// <summary>
		/// Unlike the single-slot stops it has no passive check. That lets OnPassiveModeChanged use
		/// it after IsPassive has already become true.
		/// </summary>
		internal void StopShootingOnAllWeapons()
		{
			var builder = GetWeaponBuilder();
			if (builder != null)
			{
				builder.StopShooting();
			}

			if (WeaponSlotPrimary != null)
			{
				WeaponSlotPrimary.StopShooting();
			}

			if (WeaponSlotSecondary != null)
			{
				WeaponSlotSecondary.StopShooting();
			}

			if (WeaponSlotSpecial != null)
			{
				WeaponSlotSpecial.StopShooting();
			}
		}

		protected override void OnPassiveModeChanged()
		{
			base.OnPassiveModeChanged();

			if (IsPassive)
			{
				StopShootingOnAllWeapons();
			}
		}

		internal override void OnGameFinished(LevelManager.LevelStatus status)
		{
			base.OnGameFinished(status);

			if (!IsPassive)
			{
				StopShootingOnAllWeapons();
			}
		}

		/// <summary>
		/// Walks every destroyable in the level. With playerOnly set, only player zombie
		/// controllers pass; with ignoreFreezed set, frozen zombies are dropped but non-zombies
		/// still pass. Immortal targets and those failing the range or line-of-sight checks are
		/// dropped. One survivor is chosen at random, or null is returned when none remain.
		/// </summary>
		internal DestroyableComponent FindDestroyableInRange(float minRangeXZ, float maxRangeXZ, float rangeY, bool playerOnly, bool ignoreWalls, bool ignoreCocons, bool ignoreFreezed)
		{
			var destList = new List<DestroyableComponent>();
			var constList = LevelMgr.GetAllDestroyable();

			foreach (var dest in constList)
			{
				var zomb= dest as ZombieController;
				if (!playerOnly || (zomb != null && zomb.IsPlayer))
				{
					if (!ignoreFreezed || (zomb == null || !zomb.IsFreezed))
					{
						if (!dest.IsImmortal && ValidateDestroyableTarget(this, dest, minRangeXZ, maxRangeXZ, rangeY))
						{
							var valid = ValidateTargetByRayCast(dest.GameObject.Position, ignoreWalls);
							if (valid)
							{
								destList.Add(dest);
							}
						}
					}
				}
			}

			if (destList.Count == 0)
			{
				return null;
			}

			Int32 n = Functions.Random(0, destList.Count - 1);

			// Taking the value modulo Count keeps the index inside the list, even if Random can
			// return its upper bound or more.
			n = n % destList.Count;

			return destList[n];
		}

		/// <summary>
		/// Both ends of the ray are raised by the same Y offset. Floor is always among the tested
		/// categories, and walls are added unless ignoreWalls is set. The target counts as visible
		/// only when the cast hits nothing.
		/// </summary>
		public bool ValidateTargetByRayCast(Vector3 target, bool ignoreWalls)
		{
			//solid prostředí
			var xzCategory = ElrelinCollisionCategories.Floor;

			if (!ignoreWalls)
			{
				xzCategory|=  ElrelinCollisionCategories.Wall;
			}


			Vector3 offsetY = new Vector3(0, GlobalConfig.AI_DEST_POSITION_RAY_OFFSET_Y, 0);
			Vector3 posFrom = GameObject.Position + offsetY;
			Vector3 posTo = target + offsetY;

			ContactPoint cpointWorld;

			//raycastovani
			GameObject collGw = GameWorld.PhysicsRayCaster.Cast(posFrom, posTo,
				(CollisionCategories)ElrelinCollisionCategories.Wall, (CollisionCategories)xzCategory, out cpointWorld);

			if (collGw == null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rejects null, the source itself and targets that refuse this source. It then checks the
		/// vertical gap against rangeY and the horizontal distance against an inclusive band,
		/// comparing squared values to avoid a square root. Example: with min 2 and max 10, an
		/// offset of (6, 8) gives 100, which is not above 100, so it passes; an offset of (0, 1)
		/// gives 1, which is below 4, so it fails.
		/// </summary>
		internal static bool ValidateDestroyableTarget(WeaponOwner source, DestroyableComponent target, float minRangeXZ, float maxRangeXZ, float rangeY)
		{
			if (target == null || target == source)
			{
				return false;
			}

			if (!target.IsValidAsTarget(source))
			{
				return false;
			}

			Vector3 pTarget = target.GameObject.Position;
			float distanceY = System.Math.Abs(pTarget.Y - source.GameObject.Position.Y);

			if (distanceY > rangeY)
			{
				return false;
			}

			float distanceSqMax = maxRangeXZ * maxRangeXZ;
			float distanceSqMin = minRangeXZ * minRangeXZ;
			Vector3 posDiff = pTarget - source.GameObject.Position;
			posDiff.Y = 0;
			float distanceSq = posDiff.LengthSquared;

			if (distanceSq > distanceSqMax)
			{
				return false;
			}

			if (distanceSq < distanceSqMin)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True only when the active primary weapon is a spray or a missile-launcher type.
		/// </summary>
		internal bool HasLongDistanceWeapon()
		{
			if (WeaponSlotPrimary == null)
			{
				return false;
			}

			Weapon currentWeapon = WeaponSlotPrimary.GetActiveWeapon();

			if (currentWeapon == null)
			{
				return false;
			}

			if (currentWeapon is WeaponSpray || currentWeapon is WeaponMissleLauncherBase)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Null when there is no special slot or when its active weapon is not a WeaponBuilder.
		/// </summary>
		public WeaponBuilder GetWeaponBuilder() {
			if(weaponSlotSpecial_ == null) {
				return null;
			}

			WeaponBuilder builder;
			builder = weaponSlotSpecial_.GetActiveWeapon() as WeaponBuilder;

			return builder;
		}

		internal void AddFrag()
		{
			this.fragsCounter_++;
		}

		internal void IncreaseDamageGiven(float points)
		{
			this.damageGiven_ += points;
		}

		/// <summary>
		/// Every existing slot receives the same target position.
		/// </summary>
		internal void SetTargetPositionForWeapons(Vector3 shootingPosition)
		{
			if (WeaponSlotPrimary != null)
			{
				WeaponSlotPrimary.SetTargetPosition(shootingPosition);
			}
			if (WeaponSlotSecondary != null)
			{
				WeaponSlotSecondary.SetTargetPosition(shootingPosition);
			}
			if (WeaponSlotSpecial != null)
			{
				WeaponSlotSpecial.SetTargetPosition(shootingPosition);
			}
		}
	}
}
