/*
 * Pattern for the physical missile launcher. Besides the base launcher settings, it holds gravity,
 * lifetime, launch angle, collision cylinder size, floor collision and shoot delay. It creates
 * WeaponMissleLauncherPhysical weapons and MisslePhysical missiles. When missile components are
 * assembled, it appends a cylinder collider whose category and mask depend on the zombie flag,
 * AffectsCocons and CollideWithFloor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Engine;
using Engine.Math;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Physics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;

using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.BasicComponents;


namespace GartaLix.ObjectSystem.Model.Weapons
{
    public class PMissleLauncherPhysical : PMissleLauncherBase
    {		
        private bool launcherMissleUseGravity_ = true;
        /// <summary>
        /// Parametr określa czy pocisk podczas lotu ma podlegać grawitacji.
        /// </summary>
        [Category("Missle Launcher (physical)")]
        [DisplayName(  "Use gravity" ), Description( "Parametr określa czy pocisk podczas lotu ma podlegać grawitacji." )]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        public bool LauncherMissleUseGravity
        {
            get { return launcherMissleUseGravity_; }
            set { launcherMissleUseGravity_ = value; }
        }
		
        private float launcherMissleLifetime_ = 5.0f;
        /// <summary>
        /// Ograniczenie czasu życia pocisku. Wartość 0 oznacza brak ograniczenia.
        /// </summary>
        [Category("Missle Launcher (physical)")]
        [DisplayName("Missle life time"), Description("Ograniczenie czasu życia pocisku. Wartość 0 oznacza brak ograniczenia.")]
        public float LauncherMissleLifetime
        {
            get { return launcherMissleLifetime_; }
            set { launcherMissleLifetime_ = value; }
        }

        /// <summary>
        /// ValueRange caps the stored value at Pi/2, so it is held in radians; DegreeConverter and
        /// RightAngle govern how the editor shows and edits it.
        /// </summary>
        private float launcherMissleAngle_;
        /// <summary>
        /// Kąt między kierunkiem strzału a podłożem (płaszczyzną XZ). 
        /// Przykłady:
        /// 0 - prosto przed siebie, równolegle do podłoża 
        /// 90 - pionowo w górę 
        /// 180 - za siebie
        /// </summary>
        [ValueRange(0.0f, ( Functions.Pi / 2.0f ))]
        [RightAngle]
        [Category( "Missle Launcher (physical)" )]
        [DisplayName( "Shoot angle" )]
        [Description( "Kąt między kierunkiem strzału a podłożem (płaszczyzną XZ).\nPrzykłady:\n0 - prosto przed siebie, równolegle do podłoża \n90 - pionowo w górę \n180 - za siebie" )]
		[Editor( "Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        [TypeConverter(typeof(DegreeConverter))]
        public float LauncherMissleAngle
        {
            get { return launcherMissleAngle_; }
            set { launcherMissleAngle_ = value; }
        }

        /// <summary>
        /// The default cylinder has radius 0.5 and height 2. Both values are copied into the
        /// collider in InitAdditionalMissleComponents, so a change affects only missiles built
        /// afterwards.
        /// </summary>
        float launcherMissleRadius_ = 0.5f;
        /// <summary>
        /// Promień walca który jest fizyczną reprezentacją pocisku (kolizją)
        /// </summary>
        [Category("Missle Launcher (physical)")]
        [DisplayName("Missle radius"), Description("Promień walca który jest fizyczną reprezentacją pocisku (kolizją)")]
        public float LauncherMissleRadius
        {
            get { return launcherMissleRadius_; }
            set { launcherMissleRadius_ = value; }
        }

        float launcherMissleHeight_ = 2;
        /// <summary>
        /// Wysokość walca który jest fizyczną reprezentacją pocisku (kolizją)
        /// </summary>
        [Category("Missle Launcher (physical)")]
        [DisplayName("Missle height"), Description("Wysokość walca który jest fizyczną reprezentacją pocisku (kolizją)")]
        public float LauncherMissleHeight
        {
            get { return launcherMissleHeight_; }
            set { launcherMissleHeight_ = value; }
        }

        /// <summary>
        /// Defaults to true, which adds Category2 to the missile's collision mask.
        /// </summary>
        bool collideWithFloor_ = true;
        /// <summary>
        /// Parametr określa czy pocisk ma zginąć w kontakcie z podłożem.
        /// </summary>
        [Category("Missle Launcher (physical)")]
        [DisplayName("Collide with floor"), Description("Parametr określa czy pocisk ma zginąć w kontakcie z podłożem.")]
		[Editor( "Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
        public bool CollideWithFloor
        {
            get { return collideWithFloor_; }
            set { collideWithFloor_ = value; }
        }

        float shootDelay_;
        /// <summary>
        /// Opóźnienie wygenerowania pocisku względem animacji strzału.
        /// </summary>
        [Category("Missle Launcher (physical)")]
        [DisplayName("Shoot delay"), Description("Opóźnienie wygenerowania pocisku względem animacji strzału.")]
        public float ShootDelay
        {
            get { return shootDelay_; }
            set { shootDelay_ = value; }
        }

        /// <summary>
        /// Each call builds a new WeaponMissleLauncherPhysical bound to this pattern and the given
        /// owner, slot and controller.
        /// </summary>
        public override Weapon CreateWeaponInstance(WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
        {
            return new WeaponMissleLauncherPhysical(this, owner, parentSlot, controller);
        }

        /// <summary>
        /// Overrides the base factory for the missile object; this pattern always makes a
        /// MisslePhysical.
        /// </summary>
        internal override MissleBase CreateMissleInstance()
        {
            return new MisslePhysical();
        }

        /// <summary>
        /// Base components are added first, so the collider comes after them in the list.
        /// </summary>
        internal override void InitAdditionalMissleComponents(List<Component> components, MissleBase missle, bool isZombie)
        {
            base.InitAdditionalMissleComponents(components, missle, isZombie);

            CylinderCollider cylVolume = new CylinderCollider();
            // Detection is on but response is off, so contacts are detected without a physical
            // collision response.
            cylVolume.CollisionDetection = true;
            cylVolume.CollisionResponse = false;	

			// Missiles always use Category9 here; only the mask varies.
			cylVolume.CollisionCategory = CollisionCategories.Category9;
            // A non-zombie missile with AffectsCocons and CollideWithFloor both true gets
            // Category12 | Category11 | Category2. A zombie missile with both false gets Category3
            // | Category15.
            if (isZombie)
            {
                cylVolume.CollisionMask = CollisionCategories.Category3;
                cylVolume.CollisionMask |= CollisionCategories.Category15;
            }
            else
            {
                cylVolume.CollisionMask = CollisionCategories.Category12;
            }

            // These blocks only OR in extra bits, so they must follow the zombie branch, which
            // assigns the mask outright and would otherwise erase them.
            if (AffectsCocons)
            {
                cylVolume.CollisionMask |= CollisionCategories.Category11;
            }
            if (CollideWithFloor)
            {
                cylVolume.CollisionMask |= CollisionCategories.Category2;
            }



            cylVolume.Radius = LauncherMissleRadius;
            cylVolume.Height = LauncherMissleHeight;
            // Centred on the missile's origin, with its size taken from the pattern at creation
            // time.
            cylVolume.Center = Vector3.Zero;

            // The caller's list is modified in place; nothing is returned.
            components.Add(cylVolume);
        }
    }
}
