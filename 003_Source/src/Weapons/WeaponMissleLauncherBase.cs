/*
 * Fires repeated missile shots from pooled missiles while shooting continues, tracking ammo and an
 * overheat value. InitWeaponGameObject registers one pool for basic shots and one for power shots.
 * OnActivate and OnRefill fill the ammo to its maximum. Each unlocked update while shooting calls
 * DoSingleShoot, which spends one round and sets LockTimer to the repetition delay. When ammo
 * reaches zero, BuyCancellableWeapon is called.
 */
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem.Weapons
{
	internal abstract class WeaponMissleLauncherBase : WeaponAnimated
	{
		// =========================================================================================
		//  Private member data.
		// =========================================================================================

		MisslesPool misslesBasic_;
		MisslesPool misslesPowerShoot_;

		int ammo_;

		/// <summary>
		/// Advanced on every OnUpdate, including when the weapon is locked. When the pattern uses
		/// overheat, a value of 1 or more forces a lock.
		/// </summary>
		DynamicFloat heat_;

		// =========================================================================================
		//  Public const values.
		// =========================================================================================

		public PMissleLauncherBase GetPattern() { return Pattern as PMissleLauncherBase; }
		[ NonSerializable ]
		public bool UseOverheat { get { return GetPattern().UseOverheat; } }
		/// <summary>
		/// The effective range reported is the maximum damage range.
		/// </summary>
		public override float GetEffectiveRange() { return DamageRangeMax; }

		// =========================================================================================
		//  Public methods.
		// =========================================================================================

		public WeaponMissleLauncherBase( PMissleLauncherBase pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller )
			: base( pattern, owner, parentSlot, controller )
		{
			InitSounds();
		}

		[ NonSerializable ]
		public bool IsUsingAmmo
		{
			get { return GetPattern().IsUsingAmmo; }
		}

		[ NonSerializable ]
		public int Ammo
		{
			get { return ammo_; }
		}

		//------------------------------------------------------------------------------------------
		//-- Setup methods.
		//------------------------------------------------------------------------------------------

		protected override void InitWeaponGameObject()
		{
			// Registers two pools from the same pattern; the boolean distinguishes basic shots
			// from power shots. FindMissleToShoot depends on both pools being set here.
			misslesBasic_ = Owner.LevelMgr.ReusableMgr.RegisterPoolForMissles( GetPattern(), false, IsZombie );
			misslesPowerShoot_ = Owner.LevelMgr.ReusableMgr.RegisterPoolForMissles( GetPattern(), true, IsZombie );
		}

		//------------------------------------------------------------------------------------------
		//-- Predicates.
		//------------------------------------------------------------------------------------------

		public override bool IsAbleToShoot()
		{
			// When the pattern uses ammo, an empty magazine blocks shooting before any base-class
			// rule is checked.
			if( IsUsingAmmo == true && Ammo <= 0 )
				return false;

			return base.IsAbleToShoot();
		}

		//------------------------------------------------------------------------------------------
		//-- Operational methods.
		//------------------------------------------------------------------------------------------

		#region operational methods

		public override void OnActivate()
		{
			base.OnActivate();

			//reset ammo
			SetAmmoToMax();
		}

		public override void OnRefill()
		{
			base.OnRefill();

			SetAmmoToMax();
		}

		public override bool StartShooting()
		{
			bool isSucessfull = base.StartShooting();
			if( isSucessfull == false )
				return false;

			return true;
		}

		public override void StopShooting()
		{
			base.StopShooting();
		}

		#endregion

		//------------------------------------------------------------------------------------------
		//-- Low level methods.
		//------------------------------------------------------------------------------------------
		
		#region low level methods

		protected MissleBase FindMissleToShoot( bool powerShoot )
		{
			MisslesPool pool = powerShoot ? misslesPowerShoot_ : misslesBasic_;
			// Chooses the pool by the same flag it forwards. The pool is expected to have been
			// created by InitWeaponGameObject.
			return pool.FindMissleToShoot( powerShoot );
		}

		#endregion

		//------------------------------------------------------------------------------------------
		//-- Event methods.
		//------------------------------------------------------------------------------------------

		#region event methods

		public override void OnUpdate( UpdateEventArgs e )
		{
			base.OnUpdate( e );

			// Heat advances before the lock check, so it keeps changing while the weapon is
			// locked.
			heat_.Update( e.TimeStep );

			if( IsLocked() )
				return;

			//check to prevent infinite cycle in case of no ammo for player..
			NPCController npcOwner = Owner as NPCController;
			// Zombie NPC owners never fire repeated shots from this update.
			if( npcOwner != null && npcOwner.IsZombie == true )
				return;

			//looking for ability to make repeated shoots..
			if( GetPattern().LauncherUseRepetition == false )
				return;

			//heat..
			if( UseOverheat )
			{
				if( heat_.GetValue() >= 1.0f )
				{
					// Overheat locks the weapon for 1 second and ends the current shooting.
					LockTimer = 1.0f;
					StopShooting();
				}

				if( IsShooting )
				{
					// Heat is reinitialised on every update: linear 0.4 with value 1 while
					// shooting, linear 2.0 with value 0 otherwise. Its Update call above is what
					// moves the value between updates.
					heat_.InitializeLinear( 0.4f, false );
					heat_.SetValue( 1.0f );
				}
				else
				{
					heat_.InitializeLinear( 2.0f, false );
					heat_.SetValue( 0.0f );
				}
			}

			// * Shooting *
			if( IsShooting == false )
				return;

			bool ableToShoot = IsAbleToShoot();
			if( ableToShoot == false )
			{
				// Losing the ability to shoot mid-burst, for example running out of ammo, ends
				// shooting instead of firing.
				StopShooting();
				return;
			}

			// Normal repeated shots are never power shots.
			DoSingleShoot( false );
		}

		public float GetLauncherRepetitionDelay()
		{
			float delay = GetPattern().LauncherRepetitionDelay;

			//linked to game interface slot?
			PowerEquipmentSlot postEquipmentSlot = GetLinkedPowerSlot();
			if( postEquipmentSlot != null )
				delay = PowerInfo.GetCalculatedUpgradeValue( postEquipmentSlot.ObjectType, PowerDefinition.PowerUpgradeType.Reload, delay );

			float freezedFactor = Owner.IsFreezed ? GameModel.ConfigRaw.GetVariousSettings().FreezedActionsMultiplier : 1.0f;
			// Example: a delay of 0.5 with a freeze multiplier of 2 gives 1.0 while the owner is
			// frozen, and 0.5 otherwise.
			return delay * freezedFactor;
		}

		public virtual void DoSingleShoot( bool powerShoot )
		{
			//decrease ammo after single shoot is called
			DecreaseAmmo( 1 );
			// Ammo is spent before the joints cycle, so the last round can already trigger
			// OnAmmoReachesZero here.
			CycleGunJoints();

			//lock for shooting..
			LockTimer = GetLauncherRepetitionDelay();
		}

        // decreases ammo...
        internal void DecreaseAmmo( int amount )
		{
			// Patterns without ammo leave ammo_ untouched.
			if( IsUsingAmmo == false )
				return;
		
			ammo_ -= amount;

			if( ammo_ <= 0 )
			{
				// Negative results are clamped. For example, ammo 1 minus 2 gives 0, and
				// OnAmmoReachesZero runs. It runs again on any later call made while ammo is
				// already 0.
				ammo_ = 0;
				OnAmmoReachesZero();
			}
		}

		internal void IncreaseAmmo( int amount )
		{
			//can't increase ammo if doesn't use it..
			if( IsUsingAmmo == false )
				return;

			ammo_ += amount;

			// The result is capped at AmmoMax. For example, with ammo 8, a maximum of 10 and an
			// increase of 5, the result is 10.
			if( ammo_ >= GetPattern().AmmoMax )
				ammo_ = GetPattern().AmmoMax;
		}

		internal void SetAmmoToMax()
		{
			if( IsUsingAmmo == false )
				return;

			ammo_ = GetPattern().AmmoMax;
		}

		private void OnAmmoReachesZero()
		{
			//zero - means there is no ammo left
			//cancel this weapon..
			BuyCancellableWeapon();
		}

		#endregion event methods

		// =========================================================================================
		//  Debug helpers.
		// =========================================================================================

		public override void OnDrawHelper( DebugDrawEventArgs e )
		{
			base.OnDrawHelper( e );

			// Heat and lock-timer lines are written only when the debug category is set to
			// weapons.
			if( Debug.Category == GlobalConfig.DEBUG_CATEGORY_WEAPONS )
			{
				//heat..
				Debug.WriteLine( "Weapon heat: " + heat_.GetValue() );

				//reload lock..
				Debug.WriteLine( "Lock timer: " + LockTimer );
			}
		}

	} //class

} //namespace
