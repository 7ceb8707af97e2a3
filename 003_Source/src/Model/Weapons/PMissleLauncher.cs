/*
 * Describes missile-launcher weapons as editable patterns. The settings cover missile models,
 * particle and FX names, pool sizes, repetition, muzzle velocity, ammo and area damage, and the
 * patterns also act as factories for the weapon and its missiles. PMissleLauncherSimple creates a
 * WeaponMissleLauncherSimple bound to itself, an owner, a slot and a controller, and it supplies
 * MissleSimple objects through CreateMissleInstance. InitAdditionalMissleComponents builds the
 * render and particle components attached to a missile. The derived flags IsUsingAmmo and
 * IsUsingAreaDamage read a zero setting as the feature being off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Utils;

using Engine.ObjectSystem;


using Engine.Framework;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.WeaponSlots;

using MathHelper = Engine.Math.Functions;

namespace GartaLix.ObjectSystem.Model.Weapons
{
	/// <summary>
	/// The simplest launcher, differing from the base pattern only in its two factory methods.
	/// </summary>
	public class PMissleLauncherSimple : PMissleLauncherBase
	{
		/// <summary>
		/// Passes this pattern into the weapon, so the weapon instance can read the launcher
		/// settings declared in the base class. A new weapon is created on each call.
		/// </summary>
		public override Weapon CreateWeaponInstance( WeaponOwner owner, WeaponSlot parentSlot, GartaLix.ObjectSystem.WeaponControllers.WeaponController controller )
		{
			WeaponMissleLauncherSimple weapon = new WeaponMissleLauncherSimple( this, owner, parentSlot, controller );
			return weapon;
		}

		/// <summary>
		/// Returns a fresh MissleSimple on each call. The base pattern declares this factory
		/// abstract so each launcher subtype picks its own missile class.
		/// </summary>
		internal override MissleBase CreateMissleInstance()
		{
			return new MissleSimple();
		}
	}

	public abstract class PMissleLauncherBase : WeaponPattern
	{
		/// <summary>
		/// Lower bound that LauncherMissleVelocity applies on both read and write, so the muzzle
		/// speed is never zero or negative.
		/// </summary>
		private static readonly float MISSLE_VELOCITY_MIN = 0.001f;

		/// <summary>
		/// Settings for ordinary shots. The power fields below mirror them for power shots, without
		/// FX names.
		/// </summary>
		private string launcherMissleModelName_ = "";
		private string launcherMissleParticleName_ = "";
		private string launcherMissleParticleNameHit_ = "";
		private string launcherMissleParticleNameHitMissed_ = "";
		private string launcherMissleFXNameHit_ = "";
		private string launcherMissleFXNameHitMissed_ = "";
		/// <summary>
		/// The ordinary pool defaults to 5 while the power-shot pool defaults to 0, and both
		/// setters store any value unchecked.
		/// </summary>
		private int launcherMisslesInstancesCount_ = 5;

		private string powerMissleModelName_ = "";
		private string powerMissleParticleName_ = "";
		private string powerMissleParticleNameHit_ = "";
		private string powerMissleParticleNameHitMissed_ = "";
		private int powerMisslesInstancesCount_ = 0;

		private bool launcherUseRepetition_ = true;
		private float launcherRepetitionDelay_ = 1.0f;
		/// <summary>
		/// Defaults to 1.0, above the minimum, so the getter's clamp only matters when a smaller
		/// value ends up stored.
		/// </summary>
		private float launcherMissleVelocity_ = 1.0f;
		/// <summary>
		/// IsUsingAmmo treats any value of 0 or less as untracked ammo, and IsCancelable needs
		/// exactly 1.
		/// </summary>
		private int ammoMax_ = 0;
		private bool useOverheat_ = false;
		/// <summary>
		/// Both ranges start at 0, so area damage stays off until the close range is set above
		/// zero; the far range alone never enables it.
		/// </summary>
		private float areaDamageRangeClose_ = 0.0f;
		private float areaDamageRangeFar_ = 0.0f;

		private bool usingMissleRotation_ = false;

		internal abstract MissleBase CreateMissleInstance();

		[Category( "Missle Launcher (common)" )]
		[Editor( @"Gde.Editors.PathEditor,Gde,Culture=neutral,PublicKeyToken=57fda09c79888e11", @"System.Drawing.Design.UITypeEditor,System.Drawing,Version=2.0.0.0,Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a" )]
		[DisplayName( "Missle model name" )]
		[Description( "Model pocisku." )]
		public string LauncherMissleModelName
		{
			get { return launcherMissleModelName_; }
			// Stores the value first and then passes the field by reference, so
			// Helpers.SafeTrimText can rewrite the stored string in place. Every other name setter
			// in this class follows the same pattern.
			set
			{
				launcherMissleModelName_ = value;
				Helpers.SafeTrimText( ref launcherMissleModelName_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Missle particle name (fly)" )]
		[Description( "Nazwa efektu cząsteczkowego wyświetlanego podczas lotu pocisku." )]
		public string LauncherMissleParticleName
		{
			get { return launcherMissleParticleName_; }
			set
			{
				launcherMissleParticleName_ = value;
				Helpers.SafeTrimText( ref launcherMissleParticleName_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Missle particle name (hit)" )]
		[Description( "Nazwa efektu cząsteczkowego wyświetlanego gdy pocisk trafi w cel (skutecznie)." )]
		public string LauncherMissleParticleNameHit
		{
			get { return launcherMissleParticleNameHit_; }
			set
			{
				launcherMissleParticleNameHit_ = value;
				Helpers.SafeTrimText( ref launcherMissleParticleNameHit_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Missle particle name (hit missed)" )]
		[Description( "Nazwa efektu cząsteczkowego wyświetlanego gdy pocisk zginie, nie trafiając w cel (np. trafi w przeszkodę)." )]
		public string LauncherMissleParticleNameHitMissed
		{
			get { return launcherMissleParticleNameHitMissed_; }
			set
			{
				launcherMissleParticleNameHitMissed_ = value;
				Helpers.SafeTrimText( ref launcherMissleParticleNameHitMissed_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Missle FX name (hit)" )]
		[Description( "Nazwa efektu wyświetlanego gdy pocisk trafi w cel (skutecznie)." )]
		public string LauncherMissleFXNameHit
		{
			get { return launcherMissleFXNameHit_; }
			set
			{
				launcherMissleFXNameHit_ = value;
				Helpers.SafeTrimText( ref launcherMissleFXNameHit_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Missle FX name (hit missed)" )]
		[Description( "Nazwa efektu wyświetlanego gdy pocisk zginie, nie trafiając w cel (np. trafi w przeszkodę)." )]
		public string LauncherMissleFXNameHitMissed
		{
			get { return launcherMissleFXNameHitMissed_; }
			set
			{
				launcherMissleFXNameHitMissed_ = value;
				Helpers.SafeTrimText( ref launcherMissleFXNameHitMissed_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Missles instances count" )]
		[Description( "Każda broń typu MissleLauncher używa stałej puli pocisków które są ponownie używane po śmierci. Ten parametr decyduje o ilości pocisków w puli, czyli ile pocisków może być równocześnie 'działających' (w locie lub wybuchających). Ta wartość powinna być jak najmniejsza, ale wystarczająco duża aby zapewnić płynne strzelanie." )]
		public int LauncherMisslesInstancesCount
		{
			get { return launcherMisslesInstancesCount_; }
			set { launcherMisslesInstancesCount_ = value; }
		}

		[Category( "Missle Launcher (common)" )]
		[Editor( @"Gde.Editors.PathEditor,Gde,Culture=neutral,PublicKeyToken=57fda09c79888e11", @"System.Drawing.Design.UITypeEditor,System.Drawing,Version=2.0.0.0,Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a" )]
		[DisplayName( "Missle model name (power shoot)" )]
		[Description( "Model pocisku (power shoot)." )]
		public string PowerMissleModelName
		{
			get { return powerMissleModelName_; }
			set
			{
				powerMissleModelName_ = value;
				Helpers.SafeTrimText( ref powerMissleModelName_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Power missle particle name (fly)" )]
		[Description( "Nazwa efektu cząsteczkowego wyświetlanego podczas lotu pocisku." )]
		public string PowerMissleParticleName
		{
			get { return powerMissleParticleName_; }
			set
			{
				powerMissleParticleName_ = value;
				Helpers.SafeTrimText( ref powerMissleParticleName_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Power missle particle name (hit)" )]
		[Description( "Nazwa efektu cząsteczkowego wyświetlanego gdy pocisk trafi w cel (skutecznie)." )]
		public string PowerMissleParticleNameHit
		{
			get { return powerMissleParticleNameHit_; }
			set
			{
				powerMissleParticleNameHit_ = value;
				Helpers.SafeTrimText( ref powerMissleParticleNameHit_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Power missle particle name (hit missed)" )]
		[Description( "Nazwa efektu cząsteczkowego wyświetlanego gdy pocisk zginie, nie trafiając w cel (np. trafi w przeszkodę)." )]
		public string PowerMissleParticleNameHitMissed
		{
			get { return powerMissleParticleNameHitMissed_; }
			set
			{
				powerMissleParticleNameHitMissed_ = value;
				Helpers.SafeTrimText( ref powerMissleParticleNameHitMissed_ );
			}
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Power missles instances count" )]
		[Description( "Liczba pocisków typu PowerShot - na razie wyłącznie dla broni graczy." )]
		public int PowerMisslesInstancesCount
		{
			get { return powerMisslesInstancesCount_; }
			set { powerMisslesInstancesCount_ = value; }
		}

		[Category( "Missle Launcher (common)" )]
		[Editor( @"Gde.Editors.BooleanEditor,Gde,Culture=neutral,PublicKeyToken=57fda09c79888e11", @"System.Drawing.Design.UITypeEditor,System.Drawing,Version=2.0.0.0,Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a" )]
		[DisplayName( "Use Repetition" )]
		[Description( "Parametr określa czy broń jest samopowtarzalna. Dla broni używanych przez graczy oznacza to, że gracz strzela trzymając przycisk spustu (w przeciwnym razie trzeba klikać)." )]
		public bool LauncherUseRepetition
		{
			get { return launcherUseRepetition_; }
			set { launcherUseRepetition_ = value; }
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Repetition delay" )]
		[Description( "Czas pomiędzy kolejnymi strzałami dla broni używających samopowtarzania." )]
		public float LauncherRepetitionDelay
		{
			get { return launcherRepetitionDelay_; }
			set { launcherRepetitionDelay_ = value; }
		}
		
		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Shoot velocity" )]
		[Description( "Prędkość początkowa pocisku (prędkość 'wylotowa')." )]
		public float LauncherMissleVelocity
		{
			// Clamps the stored field as well as the returned value, so a value that reached the
			// field without going through the setter is raised to the minimum on its first read.
			get
			{
				if ( launcherMissleVelocity_ < MISSLE_VELOCITY_MIN )
					launcherMissleVelocity_ = MISSLE_VELOCITY_MIN;

				return launcherMissleVelocity_; 
			}
			// Values below the minimum are raised to it: setting 0 or -2 stores 0.001, while 3.5
			// is stored unchanged.
			set { launcherMissleVelocity_ = MathHelper.Max( value, MISSLE_VELOCITY_MIN ); }
		}

		[Category( "Missle Launcher (common)" )]
		[DisplayName( "Ammo max" )]
		[Description( "Maksymalna ilość amunicji (pojemność magazynka). 0 oznacza brak limitu amunicji." )]
		public int AmmoMax
		{
			get { return ammoMax_; }
			set { ammoMax_ = value; }
		}

		[Category( "Missle Launcher (common)" )]
		[Editor( @"Gde.Editors.BooleanEditor,Gde,Culture=neutral,PublicKeyToken=57fda09c79888e11", @"System.Drawing.Design.UITypeEditor,System.Drawing,Version=2.0.0.0,Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a" )]
		[DisplayName( "Use overheat" )]
		[Description( "Parametr określa czy broń używa funkcjonalności 'przegrzewania'.\nUwaga! parametry działania są umieszczone w kodzie." )]
		public bool UseOverheat
		{
			get { return useOverheat_; }
			set { useOverheat_ = value; }
		}

		[Category( "Missle Launcher (common)" )]
		[Editor( @"Gde.Editors.BooleanEditor,Gde,Culture=neutral,PublicKeyToken=57fda09c79888e11", @"System.Drawing.Design.UITypeEditor,System.Drawing,Version=2.0.0.0,Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a" )]
		[DisplayName( "Is Using Missle Rotation" )]
		[Description( "Parametr określa czy pocisk podczas lotu ma losowo obracać się." )]
		public bool IsUsingMissleRotation
		{
			get { return usingMissleRotation_; }
			set { usingMissleRotation_ = value; }
		}

		[Category( "(5) Damage Ranges" )]
		[DisplayName( "Area damage range (close)" )]
		[Description( "Zasięg obrażeń obszarowych po wybuchu pocisku (wartość 0 oznacza wyłączenie obrażeń obszarowych). W tym zasięgu 'Area damage range (close)' zostaną zadane pełne obrażenia (określone przez 'Damage strength'). Poza tym zasięgiem obrażenia są płynnie zmniejszane aż osiągną 0 w odległości definiowanej przez: 'Area damage range (far)'." )]
		public float AreaDamageRangeClose
		{
			get { return areaDamageRangeClose_; }
			set { areaDamageRangeClose_ = value; }
		}

		[Category( "(5) Damage Ranges" )]
		[DisplayName( "Area damage range (far)" )]
		[Description( "Zasięg płynnego zmniejszania obrażeń obszarowych. Patrz opis do: 'Area damage range (close)'" )]
		public float AreaDamageRangeFar
		{
			get { return areaDamageRangeFar_; }
			set { areaDamageRangeFar_ = value; }
		}

		/// <summary>
		/// True only for a positive AmmoMax such as 30; a value of 0 or below means ammo is not
		/// counted.
		/// </summary>
		[Browsable( false )]
		[NonSerializable]
		public bool IsUsingAmmo
		{
			get
			{
				return AmmoMax > 0;
			}
		}

		/// <summary>
		/// Depends only on the close range. Close 0 with far 10 still reports no area damage, while
		/// close 2 with far 0 reports it.
		/// </summary>
		[Browsable( false )]
		[NonSerializable]
		public bool IsUsingAreaDamage
		{
			get { return this.AreaDamageRangeClose > 0.0f; }
		}

		#region Overrides

		/// <summary>
		/// Returns true only when the weapon uses ammo and AmmoMax is exactly 1. AmmoMax 1 gives
		/// true, while 0 (no ammo tracking) and 5 both give false.
		/// </summary>
		internal override bool IsCancelable()
		{
			if ( !IsUsingAmmo ) return false;
			if ( AmmoMax != 1 ) return false;
			return true;
		}

		/// <summary>
		/// Appends the standard missile components to the caller's list in a fixed order: first a
		/// rigged mesh for the missile's model with lighting off, then a particle emitter.
		/// Subclasses can override this to change the set.
		/// </summary>
		internal virtual void InitAdditionalMissleComponents( List< Engine.ObjectSystem.Component > components, MissleBase missle, bool isZombie )
		{
			// The mesh is built from the missile object's own ModelName.
			Engine.ObjectSystem.RiggedMeshRenderer missleModel = new RiggedMeshRenderer( missle.ModelName );
			missleModel.Lighting = false;
			components.Add( missleModel );

			// When GlobalConfig.DEBUG_NO_PARTICLES is set, the list receives the mesh alone.
			if ( !GlobalConfig.DEBUG_NO_PARTICLES )
			{
				ParticleEmitter missleParticle = new ParticleEmitter();
				missleParticle.InheritVelocity = false;
				components.Add( missleParticle );
			}
		}

		#endregion
	}
}
