/*
 * Serializable, grid-editable base description of a weapon. It holds tuning values for damage,
 * status effects, damage over time, damage fields, ranges, animations, effects and sound. Each
 * concrete subclass turns those values into a runtime Weapon through CreateWeaponInstance. Nearly
 * every property is a plain get/set over a private field, and the setters never enforce the range
 * attributes or any relation between values. The only computed member, IsUsingDamageOvertime, is
 * read from the three DOT properties, and it is hidden from the grid and left out of
 * serialization.
 */
using System;

using System.ComponentModel;

using Engine;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils; 
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;


namespace GartaLix.ObjectSystem.Model.Weapons
{
	/// <summary>
	/// Through WeaponPatternConverter, the property grid shows an instance as its concrete subclass
	/// name followed by its pattern name. Because the class is abstract, the type name shown is
	/// always a subclass name.
	/// </summary>
	[TypeConverter(typeof(WeaponPatternConverter))]
	[SerializableType]
	public abstract class WeaponPattern : PatternBase
	{
		///<summary>
		///Returns a specific runtime instance of weapon related based on this pattern
		///</summary>
		public abstract Weapon CreateWeaponInstance(WeaponOwner owner,
			WeaponSlot parentSlot, WeaponController controller);

		/// <summary>
		/// Fields of this enum start at DamageTypeA, the zero member, until they are set.
		/// </summary>
		public enum DamageType
		{
			DamageTypeA,
			DamageTypeB,
			DamageTypeC,
			DamageTypeD,
		}
        
        /// <summary>
        /// A new pattern starts with NoElement, the zero member, and a combo time of 0.
        /// </summary>
        public enum WeaponElementType
        {
            NoElement,
            Electric,
            Toxic,
            Physical,
            Freeze,
            Regeneration
        }

		#region Properties


        /// <summary>
        /// Categories carry numeric prefixes because the property grid sorts categories
        /// alphabetically. "(2)" places these basic parameters ahead of the later numbered groups.
        /// </summary>
        [DisplayName("Damage type")]
		[Category("(2) Basic parameters")]
		public DamageType DamageTypeProp
		{
			get{ return damageType_; }
			set{ damageType_ = value; }
		}
        
		/// <summary>
		/// The field initializer gives this GlobalConfig.DEFAULT_GUN_JOINT_NAME, so a new pattern
		/// already names a joint. Null or empty values are stored as given.
		/// </summary>
		[DisplayName("Gun joint name")]
		[Category("(2) Basic parameters")]
		public string GunJointName
		{
			get { return gunJointName_; }
			set { gunJointName_ = value; }
		}

        /// <summary>
        /// Unlike the primary joint name, the secondary one has no initializer and starts as null.
        /// </summary>
        [DisplayName("Gun joint name (secondary)")]
        [Category("(2) Basic parameters")]
        public string GunJointName2
        {
            get { return gunJointName2_; }
            set { gunJointName2_ = value; }
        }

        /// <summary>
        /// The range attribute declares 0 through pi, but the setter stores any float unchanged.
        /// The grid converts the value through DegreeConverter.
        /// </summary>
        [RightAngle]
		[TypeConverter(typeof(DegreeConverter))]
		[ValueRangeAttribute(0.0f, 3.1415927f)]
		[DisplayName("Spread angle")]
		[Category("(2) Basic parameters")]
		public float SpreadAngle
		{
			get { return spreadAngle_; }
			set { spreadAngle_ = value; }
		}

		///<summary>
		///Ilość obrażeń zadawanych przez broń przy jednym 'trafieniu'.
		///Dla broni typu 'Spray' są to obrażenia zadawane przy każdym 'tick'u'.
		///Dla broni typu 'MissleLauncher' są to obrażenia zadawane przy każdym trafieniu w cel (oraz ewentualnie podstawa do obrażeń obszarowych).
		///Dla broni typu 'Melee', 'MeleeSimple' są to obrażenia zadawane przy pojedynczym uderzeniu.
		///</summary>
		[Description("Ilość obrażeń zadawanych przez broń przy jednym 'trafieniu'.\n"+
		"Dla broni typu 'Spray' są to obrażenia zadawane przy każdym 'tick'u'.\n" +
		"Dla broni typu 'MissleLauncher' są to obrażenia zadawane przy każdym trafieniu w cel (oraz ewentualnie podstawa do obrażeń obszarowych).\n" +
		"Dla broni typu 'Melee', 'MeleeSimple' są to obrażenia zadawane przy pojedynczym uderzeniu.")]
		[DisplayName("Damage strength")]
		[Category("(2) Basic parameters")]
		public float DamageStrength
		{
			// The Description attribute repeats the summary so that the grid's help pane shows the
			// same text. The value itself is stored with no sign or range check.
			get { return damageStrength_; }
			set { damageStrength_ = value; }
		}
        
		/// <summary>
		/// Stored unchecked next to DamageStrength. The two values are independent.
		/// </summary>
		[DisplayName("Blow strength")]
		[Category("(2) Basic parameters")]
		public float BlowStrength
		{
			get { return blowStrength_; }
			set { blowStrength_ = value; }
		}
        
		/// <summary>
		/// Both automatic intervals are stored raw. Nothing in this class checks that they are
		/// positive.
		/// </summary>
		[DisplayName("Automatic Shooting Time Interval")]
		[Category("(2) Basic parameters")]
		public float AutoShootingTime
		{
			get { return autoShootingTime_; }
			set { autoShootingTime_ = value; }
		}
        
		/// <summary>
		/// Defaults to 0, like AutoShootingTime.
		/// </summary>
		[DisplayName("Automatic Pause Time Interval")]
		[Category("(2) Basic parameters")]
		public float AutoPauseTime
		{
			get { return autoPauseTime_; }
			set { autoPauseTime_ = value; }
		}

		///<summary>
		///Efekt zamrażania. Parametr określa czas, na jaki przeciwnik zostanie zamrożony po trafieniu.
		///</summary>
		[Description("Efekt zamrażania. Parametr określa czas, na jaki przeciwnik zostanie zamrożony po trafieniu.")]
		[DisplayName("Freeze duration")]
		[Category("(2) Basic parameters")]
		public float FreezeDuration
		{
			// Each status duration (freeze, vulnerable, stun, confused) is an independent float.
			// Each defaults to 0, and the setters accept negative values.
			get { return freezeDuration_; }
			set { freezeDuration_ = value; }
		}
        
		///<summary>
		///Efekt podatności. Parametr określa czas, na jaki przeciwnik zostanie podatny po trafieniu.
		///</summary>
		[Description("Efekt podatności. Parametr określa czas, na jaki przeciwnik zostanie podatny po trafieniu.")]
		[DisplayName("Vulnerable duration")]
		[Category("(2) Basic parameters")]
		public float VulnerableDuration
		{
			// Kept separate from FreezeDuration and StunDuration, so one hit can carry several
			// effects at once.
			get { return vulnerableDuration_; }
			set { vulnerableDuration_ = value; }
		}

		///<summary>
		///Efekt ogłuszania. Parametr określa czas, na jaki przeciwnik zostanie ogłuszony po trafieniu.
		///</summary>
		[Description("Efekt ogłuszania. Parametr określa czas, na jaki przeciwnik zostanie ogłuszony po trafieniu.")]
		[DisplayName("Stun duration")]
		[Category("(2) Basic parameters")]
		public float StunDuration
		{
			// The stun duration also starts at 0.
			get { return stunDuration_; }
			set { stunDuration_ = value; }
		}
        
		///<summary>
		/// Efekt pomieszania sterowania. Parametr określa czas, na jaki gracz będzie miał odwrócone sterowanie.
		///</summary>
		[Description("Efekt pomieszania sterowania. Parametr określa czas, na jaki gracz będzie miał odwrócone sterowanie.")]
		[DisplayName("Confused duration")]
		[Category("(2) Basic parameters")]
		public float ConfusedDuration
		{
			// Follows the same storage pattern as the other durations.
			get { return confusedDuration_; }
			set { confusedDuration_ = value; }
		}
        
        /// <summary>
        /// Nothing in this class links the element choice to the duration properties above. Each
        /// value is stored independently.
        /// </summary>
        [DisplayName("Weapon Element")]
		[Category("(2) Basic parameters")]
		public WeaponElementType WeaponElement
        {
        	get { return weaponElement_; }
            set { weaponElement_ = value; }
        }
        
        /// <summary>
        /// Stored independently of WeaponElement, so a combo time can be set even when the element
        /// is NoElement.
        /// </summary>
        [DisplayName("Weapon Element Combo Time")]
		[Category("(2) Basic parameters")]
		public float WeaponElementComboTime
        {
        	get { return weaponElementComboTime_; }
            set { weaponElementComboTime_ = value; }
        }
        

		/// <summary>
		/// A derived flag. It is hidden from the grid, marked read-only and excluded from
		/// serialization because it is recomputed from the DOT properties on every read.
		/// </summary>
		[Browsable(false)]
		[NonSerializable]
		[ReadOnly(true)]
		public bool IsUsingDamageOvertime
		{
			// All three DOT values must be positive. With DotDamagePerTick 5, DotTickCount 3 and
			// DotTimePerTick 0 the result is false, and any negative value turns it off as well.
			get { return ( DotDamagePerTick > 0.0f 
					&& DotTickCount > 0 && DotTimePerTick > 0.0f); }
		}

		/// <summary>
		/// Boolean properties name the Gde BooleanEditor by assembly-qualified string, so this
		/// assembly needs no compile-time reference to that editor.
		/// </summary>
		[DisplayName("Is using auto rotation")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool IsUsingAutoRotation
		{
			get{ return isUsingAutoRotation_; }
			set{ isUsingAutoRotation_ = value; }
		}

		/// <summary>
		/// Targeting friendlies and damaging them (CanDamageFriendlyUnits) are separate flags and
		/// can be set independently.
		/// </summary>
		[DisplayName("Can target friendly units")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool CanTargetFriendlyUnits
		{
			get{ return canTargetFriendlyUnits_; }
			set{ canTargetFriendlyUnits_ = value; }
		}
        
		/// <summary>
		/// Unlike every other flag here, this one defaults to true through its field initializer.
		/// </summary>
		[DisplayName("Affects cocons")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool AffectsCocons
		{
			get{ return affectsCocons_; }
			set{ affectsCocons_ = value; }
		}

		/// <summary>
		/// Both missile flags default to false and are stored independently of each other.
		/// </summary>
		[DisplayName("Is Using Calculated Missle Velocity")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool IsUsingCalculatedMissleVelocity
		{
			get{ return isUsingCalculatedMissleVelocity_; }
			set{ isUsingCalculatedMissleVelocity_ = value; }
		}

		[DisplayName("Is Using Horizontal Missle Projection")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool IsUsingHorizontalMissleProjection
		{
			get{ return isUsingHorizontalMissleProjection_; }
			set{ isUsingHorizontalMissleProjection_ = value; }
		}

		/// <summary>
		/// A plain stored flag. CreateWeaponInstance still receives a controller argument whatever
		/// this value is.
		/// </summary>
		[DisplayName("Use weapon controller")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool UseWeaponController
		{
			get{ return useWeaponController_; }
			set{ useWeaponController_ = value; }
		}

		/// <summary>
		/// Defaults to false, like the other flags without initializers.
		/// </summary>
		[DisplayName("Use charged attack")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool IsUsingChargedAttack
		{
			get{ return isUsingChargedAttack_; }
			set{ isUsingChargedAttack_ = value; }
		}

		/// <summary>
		/// Paired with CanTargetFriendlyUnits; see that property.
		/// </summary>
		[DisplayName("Can Damage Friendly Units")]
		[Category("(2) Basic parameters")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool CanDamageFriendlyUnits
		{
			get { return canDamageFriendlyUnits_; }
			set { canDamageFriendlyUnits_ = value; }
		}

		#region 3.Damage Over Time Parameters


		///<summary>
		///Efekt Damage Overtime. Parametr określa ilość obrażeń na jednostkę licznika
		///</summary>
		[Description("Efekt Damage Overtime. Parametr określa ilość obrażeń na jednostkę licznika")]
		[DisplayName("DOT Damage Per Tick")]
		[Category("(3) Damage Over Time Parameters")]
		public float DotDamagePerTick
		{
			// Read by IsUsingDamageOvertime. Leaving this at 0 makes that flag false whatever the
			// other two DOT values are.
			get{ return dotDamagePerTick_; }
			set{ dotDamagePerTick_ = value; }
		}

		///<summary>
		///Efekt Damage Overtime. Parametr określa upływ czasu na jednostkę licznika
		///</summary>
		[Description("Efekt Damage Overtime. Parametr określa upływ czasu na jednostkę licznika")]
		[DisplayName("DOT Time Per Tick")]
		[Category("(3) Damage Over Time Parameters")]
		public float DotTimePerTick
		{
			// Also required to be above 0 for IsUsingDamageOvertime to be true.
			get{ return dotTimePerTick_; }
			set{ dotTimePerTick_ = value; }
		}

		///<summary>
		///Efekt Damage Overtime. Parametr określa wartość licznika, tj. ile razy otrzymamy damage jednostkowy
		///</summary>
		[Description("Efekt Damage Overtime. Parametr określa wartość licznika, tj. ile razy otrzymamy damage jednostkowy")]
		[DisplayName("DOT Tick Count")]
		[Category("(3) Damage Over Time Parameters")]
		public int DotTickCount
		{
			// An integer count. A value of 0 or below makes IsUsingDamageOvertime false.
			get{ return dotTickCount_; }
			set{ dotTickCount_ = value; }
		}


		#endregion //3.Damage Over Time Parameters

		
		#region 4. Damage Field

		///<summary>
		///Określa zasięg działania pola z damagem
		///</summary>
		[Description("Określa zasięg działania pola z damagem")]
		[DisplayName("DF Damage Range")]
		[Category("(4) Damage Field Parameters")]
		public float DFDamageRange
		{
			// Unlike the DOT group, the damage field values have no member that combines them into
			// an enable flag. All four start at 0.
			get{ return dfDamageRange_; }
			set{ dfDamageRange_ = value; }
		}

		///<summary>
		///Określa ilość obrażeń na jednostkę licznika
		///</summary>
		[Description("Określa ilość obrażeń na jednostkę licznika")]
		[DisplayName("DF Damage Per Tick")]
		[Category("(4) Damage Field Parameters")]
		public float DFDamagePerTick
		{
			// The per-tick damage for the field is independent of DotDamagePerTick.
			get{ return dfDamagePerTick_; }
			set{ dfDamagePerTick_ = value; }
		}

		///<summary>
		///Określa upływ czasu na jednostkę licznika
		///</summary>
		[Description("Określa upływ czasu na jednostkę licznika")]
		[DisplayName("DF Time Per Tick")]
		[Category("(4) Damage Field Parameters")]
		public float DFTimePerTick
		{
			// Stored raw, so 0 or a negative value is accepted.
			get{ return dfTimePerTick_; }
			set{ dfTimePerTick_ = value; }
		}

		///<summary>
		///Określa ilość jednostek licznika zanim pole wygaśnie
		///</summary>
		[Description("Określa ilość jednostek licznika zanim pole wygaśnie")]
		[DisplayName("DF Tick Count")]
		[Category("(4) Damage Field Parameters")]
		public int DFTickCount
		{
			// An integer count, like DotTickCount, with no lower bound enforced.
			get{ return dfTickCount_; }
			set{ dfTickCount_ = value; }
		}

		#endregion


		///<summary>
		///Damage range max
		///</summary>
		[Category("(5) Damage Ranges")]
		[DisplayName("Damage range max")]
		public float DamageRange
		{
			// Neither range setter enforces DamageRangeMin <= DamageRange, and both start at 0.
			get{ return damageRange_;}
			set{ damageRange_ = value;}
		}

		///<summary>
		///Damage range min
		///</summary>
		[Category("(5) Damage Ranges")]
		[DisplayName("Damage range min")]
		public float DamageRangeMin
		{
			// The minimum counterpart of DamageRange. It is stored with no check against the
			// maximum.
			get{ return damageRangeMin_;}
			set{ damageRangeMin_ = value;}
		}


		#region 6.Animations

		///<summary>
		///Idle
		///</summary>
		[Category("(6) Animations")]
		[DisplayName("(a) Idle")]
		public string AnimIdle
		{
			// Animation names are plain strings with no initializer, so an unset entry stays null
			// rather than empty.
			get{ return animIdle_;}
			set{ animIdle_ = value;}
		}

		///<summary>
		///Activate
		///</summary>
		[Category("(6) Animations")]
		[DisplayName("(b) Activate")]
		public string AnimActivate
		{
			// Null until assigned, like the other animation names.
			get{ return animActivate_;}
			set{ animActivate_ = value;}
		}

		///<summary>
		///Deactivate
		///</summary>
		[Category("(6) Animations")]
		[DisplayName("(c) Deactivate")]
		public string AnimDeactivate
		{
			get{ return animDeactivate_;}
			set{ animDeactivate_ = value;}
		}

		///<summary>
		///ShotStart
		///</summary>
		[Category("(6) Animations")]
		[DisplayName("(d) ShotStart")]
		public string AnimShotStart
		{
			// The three shot animation names (start, loop, end) are separate strings, and any of
			// them may be left null.
			get{ return animShotStart_;}
			set{ animShotStart_ = value;}
		}

		///<summary>
		///ShotLoop
		///</summary>
		[Category("(6) Animations")]
		[DisplayName("(e) ShotLoop")]
		public string AnimShotLoop
		{
			get{ return animShotLoop_;}
			set{ animShotLoop_ = value;}
		}

		///<summary>
		///ShotEnd
		///</summary>
		[Category("(6) Animations")]
		[DisplayName("(f) ShotEnd")]
		public string AnimShotEnd
		{
			get{ return animShotEnd_;}
			set{ animShotEnd_ = value;}
		}


		#endregion //6.Animations
		

		#region 7.VFX

		///<summary>
		///Hit effect name (particle)
		///</summary>
		[Category("(7) VFX")]
		[DisplayName("(a) Hit effect (particle)")]
		public string FxNameHit
		{
			// Effect names also start as null when they are not set.
			get{ return fxNameHit_; }
			set{ fxNameHit_ = value; }
		}

		///<summary>
		///Killing effect name (particle)
		///</summary>
		[Category("(7) VFX")]
		[DisplayName("(b) Kill effect (particle)")]
		public string FxNameKill
		{
			get{ return fxNameKill_; }
			set{ fxNameKill_ = value; }
		}

		///<summary>
		///Prepare Shoot effect name (effect)
		///</summary>
		[Category("(7) VFX")]
		[DisplayName("(c) Prepare Shoot (effect)")]
		public string VfxPrepareShoot
		{
			// A third effect name string, stored the same way as the hit and kill effects.
			get{ return vfxPrepareShoot_; }
			set{ vfxPrepareShoot_ = value; }
		}

		///<summary>
		///Czy markery mają być używane?
		///</summary>
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Category("(7) VFX")]
		[DisplayName("(c) Is displaying marker")]
		public bool IsDisplayingMarker
		{
			// Defaults to false, so markers stay off unless enabled.
			get{ return isDisplayingMarker_; }
			set{ isDisplayingMarker_ = value; }
		}


		#endregion //7.VFX
		

		#region 8.Sounds


		///<summary>
		///Czy używamy looped sound shoot?
		///</summary>
		[Category("(8) Sounds")]
		[DisplayName("(a) Use looped sound shoot")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool UseLoopedSoundShoot
		{
			// The only sound setting in this class. It defaults to false.
			get {return useLoopedSoundShoot_;}
			set {useLoopedSoundShoot_ = value;}
		}


		#endregion //8.Sounds

		#endregion //Poperties

		#region Internals

		/// <summary>
		/// Cancelability hook. The base pattern reports false and subclasses may override it;
		/// because it is internal, only code in this assembly can call it.
		/// </summary>
		internal virtual bool IsCancelable()
		{
			return false;
		}
        
        /// <summary>
        /// Only this field and affectsCocons_ have initializers. All the others start at the C#
        /// defaults: 0, false, null, or the first enum member.
        /// </summary>
        string gunJointName_ = GlobalConfig.DEFAULT_GUN_JOINT_NAME;
		bool affectsCocons_ = true;

		/// <summary>
		/// Starts as DamageTypeA.
		/// </summary>
		DamageType damageType_;
		string gunJointName2_;
		float spreadAngle_;
		float damageRange_;
		float damageRangeMin_;
		float damageStrength_;
		float blowStrength_;
		float freezeDuration_;
		float vulnerableDuration_;
		float stunDuration_;
		float confusedDuration_;
		bool isUsingAutoRotation_;
		bool canTargetFriendlyUnits_;
		bool useWeaponController_;
		bool isUsingChargedAttack_;
		bool canDamageFriendlyUnits_;
		bool isUsingCalculatedMissleVelocity_;
		bool isUsingHorizontalMissleProjection_;
		float autoShootingTime_;
		float autoPauseTime_;
		float dotDamagePerTick_;
		float dotTimePerTick_;
		int dotTickCount_;
		float dfDamageRange_;
		float dfDamagePerTick_;
		float dfTimePerTick_;
		int dfTickCount_;
		/// <summary>
		/// Starts as NoElement.
		/// </summary>
		WeaponElementType weaponElement_;
		float weaponElementComboTime_;
		string fxNameHit_;
		string fxNameKill_;
		string animIdle_;
		string animActivate_;
		string animDeactivate_;
		string animShotStart_;
		string animShotLoop_;
		string animShotEnd_;
		string vfxPrepareShoot_;
		bool isDisplayingMarker_;
		bool useLoopedSoundShoot_;


		#endregion
	}

}
