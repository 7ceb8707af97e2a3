/*
 * A successful trigger press fires one missile at once unless the weapon is still locked from its
 * last attack. A shot needs both a target and a missile; if either is missing nothing happens and
 * the base shot is skipped. The target is the eligible destroyable, within damage range of the gun
 * on the horizontal plane, whose position lies closest to the shooting target position.
 */
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
	/// <summary>
	/// Missle launcher shooting simple missles at a chosen target (the one closest to the shooting target position).
	/// </summary>
	internal class WeaponMissleLauncherSimple : WeaponMissleLauncherBase
	{
		public WeaponMissleLauncherSimple( PMissleLauncherSimple pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller )
			: base( pattern, owner, parentSlot, controller )
		{
		}

		public override bool StartShooting()
		{
			bool isSucessfull = base.StartShooting();
			if( isSucessfull == false )
				return false;

			if( IsLocked() == false )
				DoSingleShoot( false );

			return true;
		}

		public override void DoSingleShoot( bool powerShoot )
		{
			DestroyableComponent target = FindTarget();
			if( target == null )
				return;

			MissleBase missle = FindMissleToShoot( powerShoot );
			if( missle == null )
				return;

			//do also the base behavior (ammo, lock)..
			base.DoSingleShoot( powerShoot );

			missle.InitShoot( this, target );
		}

		private DestroyableComponent FindTarget()
		{
			if( Owner == null || Owner.GameWorld == null )
				return null;

			Vector3 gunPos = GunPosition;
			DestroyableComponent best = null;
			float bestDistance = 0.0f;

			foreach( GameObject go in Owner.GameWorld.GameObjects )
			{
				DestroyableComponent target = go.Components.TryGetItemOfType<DestroyableComponent>();
				if( target == null || target == Owner )
					continue;

				if( target.IsPassive || !target.IsEnabledForWeapons() )
					continue;

				bool isFriendly = ( target.IsZombie == Owner.IsZombie );
				// With CanTargetFriendlyUnits only friends qualify; otherwise enemies always
				// qualify and friends only when CanDamageFriendlyUnits is set.
				if( Pattern.CanTargetFriendlyUnits )
				{
					if( !isFriendly )
						continue;
				}
				else if( isFriendly && !Pattern.CanDamageFriendlyUnits )
				{
					continue;
				}

				Vector3 toTarget = go.Position - gunPos;
				toTarget.Y = 0.0f;
				float distance = toTarget.Length;
				// The target's radius widens only the far limit: with min 3, max 20 and radius 2,
				// targets from 3 to 22 away qualify.
				if( distance > DamageRangeMax + target.GetPhysicalRadius() || distance < DamageRangeMin )
					continue;

				Vector3 toAim = go.Position - ShootingTargetPosition;
				toAim.Y = 0.0f;
				float aimDistance = toAim.Length;
				// The strict comparison keeps the first candidate met in world order when two are
				// equally close to the aim.
				if( best == null || aimDistance < bestDistance )
				{
					best = target;
					bestDistance = aimDistance;
				}
			}

			return best;
		}
	}
}
