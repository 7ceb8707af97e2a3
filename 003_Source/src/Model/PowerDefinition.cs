namespace GartaLix.ObjectSystem.Model
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;

	using Engine;
	using Engine.Framework;
	using Engine.ObjectSystem;
	using Engine.Physics;
	using Engine.Math;
	using Engine.Graphics;
	using GartaLix.ObjectSystem;
	using GartaLix.ObjectSystem.Utils;
	using WeaponElementType = GartaLix.ObjectSystem.Model.Weapons.WeaponPattern.WeaponElementType;
   
	/// <summary>
	/// all the information that defines a power
	/// </summary>
	[TypeConverterAttribute( typeof( PowerDefinitionConverter ) )]
	[SerializableType()]
	public class PowerDefinition : IEncyclopediaEntry
	{
		#region << Enums >>

		/// <summary>
		/// class
		/// </summary>
		public enum PowerClass : int
		{
			/// <summary>
			/// Class is equipment for the player, 
			/// </summary>
			EquipmentPlayerCye,

			/// <summary>
			/// Class is equipment for the player, 
			/// </summary>
			EquipmentPlayerChrome,
			/// <summary>
			/// Equipment for the game feature.
			/// </summary>
			GameFeature,
		}

		/// <summary>
		/// the mechanics sets the type of the power
		/// </summary>
		public enum PowerMechanics : int
		{
			/// <summary>
			/// If the power should build a turret, ie.: for the turret as equipment. 
			/// The power name and the turret name must be the same.
			/// </summary>
			BuildTurret,
			/// <summary>
			/// If the power should build a trap, ie.:for a trap equipment.
			/// The power name and the trap object name must be the same.
			/// </summary>
			BuildTrap,
			/// <summary>
			/// If the power should create an area with some special effects
			/// </summary>
			CreateAura,
			/// <summary>
			/// weapon change for the player
			/// </summary>
			ChangeWeapon,
			/// <summary> just one shoot, ie. for thunderstorm
			/// </summary>
			OneShoot,
			/// <summary>
			/// Equipment for the game feature.
			/// </summary>
			GameFeature,
			/// <summary>
			/// These members have implicit values: BuildTurret is 0 and NoMechanics 6, so inserting
			/// a member shifts the number of every member after it.
			/// </summary>
			NoMechanics,
		}

		/// <summary>
		/// type
		/// </summary>
		public enum PowerType : int
		{
			/// <summary>
			/// None, created for aura or shoot
			/// </summary>
			None = 0,

			/// <summary>
			/// Impulse gun turret.
			/// </summary>
			TurretImpulseGun = 1,

			/// <summary>
			/// Ice cold turret.
			/// </summary>
			TurretFreezer = 2,

			/// <summary>
			/// Cryogenic Healer turret.
			/// </summary>
			TurretHealer = 3,

			/// <summary>
			/// Toxic gas turret.
			/// </summary>
			TurretGas = 4,

			/// <summary>
			/// Toxic mortar turret.
			/// </summary>
			TurretToxicMortar = 5,

			/// <summary>
			/// Sniper turret.
			/// </summary>
			TurretSniper = 6,

			/// <summary>
			/// Thunderstorm turret.
			/// </summary>
			TurretThunderstorm = 7,

			/// <summary>
			/// Lightning Orb Attack.
			/// </summary>
			LightningOrb = 8,

			/// <summary>
			/// Energy Beam Attack.
			/// </summary>
			EnergyBeam = 9,

			/// <summary>
			/// Thundershock Attack.
			/// </summary>
			Thundershock = 10,

			/// <summary>
			/// Seismic Wave Attack.
			/// </summary>
			SeismicWave = 11,

			/// <summary>
			/// Rejuvenating Aura.
			/// </summary>
			RejuvenatingAura = 12,

			/// <summary>
			/// Acid Trap.
			/// </summary>
			AcidTrap = 13,
        
			/// <summary>
			/// Ice Cold Trap.
			/// </summary>
			IceColdTrap = 14,

			/// <summary>
			/// powershoot cye, switch to cye as power and leave chrome as aura, its for the bosslevel.
			/// </summary>
			PowerShootCye,

			/// <summary>
			/// powershoot chrome, switch to chrome as power and leave cye as aura, its for the boss level.
			/// </summary>
			PowerShootChrome,

			/// <summary>
			/// This is a special feature for the iPhone game version.
			/// </summary>
			Boost,
		}

		/// <summary>
		/// upgrade type
		/// </summary>
		public enum PowerUpgradeType : int
		{
			/// <summary>
			/// None of the menu items.
			/// </summary>
			None = 0,

			/// <summary>
			/// unit display power range 
			/// </summary>
			Range = 1,

			/// <summary>
			/// unit display attack speed
			/// </summary>
			Reload = 2,

			/// <summary>
			/// unit display attack cone
			/// </summary>
			AttackCone = 3,

			/// <summary>
			/// unit display damage
			/// </summary>
			Damage = 4,

			/// <summary>
			/// unit display life points / or cooldown
			/// </summary>
			LifePoints = 5,

			/// <summary>
			/// projectile explosion area
			/// </summary>
			ProjectileExplosionArea = 6,

			/// <summary>
			/// unit healing power
			/// </summary>
			HealingPower = 7,

			/// <summary>
			/// throw range for chrome powers
			/// </summary>
			ThrowRange = 8,

			/// <summary>
			/// combobonus for cye, exchangeable with thrown range for chrome
			/// </summary>
			ComboBonus = 9,

			/// <summary>
			/// unit display cool down display
			/// </summary>
			Cooldown = 10,

			/// <summary>
			/// unit display fuel time display
			/// </summary>
			Fuel = 11,

			/// <summary>
			/// Explosion area.
			/// </summary>
			ExplosionArea = 12,

			/// <summary>
			/// Vulnerable effect.
			/// </summary>
			VulnerableEffect = 13,

			/// <summary>
			/// Confusion Effect.
			/// </summary>
			ConfusionEffect = 14,

			/// <summary>
			/// Stun Effect.
			/// </summary>
			StunEffect = 15,

			/// <summary>
			/// Slowdown Effect.
			/// </summary>
			SlowdownEffect = 16,

			/// <summary>
			/// Timespan of effects.
			/// </summary>
			Timespan = 17,

			/// <summary>
			/// Extra healing for turrets.
			/// </summary>
			HealingForTurrets = 18,
		}

		#endregion // << Enums >>

		#region << Private Vars >>

		/// <summary>
		/// A new definition starts as a Chrome equipment power of type None with BuildTurret
		/// mechanics.
		/// </summary>
		private PowerDefinition.PowerClass class_ = PowerDefinition.PowerClass.EquipmentPlayerChrome;
		/// <summary>
		/// With type None, Name and every generated string id end in "None". PowerType values after
		/// IceColdTrap = 14 are implicit: PowerShootCye is 15, PowerShootChrome 16 and Boost 17.
		/// </summary>
		private PowerDefinition.PowerType type_ = PowerDefinition.PowerType.None;
		private PowerDefinition.PowerMechanics mechanics_ = PowerDefinition.PowerMechanics.BuildTurret;
		/// <summary>
		/// No initializer, so this starts at the enum's zero value.
		/// </summary>
		private GartaLix.ObjectSystem.Model.Weapons.WeaponPattern.WeaponElementType elementType_;
		private int requiredLevelIndex_ = 0;
		private int buyCostInLevel_ = 0;
		private float duration_ = 0f;
		private float powerParamA_ = 0f;

		/// <summary>
		/// These three strings start as null, unlike the numeric fields, which start at 0.
		/// </summary>
		private string patternName_;
		private string weaponPatternName_;
		private string enableAuraAnimation_;
		private float cooldownTime_ = 0f;

		/// <summary>
		/// Created up front so PowerUpgrades is not null unless null is assigned through the
		/// setter.
		/// </summary>
		private PowerUpgradeCollection powerUpgradeCollection_ = new PowerUpgradeCollection();

		#endregion // << Private Vars >>

		#region << Properties >>
		
		/// <summary>
		/// name
		/// </summary>
		[Browsable(false), NonSerializable()]
		public string Name
		{
			// The name comes only from ObjectType, so two definitions with the same type share a
			// name, and renaming an enum member changes the name and every generated string id.
			get { return this.ObjectType.ToString(); }
		}

		/// <summary>
		/// Class.
		/// </summary>
		[ReadOnly( true ), Category( "(1) Genre" ), DisplayName( "Class" )]
		public PowerClass ObjectClass
		{
			// ReadOnly(true) only stops editing in the property grid; the setter still accepts
			// assignments from code.
			get
			{
				return this.class_;
			}
			set
			{
				this.class_ = value;
			}
		}

		/// <summary>
		/// type
		/// </summary>
		[ReadOnly(true), DisplayName( "Type" ), Category( "(1) Genre" )]
		public PowerType ObjectType
		{
			get
			{
				return this.type_;
			}
			set
			{
				this.type_ = value;
			}
		}

		/// <summary>
		/// mechanics
		/// </summary>
		[Category( "(1) Genre" ),DisplayName( "Mechanics" ),ReadOnly( true )]
		public PowerMechanics ObjectMechanics
		{
			get
			{
				return this.mechanics_;
			}
			set
			{
				this.mechanics_ = value;
			}
		}

		/// <summary>
		/// element type
		/// </summary>
		[Category( "(1) Genre" ), DisplayName( "Element type" )]
		public GartaLix.ObjectSystem.Model.Weapons.WeaponPattern.WeaponElementType ElementType
		{
			get
			{
				return this.elementType_;
			}
			set
			{
				this.elementType_ = value;
			}
		}

		/// <summary>
		/// required level index
		/// </summary>
		[DisplayName( "Required level index" ), Category( "(2) Data" )]
		public int RequiredLevelIndex
		{
			get
			{
				return this.requiredLevelIndex_;
			}
			set
			{
				this.requiredLevelIndex_ = value;
			}
		}

		/// <summary>
		/// cost to buy when enough money is in the level
		/// </summary>
		[Category( "(2) Data" ), DisplayName( "Cost in level" )]
		public int BuyCostInLevel
		{
			get
			{
				return this.buyCostInLevel_;
			}
			set
			{
				this.buyCostInLevel_ = value;
			}
		}

		/// <summary>
		/// duration
		/// </summary>
		[DisplayName( "Duration" ), Category( "(2) Data" )]
		public float Duration
		{
			get
			{
				return this.duration_;
			}
			set
			{
				this.duration_ = value;
			}
		}

		/// <summary>
		/// power param A
		/// </summary>
		[Category( "(2) Data" ), DisplayName( "Power param A" )]
		public float PowerParamA
		{
			get
			{
				return this.powerParamA_;
			}
			set
			{
				this.powerParamA_ = value;
			}
		}

		/// <summary>
		/// pattern name
		/// </summary>
		[Category( "(2) Data" )]
		[DisplayName( "Pattern name" )]
        public string PatternName
        {
            get { return patternName_; }
            set { patternName_ = value; }
        }
		/// <summary>
		/// weapon pattern name
		/// </summary>
		[DisplayName( "Weapon pattern name" ), Category( "(2) Data" )]
		public string WeaponPatternName
		{
			get
			{
				return this.weaponPatternName_;
			}
			set
			{
				this.weaponPatternName_ = value;
			}
		}

		/// <summary>
		/// cooldown time
		/// </summary>
		[Category( "(2) Data" ), DisplayName( "Cooldown Time" )]
		public float CooldownTime
		{
			get { return this.cooldownTime_; }
			set { this.cooldownTime_ = value; }
		}

		/// <summary>
		/// string id to the name of the equipment
		/// </summary>
		[DisplayName( "StringId Name" ), Category( "(3) Generated id's" ),NonSerializable()]
		public string StringIdName
		{
			get
			{
				// Computed on each read and not serialized, e.g. type TurretSniper gives
				// "power_name_TurretSniper".
				return "power_name_" + this.ObjectType.ToString();
			}
		}

		/// <summary>
		/// string id to the first description 1
		/// </summary>
		[Category( "(3) Generated id's" ),NonSerializable()]
		[DisplayName( "StringId Description 1" )]
		public string StringIdDescription1
		{
			get { return "power_desc_1_" + this.ObjectType.ToString(); }
		}

		/// <summary>
		/// string id to the second description 2
		/// </summary>
		[NonSerializable()]
		[DisplayName( "StringId Description 2" ), Category( "(3) Generated id's" )]
		public string StringIdDescription2
		{
			get
			{
				return "power_desc_2_" + this.ObjectType.ToString();
			}
		}

		/// <summary>
		/// string id to the third description 3
		/// </summary>
		[DisplayName( "StringId Description 3" ), Category( "(3) Generated id's" ),NonSerializable()]
		public string StringIdDescription3
		{
			get { return "power_desc_3_" + this.ObjectType.ToString(); }
		}

		/// <summary>
		/// string id to the fourth description 4
		/// </summary>
		[Category( "(3) Generated id's" ), DisplayName( "StringId Description 4" ),NonSerializable()]
		public string StringIdDescription4
		{
			get { return "power_desc_4_" + this.ObjectType.ToString(); }
		}

		/// <summary>
		/// string id to the fifth description 5
		/// </summary>
		[Category( "(3) Generated id's" ), DisplayName( "StringId Description 5" ),NonSerializable()]
		public string StringIdDescription5
		{
			get { return "power_desc_5_" + this.ObjectType.ToString(); }
		}

		/// <summary>
		/// string id to the sixth description 6
		/// </summary>
		[Category( "(3) Generated id's" ), DisplayName( "StringId Description 6" ),NonSerializable()]
		public string StringIdDescription6
		{
			get { return "power_desc_6_" + this.ObjectType.ToString(); }
		}

		/// <summary>
		/// enable aura animation name
		/// </summary>
		[Category( "(4) Data (create aura only)" )]
		[DisplayName( "Enable aura animation name" )]
		public string EnableAuraAnimation
		{
			get { return this.enableAuraAnimation_; }
			set { this.enableAuraAnimation_ = value; }
		}

		/// <summary>
		/// powerup collection
		/// </summary>
		[Category( "(5) Powerup System" )]
		[DisplayName( "Power Upgrades" )]
		[ItemTypes( typeof( PowerUpgradeDefinition ) )]
		[Editor( "Gde.Editors.CollectionEditor, Gde", typeof( UITypeEditor ) )]
		public PowerUpgradeCollection PowerUpgrades
		{
			get { return this.powerUpgradeCollection_; }
			set { this.powerUpgradeCollection_ = value; }
		}

		#endregion // << Properties >>

		#region << Public Methods >>

		/// <summary>
		/// Determines whether this instance is locked.
		/// </summary>
		/// <param name="numOfUnlockedLevels">The num of unlocked levels.</param>
		/// <returns>
		/// 	<c>true</c> if this instance is locked; otherwise, <c>false</c>.
		/// </returns>
		public bool IsLocked( int numOfUnlockedLevels )
		{
			// With the debug flag set, nothing is ever locked, whatever the level index.
			if ( GlobalConfig.DEBUG_UNLOCK_ALL_TURRETS_AND_POWERS )
			{
				return false;
			}

			// global config gives to you a bonus to the unlocked turret. number is added 
			int offset = -3 + GlobalConfig.NUM_OF_LEVELS_UNLOCKED_ON_START;

			// The offset shifts the required index by the start bonus minus 3. For example, with
			// NUM_OF_LEVELS_UNLOCKED_ON_START = 4 the offset is 1, so RequiredLevelIndex 5 needs
			// at least 6 unlocked levels. An equal count already unlocks.
			int unlockedLevel = this.RequiredLevelIndex + offset;
			if ( numOfUnlockedLevels < unlockedLevel )
			{
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Determines whether this instance is equipment.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance is equipment; otherwise, <c>false</c>.
		/// </returns>
		internal bool IsEquipment()
		{
			// Only the two player classes count as equipment; GameFeature, and any class added
			// later, returns false unless it is listed here.
			if ( this.ObjectClass == PowerClass.EquipmentPlayerCye ) return true;
			if ( this.ObjectClass == PowerClass.EquipmentPlayerChrome ) return true;

			return false;
		}

		#endregion // << Public Methods >>

		#region << IEncyclopediaEntry >>
		
		/// <summary>
		/// Gets the name of the type.
		/// </summary>
		/// <returns></returns>
		public string GetTypeName()
		{
			return this.ObjectType.ToString();
		}

		/// <summary>
		/// Gets the name of the string id.
		/// </summary>
		/// <returns></returns>
		public string GetStringIdName()
		{
			return this.StringIdName;
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <returns></returns>
		public string GetDescription()
		{
			// Six entries are always joined by five Helpers.EOL separators, whatever the lookups
			// return. Only the first lookup uses the default second argument; the other five pass
			// false.
			return  Helpers.GetStringtableText( this.StringIdDescription1 ) + Helpers.EOL +
                    Helpers.GetStringtableText( this.StringIdDescription2, false ) + Helpers.EOL + 
                    Helpers.GetStringtableText( this.StringIdDescription3, false ) + Helpers.EOL + 
                    Helpers.GetStringtableText( this.StringIdDescription4, false ) + Helpers.EOL + 
                    Helpers.GetStringtableText( this.StringIdDescription5, false ) + Helpers.EOL + 
                    Helpers.GetStringtableText( this.StringIdDescription6, false );
		}

		/// <summary>
		/// Gets the string price.
		/// </summary>
		/// <returns></returns>
		public string GetStringPrice()
		{
			return this.BuyCostInLevel.ToString();
		}
        
		/// <summary>
		/// Determines whether [should display price].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [should display price]; otherwise, <c>false</c>.
		/// </returns>
		public bool ShouldDisplayPrice()
		{
			// The price is shown only for a positive cost; zero or a negative cost hides it.
			return this.BuyCostInLevel > 0;
		}

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <returns></returns>
		public WeaponElementType GetElementType()
		{
			return this.ElementType;
		}

		#endregion // << IEncyclopediaEntry >>
	}

	/// <summary>
	/// This <see cref="TypeConverter"/> displays the text representation of <see cref="PowerDefinition"/> instances.
	/// </summary>
	public class PowerDefinitionConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Converts to.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value">The value.</param>
		/// <param name="destType">Type of the dest.</param>
		/// <returns></returns>
		public override object ConvertTo( ITypeDescriptorContext context,
		                                  System.Globalization.CultureInfo culture, object value, System.Type destType )
		{
			// Any other destination type or value, including null, falls through to the base
			// converter.
			if ( destType == typeof( string ) && value is PowerDefinition )
			{
				PowerDefinition power = ( PowerDefinition )value;

				string str = "";
				
				switch( power.ObjectClass )
				{
					case PowerDefinition.PowerClass.EquipmentPlayerCye:
						str += "[Cye]";
						break;
					case PowerDefinition.PowerClass.EquipmentPlayerChrome:
						str += "[Chrome]";
						break;
					case PowerDefinition.PowerClass.GameFeature:
						str += "[Feature]";
						break;
					// Reached only for a class value outside the three named members, e.g. an
					// integer cast to PowerClass.
					default:
						str += "[Unknown]";
						break;
				}
				// For example, a Cye BuildTurret power of type TurretSniper reads "[Cye]
				// TurretSniper [BuildTurret]".
				str += " " + power.ObjectType.ToString() + " [" + power.ObjectMechanics.ToString() + "]";
				return str;
			}

			return base.ConvertTo( context, culture, value, destType );
		}
	}

	/// <summary>
	/// This type converter can help to get all character
	/// meta object names at design time for a pattern.
	/// 
	/// find an object in the tree view and select it. paste its group name to the text box
	/// return first pattern
	/// </summary>
	public class CharacterPatternConverter : PatternConverter
	{
		/// <summary>
		/// Coverts an object from one type to another.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <param name="destType"></param>
		/// <returns></returns>
		public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType )
		{
			// All conversion is delegated to ConvertPattern, with CharacterPattern as the pattern
			// type.
			return ConvertPattern<CharacterPattern>( context, culture, value, destType );
		}
	}
}
