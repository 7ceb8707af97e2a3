/*
 * Tracks an object's life points and the timed status effects on it, and applies weapon damage,
 * healing and knockback to it. Weapon hooks such as OnDamageByWeapon and OnHealByWeapon adjust the
 * incoming value and then change the shared GameplayStatus. That status calls back into
 * OnLifePointsReachesZero, which credits kills and boost points. OnUpdate counts down every effect
 * timer each frame, ticks overtime and safe-area damage, and flushes batched heal labels.
 * InitializeLate must run before any of this, because it attaches the status handlers and fills
 * life points to the maximum.
 */
namespace GartaLix.ObjectSystem.BasicComponents
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections.Generic;
	using Engine;
	using Engine.Framework;
	using Engine.Math;
	using Engine.Imaging;
	using Engine.Graphics;
	using Engine.ObjectSystem;

	using GartaLix.ObjectSystem.Model;
	using GartaLix.ObjectSystem.Fx;
	using GartaLix.ObjectSystem.Utils;
	using GartaLix.ObjectSystem.Weapons;
	using GartaLix.ObjectSystem.WeaponSlots;
	using GartaLix.ObjectSystem.UI.Components;
	using GartaLix.ObjectSystem.Events;
	using GartaLix.ObjectSystem.Model.Weapons;

	/// <summary>
	/// Base for every object that can be damaged. Subclasses override the immunity, regeneration
	/// and HP-bar hooks and the per-effect OnXByWeapon methods to opt in or out of behaviour.
	/// </summary>
	[GameObjectComponentAttribute()]
	public abstract class DestroyableComponent : PassiveModeOwner
	{
		/// <summary>
		/// Holds the current and maximum life points and raises the zero, full and changed events
		/// handled further down.
		/// </summary>
		GameplayStatus lifePoints_ = new GameplayStatus();

		/// <summary>
		/// The freeze, stun, confused, disarm and vulnerable timers are counted in seconds. Each
		/// one counts down to 0 in OnUpdate, and its effect lasts while it is above 0.
		/// </summary>
		float freezeTimer_ = 0;
		bool isZombie_ = false;	
		Vector3 blowingVelocity_ = Vector3.Zero;
		/// <summary>
		/// Running total of the points DecreaseLifePoints reports as taken. It is never reset here.
		/// </summary>
		float damageAbsorbed_ = 0;
		/// <summary>
		/// Lowest life value reached so far. InitializeLate starts it at the maximum, and
		/// DecreaseLifePoints only ever lowers it.
		/// </summary>
		float minimalLifePoints_ = 0;
		MaterialsGroupController materialsCtrl_ = null;

		/// <summary>
		/// Heals are summed here and shown as one label once discreteHealTime passes the heal
		/// delay, so a burst of small heals does not spawn a label per call.
		/// </summary>
		float discreteHealValue = 0;
		float discreteHealTime = 0;

		/// <summary>
		/// State of the single active damage-over-time effect. otTicksCount_ &gt; 0 means it is
		/// running.
		/// </summary>
		float otDamagePerTick_ = 0;
		float otTimePerTick_ = 0;
		float otTimer_ = 0;
		int otTicksCount_ = 0;

		/// <summary>
		/// Time that has built up toward the next damage tick while a non-zombie stands in a safe
		/// area.
		/// </summary>
		float safeAreaTimer_ = 0;

		float stunTimer_ = 0;
		float confusedTimer_ = 0;
		float disarmEffectTimer_ = 0;
		float vulnerableEffectTimer_ = 0;

		/// <summary>
		/// LevelManager handlers attached by RegisterEndLevelEvent. It is raised by
		/// RiseCheckEndLevelEvent.
		/// </summary>
		event CheckEndLevelEventHandler checkEndLevelEvent_;

		[NonSerializable]
		[Browsable( false )]
		public float DamageAbsorbed
		{
			get { return damageAbsorbed_; }
		}

		[Browsable(false)]
		[NonSerializable]
		public float MinimalLifePoints
		{
			get { return minimalLifePoints_; }
		}

		[Browsable(false)]
		[NonSerializable]
		public bool IsDisarmed
		{
			get { return disarmEffectTimer_ > 0; }
		}

		[Browsable(false)]
		[NonSerializable]
		public bool IsVulnerable
		{
			get { return vulnerableEffectTimer_ > 0; }
		}

		[Category("Life cycle")]
		[DisplayName("Max life points")]
		public virtual float MaxLifePoints
		{
			get
			{
				// Starts from the stored maximum. A MobileTower that is not a zombie, and whose
				// active primary weapon is linked to a power slot, gets that power's LifePoints
				// upgrade applied instead, so the value can change whenever the active weapon
				// changes.
				float base_max_hp = lifePoints_.MaxValue;

				//apply "data-driven" bonus for life points
				MobileTower mt = this as MobileTower;
				if( mt != null && !this.IsZombie )
				{
					// find live power
					WeaponSlot ws = mt.WeaponSlotPrimary;
					if( ws != null && ws.GetActiveWeapon() != null && ws.GetActiveWeapon().GetLinkedPowerSlot() != null )
					{
						PowerEquipmentSlot pslot = ws.GetActiveWeapon().GetLinkedPowerSlot();

						base_max_hp = PowerInfo.GetCalculatedUpgradeValue( pslot.ObjectType, PowerDefinition.PowerUpgradeType.LifePoints, base_max_hp );
					}
				}

				return base_max_hp;
			}
			set
			{
				// Negative input is clamped to 0. A maximum of 0 makes IsImmortal true.
				lifePoints_.MaxValue = Functions.Max( value, 0 );
			}
		}

		bool enableSafeAreaSystem_ = false;
		[Browsable(false)]
		[NonSerializable]
		protected bool EnableSafeAreaSystem
		{
			get { return enableSafeAreaSystem_; }
			set { enableSafeAreaSystem_ = value; }
		}

		///SPECIAL METHOD FOR EACH COMPONENT
		protected virtual float GetLifePointsRegeneration()
		{
			return 0;
		}

		[Category("Life cycle")]
		[DisplayName("Is zombie")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual bool IsZombie
		{
			get{ return isZombie_; }
			set
			{
				// OnChangeZombieState fires only on a real change, so setting the same value twice
				// raises no callback.
				bool change = isZombie_ == value ? false : true;
				isZombie_ = value;
				if( change )
					OnChangeZombieState();
			}
		}

		[Browsable( false )]
		[NonSerializable]
		virtual internal float ApproachRadius
		{
			get { return 1; }
		}

		[Browsable(false)]
		[NonSerializable]
		public virtual float ImmunityForBlow
		{
			get { return 0; }
		}
		
		[Browsable(false)]
		[NonSerializable]
		public virtual float ImmunityForDamageA
		{
			get { return 0; }
		}
		[Browsable(false)]
		[NonSerializable]
		public virtual float ImmunityForDamageB
		{
			get { return 0; }
		}
		[Browsable(false)]
		[NonSerializable]
		public virtual float ImmunityForDamageC
		{
			get { return 0; }
		}
		[Browsable(false)]
		[NonSerializable]
		public virtual float ImmunityForDamageD
		{
			get { return 0; }
		}

		[Browsable( false )]
		[NonSerializable]
		public GameplayStatus LifePoints
		{
			get{ return lifePoints_; }
		}

		[Browsable( false )]
		[NonSerializable]
		internal bool IsTakingOvertimeDamage
		{
			get{ return otTicksCount_ > 0; }
		}

		[Browsable( false )]
		[NonSerializable]
		internal bool IsFreezed
		{
			get{ return freezeTimer_ > 0; }
		}

		virtual internal void OnChangeStunnedState()
		{
		}

		bool isStunned_ = false;
		[Browsable( false )]
		[NonSerializable]
		internal bool IsStunned
		{
			get{ return isStunned_; }
			set
			{ 
				// Unlike IsZombie, this calls OnChangeStunnedState on every assignment, even when
				// the value is unchanged.
				isStunned_ = value; 
				OnChangeStunnedState(); 
			}
		}

		[Browsable(false)]
		[NonSerializable]
		public float StunTimer
		{
			get{ return stunTimer_; }
			set{ stunTimer_ = value; }
		}

		[Browsable( false )]
		[NonSerializable]
		internal bool IsConfused
		{
			get{ return confusedTimer_ > 0; }
		}

		[Browsable(false)]
		[NonSerializable]
		public virtual bool ShouldDisplayLabel
		{
			get
			{
				if( IsPassive )
					return false;
				if( IsImmortal )
					return false;

				return true;
			}
		}

		[Browsable( false )]
		[NonSerializable]
		public virtual float LabelValue
		{
			get{ return LifePoints.Value; }
		}

		[Browsable(false)]
		[NonSerializable]
		public virtual float LabelMaxValue
		{
			get{ return MaxLifePoints; }
		}

		[Browsable(false)]
		[NonSerializable]
		public virtual float LabelFactor01
		{
			get
			{
				// Guards against division by zero. Otherwise the result is a fraction: 30 of 120
				// gives 0.25.
				if( LabelMaxValue <= 0 )
					return 0;

				return LabelValue / LabelMaxValue;
			}
		}

		[Browsable(false)]
		[NonSerializable]
		public Color3 LabelColor
		{
			get
			{
				if( IsZombie )
					return new Color3( 1.0f, 0.1f, 0.0f );
				else
					return new Color3( 0.1f, 0.6f, 0.0f );
			}
		}

		[Browsable( false )]
		[NonSerializable]
		internal bool IsImmortal
		{
			get
			{
				// Objects with no maximum never take damage or heals. Zombies are also protected
				// while they stand in a safe area.
				if( MaxLifePoints <= 0 )
					return true;

				if( IsZombie && IsInSafeArea() )
					return true;

				return false;
			}
		}

		[Browsable( false )]
		[NonSerializable]
		internal Vector3 BlowingVelocity
		{
			get{ return blowingVelocity_; }
			set{ blowingVelocity_ = value; }
		}

		protected override void InitializeLate()
		{
			// The handlers are attached before the values are set, so any event the status raises
			// while being filled already reaches them.
			base.InitializeLate();

			lifePoints_.HandlerValueReachesZero += this.OnLifePointsReachesZero;
			lifePoints_.HandlerValueReachesFull += this.OnLifePointsReachesFull;
			lifePoints_.HandlerValueChanged += this.OnLifePointsChanged;

			// Copies the computed MaxLifePoints, including any power upgrade, into the status
			// before filling it.
			lifePoints_.MaxValue = MaxLifePoints;
			SetFullLifePoints();

			OnPassiveModeChanged();

			ClearOvertimeDamage();

			// Starts the minimum tracker at full life so that the first hit lowers it.
			minimalLifePoints_ = MaxLifePoints;
		}

		protected virtual void OnLifePointsReachesZero( GameplayStatusEventArgs e )
		{
			// Kills are credited only when a weapon with an owner caused them. DoDamageFromNowhere
			// passes a null weapon, so overtime and safe-area deaths give no kill credit and no
			// boost points.
			if( e == null )
				return;
			if( e.Weapon == null )
				return;
			if( e.Weapon.Owner == null  )
				return;

			//if something`s making damage it means that some player killed that...
			//... that`s sure!
			e.Weapon.Owner.OnKillSomething( this );

			ManageBoostPoints( e.Weapon, true, 0f );//3rd parameter should not be used for this case
		}

		virtual internal bool IsEnabledForWeapons()
		{
			if( IsPassive == true )
				return false;

			return true;
		}

		protected virtual void OnLifePointsReachesFull( GameplayStatusEventArgs e )
		{
		}

		protected virtual void OnLifePointsChanged( GameplayStatusEventArgs e )
		{
		}

		protected virtual void OnChangeZombieState()
		{
		}

		/// <returns>true if damage really happens</returns>
		virtual internal bool OnDamageByWeapon( Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage )
		{
				// Rejection order: immortal targets, healing patterns and disarmed owners all
				// return false before any multiplier runs. This method expects a non-null weapon
				// and owner.
				if( IsImmortal )
					return false;

				if( weapon.Pattern.CanTargetFriendlyUnits )
					return false;

				if( weapon.Owner.IsDisarmed )
					return false;

			//vulnerable effect
			float vulnerable_damage_mult = this.IsVulnerable ? GlobalConfig.WEAPON_ELEMENT_COMBO_MULTIPLIER : 1;
			damage *= vulnerable_damage_mult;

			//DAMAGE TYPE: ENEMY IMMUNITY
			if( weapon.Pattern.DamageTypeProp == WeaponPattern.DamageType.DamageTypeA )
				damage *= 1 - ImmunityForDamageA;
			if( weapon.Pattern.DamageTypeProp == WeaponPattern.DamageType.DamageTypeB )
				damage *= 1 - ImmunityForDamageB;
			if( weapon.Pattern.DamageTypeProp == WeaponPattern.DamageType.DamageTypeC )
				damage *= 1 - ImmunityForDamageC;
			if( weapon.Pattern.DamageTypeProp == WeaponPattern.DamageType.DamageTypeD )
				damage *= 1 - ImmunityForDamageD;

			//player stuff
			NPCController wo = weapon.Owner as NPCController;
			// Only player-owned NPCControllers get the tenfold super-hero factor and the boost
			// damage factor.
			if( wo != null && wo.IsPlayer )
			{
				if( LevelManager.SuperHeroEnabled )
					damage *= 10;

				//boost increases damage
				if( wo.IsBoostActive() )
					damage *= GameModel.ConfigRaw.GetVariousSettings().BoostMultiplierDamage;
			}

			// The attacker loses its own full MaxLifePoints on a suicide pattern, regardless of
			// the final damage. This happens even if the target then takes nothing.
			if( weapon.Pattern is PSuicideAttack )
			{
				//suicide makes player weapon selfdestruction - no matter what`s pwer if weapon
				(weapon.Owner as NPCController).LifePoints.DecreaseByValue( (weapon.Owner as NPCController).MaxLifePoints, new GameplayStatusEventArgs( weapon ) );
			}

			// The return value is true only when the final damage is positive, after all
			// multipliers.
			bool damageReallytakenByTarget = false;
			if( damage > 0 )
			{
				damageReallytakenByTarget = true;

				DecreaseLifePointsWithFx( weapon, damage );
			}

			return damageReallytakenByTarget;
		}

		internal void ShowDamageInfo( float damage )
		{
			// The value is truncated to an int for the text and sized by GetFontSizeFromValue. The
			// label is white over zombies and red otherwise, and it lasts half the usual bonus
			// duration.
			var size = GetFontSizeFromValue( damage );

			Color4 color = IsZombie ? new Color4( 1, 1, 1, 1 ) : new Color4( 1, 0, 0, 1 );

			ShowLabelBonus(
				Helpers.GetStringtableText( "substracted_damage", ((int)(damage)).ToString() ),
				true, //pointer follows
				color, //color
				0.5f * GlobalConfig.OSD_LABEL_BONUS_DURATION,	//duration, //texts should appear faster when there are many damage events rising,
				GlobalConfig.OSD_LABEL_BONUS_OFFSET,			//offset3dUp,
				GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET,		//offset3dUpAnim,
				Vector2.Zero,									//offset2d,
				size,
				InfoNumber.Behavior.Scatter,
				false
				);
		}

		/// <summary>
		/// The order matters. Life points drop first, so GenerateHitEffect can see whether this hit
		/// killed the target and pick the kill effect instead of the hit effect.
		/// </summary>
		void DecreaseLifePointsWithFx( Weapon weapon, float damage )
		{
			//== LIFEPOINTS
			DecreaseLifePoints( weapon, damage );

			//== ON SCREEN DISPLAY - label
			ShowDamageInfo( damage );

			//== BOOST POINTS
			ManageBoostPoints( weapon, false, damage );

			//== FX
			GenerateHitEffect( weapon );
			BlinkOnDamage();
		}

		void GenerateHitEffect( Weapon weapon )
		{
			// Effects are skipped on objects without a particle emitter. The effect is emitted at
			// the gun height offset above the object's origin.
			var pe = GameObject.ParticleEmitter;
			if( pe == null )
				return;

			AffineTransform t = AffineTransform.Identity;

			t.Translate( GlobalConfig.WEAPON_GUN_OFFSET_Y * Vector3.UnitY );

			if( LifePoints.Value <= 0 )
			{
				if( !string.IsNullOrEmpty( weapon.Pattern.FxNameKill ) )
					pe.Emit( weapon.Pattern.FxNameKill, t, 0f, 2f );
			}
			else
			{
				if( !string.IsNullOrEmpty( weapon.Pattern.FxNameHit ) )
					pe.Emit( weapon.Pattern.FxNameHit, t, 0f, 2f );
			}
		}

		virtual internal bool OnHealByWeapon( Weapon weapon, float healValue )
		{
			// Heals fail on immortal targets and at exactly full life. A non-null weapon must be a
			// friendly-target pattern on the same zombie side as the target. A null weapon skips
			// those two checks.
			if( IsImmortal )
				return false;

			if( lifePoints_.Value == MaxLifePoints )
				return false;

			if( weapon != null )
			{
				if( weapon.Pattern.CanTargetFriendlyUnits == false )
					return false;

				if( IsZombie != weapon.IsZombie )
					return false;
			}

			// The amount is added to the batched label sum before the status is raised, so
			// OnUpdate shows it later.
			discreteHealValue += healValue;

			//== LIFEPOINTS
			IncreaseLifePoints( healValue );

			return true;
		}

		virtual internal void OnBlowByWeapon( Weapon weapon, Vector3 distance )
		{
			//== CHECK THE TYPE
			ZombieController zc = this as ZombieController;
			if( zc == null )
				return;

			//== BLOW EFFECT
			//the force is depends on distance
			//positive force of blow pushes toward the source of the hit
			//negative towards
			float blow_factor = Helpers.FadeValue( distance.Length / weapon.DamageRangeMax * 2, 1, 0.4f, 1 );
			// Whatever FadeValue returns, the factor is kept within 0.5 to 1, so even distant
			// targets get at least half the push.
			blow_factor = Functions.Clamp( blow_factor, 0.5f, 1 );

			float blow_resistance = 1 - ImmunityForBlow;

			Vector3 blow_dir = distance;
			blow_dir.Normalize();
			// Example: strength 10, factor 0.8 and blow immunity 0.25 give a speed of 10 × 0.8 ×
			// 0.75 = 6 along the hit direction. Y is then zeroed so the push stays horizontal.
			Vector3 velocity = blow_dir * weapon.BlowStrength * blow_factor * blow_resistance;
			velocity.Y = 0;

			//works if only weapon is using blow effect
			if( weapon.BlowStrength < 0 )
				velocity = Vector3.Zero;

			BlowingVelocity = velocity;
		}

		/// <summary>
		/// Weaponless damage: it shows a label and blinks, but gives no damage-given credit, kill
		/// credit, boost points or hit effect.
		/// </summary>
		internal void DoDamageFromNowhere( float damage )
		{
			DecreaseLifePoints( null, damage );

			//== ON SCREEN DISPLAY - label
			ShowDamageInfo( damage );

			BlinkOnDamage();
		}

		internal void SetOvertimeDamage( float damage, float timePerTick, int ticks )
		{
			// A running effect is neither stacked nor refreshed, and new calls are ignored until
			// it ends. Example: 5 damage, 0.5 s and 4 ticks deal 20 in total over roughly 2 s.
			if( IsTakingOvertimeDamage )
				return;

			otDamagePerTick_ = damage;
			otTimePerTick_ = timePerTick;
			otTicksCount_ = ticks;
		}

		internal void ClearOvertimeDamage()
		{
			otDamagePerTick_ = 0;
			otTimePerTick_ = 0;
			otTimer_ = 0;
			otTicksCount_ = 0;
		}

		internal void SetStunTimer( float duration )
		{
			// Like the other setters, this only extends. IsStunned is set only when the duration
			// actually grows.
			if( stunTimer_ < duration )
			{
				stunTimer_ = duration;
				IsStunned = true;
			}
		}

		internal void SetFreezeTimer( float duration )
		{
			//only prolongate
			if( freezeTimer_ < duration )
				freezeTimer_ = duration;
		}

		internal void SetDisarmTimer( float duration )
		{
			//only prolongate
			if( disarmEffectTimer_ < duration )
				disarmEffectTimer_ = duration;
		}

		internal void SetVulnerableTimer( float duration )
		{
			//only prolongate
			if( vulnerableEffectTimer_ < duration )
				vulnerableEffectTimer_ = duration;
		}

		internal void SetConfusedTimer( float duration )
		{
			//only prolongate
			if( confusedTimer_ < duration )
				confusedTimer_ = duration;
		}

		internal void ClearFreezeTimer()
		{
			freezeTimer_ = 0;
		}

		internal void ClearStunTimer()
		{
			// IsStunned is left true. The next OnUpdate sees the timer at 0, drives it below 0 and
			// then clears IsStunned, so the stun ends one frame later.
			stunTimer_ = 0;
		}

		internal void ClearVulnerableTimer()
		{
			vulnerableEffectTimer_ = 0;
		}

		internal void ClearDisarmTimer()
		{
			disarmEffectTimer_ = 0;
		}

		internal void ClearConfusedTimer()
		{
			confusedTimer_ = 0;
		}

		virtual internal void OnFreezeByWeapon( Weapon weapon )
		{
			//it can be blocked in some components
		}

		virtual internal void OnStunByWeapon( Weapon weapon )
		{
			//it can be blocked in some components
		}

		virtual internal void OnVulnerableByWeapon( Weapon weapon )
		{
			//it can be blocked in some components
		}

		virtual internal void OnConfuseByWeapon( Weapon weapon )
		{
			//it can be blocked in some components
		}

		virtual internal void OnOvertimeDamageByWeapon( Weapon weapon )
		{
			//it can be blocked in some components
		}

		/// <summary>
		/// The default reports no element effect and leaves damage unscaled through the multiplier
		/// of 1.
		/// </summary>
		virtual internal bool OnElementByWeapon( Weapon weapon, out float damageMultiplier )
		{
			//it can be blocked in some components
			damageMultiplier = 1;
			return false;
		}

		internal void SetFullLifePoints()
		{
			// Re-syncs the status maximum with the computed MaxLifePoints before filling, so the
			// fill matches the current upgrades.
			lifePoints_.MaxValue = MaxLifePoints;
			lifePoints_.SetMaxValue();
		}

		internal void DecreaseLifePoints( Weapon weapon, float points )
		{
			// points_taken is whatever DecreaseByValue reports. That value, not the requested
			// points, feeds damage-given and damage-absorbed. A non-null weapon must have a
			// non-null Owner here.
			float points_taken = lifePoints_.DecreaseByValue( points, new GameplayStatusEventArgs( weapon ) );
			
			if( weapon != null )
				weapon.Owner.IncreaseDamageGiven( points_taken );

			//check for minimum
			if( minimalLifePoints_ > lifePoints_.Value )
				minimalLifePoints_ = lifePoints_.Value;
			
			IncreaseDamageAbsorbed( points_taken );

			//@@POWER KILL_COUNTER
			if( lifePoints_.Value <= 0 && weapon != null )
			{
				PowerEquipmentSlot pes = weapon.GetLinkedPowerSlot();

				if( pes != null )
				{
					LevelMgr.WeaponKillCounter[pes.ObjectType]++;
				}
			}
		}

		internal void IncreaseDamageAbsorbed( float points )
		{
			damageAbsorbed_ += points;
		}

		internal void IncreaseLifePoints( float points )
		{
			lifePoints_.IncreaseByValue( points, new GameplayStatusEventArgs( null ) );
		}
		
		virtual internal bool IsValidAsTarget( WeaponOwner source )
		{
			// Passive objects and sources with no active primary weapon are never targets.
			if( IsPassive == true )
				return false;

			Weapon w = null;
			if( source.WeaponSlotPrimary != null )
				w = source.WeaponSlotPrimary.GetActiveWeapon();

			if( w == null )
				return false;

			// For healing patterns, non-zombies at full life are skipped and zombies stay valid.
			// Damaging patterns skip same-side targets unless friendly damage is allowed.
			if( w.Pattern.CanTargetFriendlyUnits )
			{
				if( IsZombie == false && LifePoints.Value == MaxLifePoints )
					return false;
			}
			else
			{
				if( w.Pattern.CanDamageFriendlyUnits == false && source.IsZombie == this.IsZombie )
					return false;
			}

			return true;
		}

		internal static InfoNumber.InfoSize GetFontSizeFromValue( float value )
		{
			// Bands: values below the small border are Small, values from there up to below the
			// medium border are Medium, and all larger values are Big.
			InfoNumber.InfoSize r = InfoNumber.InfoSize.Small;

			if( value < GlobalConfig.OSD_DAMAGE_BORDER_SMALL_FONT )
			{
				r = InfoNumber.InfoSize.Small;
			}
			else if( value >= GlobalConfig.OSD_DAMAGE_BORDER_SMALL_FONT
					&& value < GlobalConfig.OSD_DAMAGE_BORDER_MEDIUM_FONT )
			{
				r = InfoNumber.InfoSize.Medium;
			}
			else
			{
				r = InfoNumber.InfoSize.Big;
			}

			return r;
		}

		protected override void OnUpdate( UpdateEventArgs e )
		{
			base.OnUpdate( e );

			//== lost components are not updated
			if( IsGamePaused )
				return;

			if( IsPassive )
				return;

			if( LevelMgr.IsGameFinished() )
				return;

			if( EnableSafeAreaSystem )
			{
				UpdateIsInSafeArea();
			}

			// The regeneration speed is read from the subclass each frame, before the status
			// updates, so changes take effect at once.
			lifePoints_.AutoRegenerationSpeed = GetLifePointsRegeneration();
			lifePoints_.OnUpdate( e );

				//== FX OVERTIME HEAL - discrete value
				//add value to the heal - discrete value
				discreteHealTime += e.TimeStep;

				// The sum is shown once per delay window and then reset. A sum below 1 truncates
				// to 0, so it is discarded without a label.
				if( discreteHealValue > 0 && discreteHealTime > GlobalConfig.OSD_INFO_NUMBER_HEAL_DELAY )
				{
						Color4 color = new Color4( 0.63f, 0.91f, 0.22f, 1 );
						if( (int)discreteHealValue > 0 )
						{
							ShowLabelBonus(
								((int)(discreteHealValue)).ToString(), 
								true, //pointer follows
								color, //color
								1.0f,		//duration, //texts should appear faster when there are many damage events rising,
								GlobalConfig.OSD_LABEL_BONUS_OFFSET,			//offset3dUp,
								GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET,		//offset3dUpAnim,
								Vector2.Zero,									//offset2d,
								GetFontSizeFromValue( discreteHealValue ), //keySize
								InfoNumber.Behavior.Default,//behaviorType
								false,
								InfoNumber.InfoBGType.Medical
								);
						}

				discreteHealValue = 0;
				discreteHealTime = 0;
				//== ~FX OVERTIME HEAL
				}

			//== FREEZING FX
			if( freezeTimer_ > 0 )
			{
				freezeTimer_ -= e.TimeStep;
				if( freezeTimer_ < 0 )
					freezeTimer_ = 0;
			}

			//== OVERTIME DAMAGE
			if( otTicksCount_ > 0 )
			{
				otTimer_ += e.TimeStep;

				// A tick fires once the timer exceeds the period. The timer is then reset to 0, so
				// any overshoot is dropped.
				if( otTimer_ > otTimePerTick_ )
				{
					otTimer_ = 0;
					
					DoDamageFromNowhere( otDamagePerTick_ );

					otTicksCount_--;
				}
			}

			//== SAFE AREAS
			if( IsInSafeArea() 
				&& IsZombie == false
				)
			{
				safeAreaTimer_ += e.TimeStep;

				if( safeAreaTimer_ > GlobalConfig.SAFE_AREA_TIME_PER_TICK )
				{
					safeAreaTimer_ = 0;

					DoDamageFromNowhere( GlobalConfig.SAFE_AREA_DAMAGE_PER_TICK );
				}
			}

			//== STUN
			if( IsStunned && stunTimer_ >= 0 )
			{
				stunTimer_ -= e.TimeStep;
				if( stunTimer_ < 0 )
				{
					stunTimer_ = 0;
					IsStunned = false;
				}
			}

			//== DISARMED
			if( IsDisarmed )
			{
				disarmEffectTimer_ -= e.TimeStep;
				if( disarmEffectTimer_ < 0 )
					disarmEffectTimer_ = 0;
			}

			//== VULNERABLE
			if( IsVulnerable )
			{
				vulnerableEffectTimer_ -= e.TimeStep;
				if( vulnerableEffectTimer_ < 0 )
					vulnerableEffectTimer_ = 0;
			}

			//== CONFUSED
			if( IsConfused )
			{
				confusedTimer_ -= e.TimeStep;
				if( confusedTimer_ < 0 )
					confusedTimer_ = 0;
			}

			//@@ blink
			if( materialsCtrl_ != null )
				materialsCtrl_.Update( e );
		}

		protected void RegisterEndLevelEvent()
		{
			// Calling this twice attaches the handler twice, and it would then run twice per
			// raise.
			LevelManager lm = ((ComponentObject)GameWorld).Components.TryGetItemOfType<LevelManager>();

			if( lm != null )
				checkEndLevelEvent_ += lm.OnCheckEndLevel;
		}

		protected void RiseCheckEndLevelEvent()
		{
			// Nothing is raised when no LevelManager was registered.
			if( checkEndLevelEvent_ == null )
				return;

			checkEndLevelEvent_( new CheckEndLevelEventArgs() );
		}

		//additive text
		internal void ShowLabelBonus( string text, bool follows, Color4 color, float duration, float offset3dUp, float offset3dUpAnim, Vector2 offset2d )
		{
			LevelMgr.UiWrapper.Hud.InfoNumManager.ShowLabel( this, text, color, duration, offset3dUp, offset3dUpAnim, offset2d, follows );
		}

		/// <summary>
		/// The two longer overloads differ only in the flag and background type they forward. This
		/// one sends false and the Default background.
		/// </summary>
		internal void ShowLabelBonus( string text, bool follows, Color4 color, float duration, 
			float offset3dUp, float offset3dUpAnim, Vector2 offset2d,
			InfoNumber.InfoSize keySize, 
			InfoNumber.Behavior behaviorType,
			bool sumUp
			)
		{
			LevelMgr.UiWrapper.Hud.InfoNumManager.ShowLabel( this, 
				text, 
				color, 
				duration, 
				offset3dUp, 
				offset3dUpAnim, 
				offset2d,
				follows,
				keySize, 
				behaviorType,
				sumUp,
				false,
				InfoNumber.InfoBGType.Default,
				true );
		}

		internal void ShowLabelBonus( string text, bool follows, Color4 color, float duration, 
			float offset3dUp, float offset3dUpAnim, Vector2 offset2d,
			InfoNumber.InfoSize keySize, 
			InfoNumber.Behavior behaviorType,
			bool sumUp,
			InfoNumber.InfoBGType bgType
			)
		{
			LevelMgr.UiWrapper.Hud.InfoNumManager.ShowLabel( this, 
				text, 
				color, 
				duration, 
				offset3dUp, 
				offset3dUpAnim, 
				offset2d,
				follows,
				keySize, 
				behaviorType,
				sumUp,
				true,
				bgType,
				true );
		}

		[Browsable( false )]
		[NonSerializable]
		virtual internal float LabelHpBarOffsetY
		{
			get{ return 0; }
		}

		void ManageBoostPoints( Weapon weapon, bool wasKill, float damage )
		{
			if( weapon == null )
				return;
			if( weapon.Owner == null )
				return;

			//VERY GENERAL - KILL FRENZY - count kills
			if( IsZombie == false )
				return;
			if( weapon.Owner.IsZombie )
				return;

			// Boost points are given only when a non-zombie owner hits a zombie. A kill adds
			// points, and an ordinary hit only extends the frenzy timer.
			if( wasKill )
			{
				NPCController killa = weapon.Owner as NPCController;
				// If the owner is not an NPCController, the player engineer receives the kill
				// credit instead.
				if( killa == null )
					killa = LevelMgr.PlayerEngineer; //some span guys are from boats... other could be do some dirty job

				if( killa == null )
					return; //something wrong in the machinery
				
				int kill_frenzy_counter = LevelMgr.KillFrenzyCounter;
				int multiplier = LevelMgr.KillFrenzyIncrementCounter();

				//boost points for killing - so when zombie killed the boost points*Multiplier are added
				int boost_points_amount = Functions.Round( this.MaxLifePoints );
				boost_points_amount *= multiplier;
				killa.IncreaseBoostPoints( boost_points_amount );

				string msg = Helpers.GetStringtableText( "add_boost_points", (boost_points_amount).ToString() );
				ShowLabelBonus( msg, true, LevelMgr.KillFrenzyColor, GlobalConfig.OSD_LABEL_BONUS_DURATION,	
					GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Vector2.Zero );
			}
			else //combo counter
			{
				NPCController killa = weapon.Owner as NPCController;
				if( killa == null )
					return;
				if( killa.IsPlayer == false )
					return;

				// Only player hits extend the timer. Example: 10 damage adds 0.6 ×
				// KILL_FRENZY_TIMER_MAX.
				LevelMgr.KillFrenzyIncrementTimer( damage * 0.06f * GlobalConfig.KILL_FRENZY_TIMER_MAX );
			}
		}

		/// <summary>
		/// Subclasses must call this themselves. Without it, or when the geometry has no materials,
		/// BlinkOnDamage does nothing.
		/// </summary>
		protected void InitializeBlinkOnDamage()
		{
			if( this.GameObject == null )
				return;
			if( this.GameObject.GeometricObject == null )
				return;
			var gos = this.GameObject.GeometricObject.Materials;
			if( gos.Count == 0 )
				return;
			
			materialsCtrl_ = new MaterialsGroupController();
			materialsCtrl_.Initialize( gos, 2.5f );

			materialsCtrl_.SetEnableEmissive( true );
		}

		protected void BlinkOnDamage()
		{
			if( materialsCtrl_ == null )
				return;

			materialsCtrl_.SetEmissive( new Color3( 1.0f, 1.0f, 1.0f ), true );
			materialsCtrl_.SetOryginalEmissive( false );
		}

		virtual protected bool IsUsingHpBar()
		{
			return false;
		}

		protected override void OnPassiveModeChanged()
		{
			base.OnPassiveModeChanged();

			// The HP bar is bound only when the object becomes active and the subclass opts in
			// through IsUsingHpBar. InitializeLate also calls this once.
			if( IsPassive )
				return;

			if( IsUsingHpBar() )
				LevelMgr.UiWrapper.Hud.SegmentBarManager.TryToBindLabelBar( this );
		}

		internal bool IsInSafeArea()
		{
			return isInSafeArea_;
		}

		bool isInSafeArea_ = false;
		void UpdateIsInSafeArea()
		{
			// Reset first, so the flag becomes true only if at least one spawner reports this
			// object inside its safe area this frame. The search stops at the first such spawner.
			isInSafeArea_ = false;

			//v2 - all spawns are considered safe - so you can kill zombies with Hmg but no hurt allies near
			List<EnemySpawner> l = LevelMgr.GetAllSpawners();

			foreach( var s in l )
			{
				bool r = s.IsObjectInSafeArea( this );

				if( r == true )
				{
					isInSafeArea_ = true;
					break;
				}
			}
		}
	}

}
