/*
 * Holds the weapons a WeaponOwner can use and tracks which one is active. Weapons are stored by
 * pattern name. AddWeapon registers them, SetActiveWeapon switches between them with deactivate
 * and activate callbacks, and shooting, target and active-weapon update calls go to the active
 * weapon. OnUpdate also gives every stored weapon an always-run update. The all-in-one subclass
 * fills the slot with one weapon per game-model pattern when it is built, and takes its default
 * from the owner's pattern.
 */
using System;
using System.Collections.Generic;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Weapons;


using Engine.Framework;


using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using Engine.Math;

namespace GartaLix.ObjectSystem.WeaponSlots
{
    public abstract class WeaponSlot : IDisposable
    {
        #region Public methods
        /// <summary>
        /// Each subclass chooses and activates its starting weapon here.
        /// </summary>
        public abstract void SetDefaultWeapon();



        public WeaponSlot( WeaponOwner parent )
        {
            owner_ = parent;
            possibleWeapons_ = new Dictionary<string, Weapon>();
        }


        [NonSerializable]
        [System.ComponentModel.Browsable( false )]
        internal WeaponOwner Owner
        {
            get { return owner_; }
        }


        public virtual void Dispose()
        {
            if( this.possibleWeapons_ != null )
            {
                foreach( KeyValuePair<string, Weapons.Weapon> it in possibleWeapons_ )
                {
                    it.Value.Dispose();
                }
            }
        }
        #endregion Public methods


        #region Internal (public) methods
        /// <summary>
        /// The parameterless constructor is private, so every slot is built with an owner and a
        /// fresh dictionary.
        /// </summary>
        private WeaponSlot()
        {
        }

        /// <summary>
        /// Returns null for an unknown pattern name. Patterns flagged UseWeaponController get an
        /// auto-aim controller; others get a null controller.
        /// </summary>
        public Weapon CreateWeaponByPattern( string patternName )
        {
            GartaLix.ObjectSystem.Model.Weapons.WeaponPattern pPattern = GameModel.GetWeaponPattern( patternName );
            if( pPattern == null )
                return null;


            WeaponController wc = null;


            if( pPattern.UseWeaponController == true )
                wc = new WeaponControllerAutoAim();


            return pPattern.CreateWeaponInstance( Owner, this, wc );
        }


        /// <summary>
        /// Registers the weapon under its pattern name and returns it. A null weapon, or a name
        /// already present, writes a warning, returns null and leaves the existing entry as it was.
        /// </summary>
        public Weapon AddWeapon( Weapon weapon )
        {
            if( weapon == null )
            {
                Console.WriteLine( "WARNING: AddWeapon: weapon = null" );
                return null;
            }


            string key = weapon.Pattern.PatternName;
            if( possibleWeapons_.ContainsKey( key ) )
            {
                Console.WriteLine( "WARNING: possibleWeapons_ already contains key: " + key );
                return null;
            }


            possibleWeapons_[key] = weapon;


            return weapon;
        }
        #endregion Internal (public) methods


        #region Internal (protected/internal) methods
        /// <summary>
        /// An unknown key returns false and changes nothing. Selecting the weapon that is already
        /// active returns true but fires no callbacks.
        /// </summary>
        internal bool SetActiveWeapon( string key )
        {
            if( possibleWeapons_.ContainsKey( key ) == false )
            {
                return false;
            }


            // activate/deactivate
            Weapon prevActive = activeWeapon_;
            activeWeapon_ = possibleWeapons_[key];
            // The old weapon is deactivated before the new one is activated.
            if( prevActive != activeWeapon_ )
            {
                if( prevActive != null )
                    prevActive.OnDeactivate();


                if( activeWeapon_ != null )
                    activeWeapon_.OnActivate();
            }


            return true;
        }



        /// <summary>
        /// After this, shooting and target calls do nothing until another weapon is activated.
        /// </summary>
        internal void SetActiveWeaponNone()
        {
            Weapon prevActive = activeWeapon_;
            activeWeapon_ = null;


            if( prevActive != null && prevActive != activeWeapon_ )
            {
                prevActive.OnDeactivate();
            }
        }


        public void SetTargetPosition( Vector3 pos )
        {
            if( activeWeapon_ != null )
                activeWeapon_.ShootingTargetPosition = pos;
        }


        public Weapon GetActiveWeapon()
        {
            return activeWeapon_;
        }

        #endregion Internal (protected/internal) methods


        #region Internal (private) methods

        /// <summary>
        /// Every stored weapon gets OnUpdateAlways, including inactive ones, before the active
        /// weapon alone gets OnUpdate.
        /// </summary>
        internal virtual void OnUpdate( UpdateEventArgs e )
        {
            foreach( KeyValuePair<string, Weapons.Weapon> it in possibleWeapons_ )
            {
                Weapons.Weapon weapon = it.Value;
                weapon.OnUpdateAlways( e );
            }


            if( activeWeapon_ != null )
                activeWeapon_.OnUpdate( e );
        }



        internal void StartShooting()
        {
            if( activeWeapon_ == null )
                return;


            // Shooting starts only if the weapon reports it is able to; StopShooting has no such
            // check.
            if( activeWeapon_.IsAbleToShoot() == false )
                return;


            activeWeapon_.StartShooting();
        }


        internal void StopShooting()
        {
            if( activeWeapon_ != null )
                activeWeapon_.StopShooting();
        }



        /// <summary>
        /// The base slot does not cycle; both cycle methods are empty here.
        /// </summary>
        internal virtual void CycleWeaponForward()
        {
        }


        internal virtual void CycleWeaponBackward()
        {
        }


        /// <summary>
        /// Owner pattern changes reach every stored weapon, active or not.
        /// </summary>
        internal void OnChangeOwnersPattern()
        {
            foreach( KeyValuePair<string, Weapons.Weapon> it in possibleWeapons_ )
            {
                Weapons.Weapon weapon = it.Value;
                weapon.OnChangeOwnersPattern();
            }
        }
        #endregion Internal (private) methods


        private WeaponOwner owner_;
        /// <summary>
        /// Keyed by weapon pattern name, the same key that SetActiveWeapon and SetDefaultWeapon
        /// use.
        /// </summary>
        private Dictionary<string, Weapons.Weapon> possibleWeapons_;

        /// <summary>
        /// Null until a weapon is activated and after SetActiveWeaponNone; each method that uses it
        /// checks for null first.
        /// </summary>
        private Weapons.Weapon activeWeapon_;
    }





    public class WeaponSlotAllInOne : WeaponSlot
    {
        #region Public methods

        public WeaponSlotAllInOne( WeaponOwner parent )
            : base( parent )
        {
            WeaponPatternsCollection weaponPatterns = GameModel.GetAllWeaponPatterns();
            if( weaponPatterns == null )
            {
                Console.WriteLine( "WARNING: WeaponSlotAllInOne: no weapon patterns." );
                return;
            }


            // A null from CreateWeaponByPattern is logged and skipped by AddWeapon, so
            // construction goes on with the remaining patterns.
            foreach( GartaLix.ObjectSystem.Model.Weapons.WeaponPattern it in weaponPatterns )
            {
                AddWeapon( CreateWeaponByPattern( it.PatternName ) );
            }
        }


        /// <summary>
        /// Nothing happens if the owner is not a PatternOwner, the owner's weapon name is empty, or
        /// no stored weapon has that name.
        /// </summary>
        public override void SetDefaultWeapon()
        {
            PatternOwner pOwner = Owner as PatternOwner;
            if( pOwner == null )
                return;

            if( string.IsNullOrEmpty( pOwner.Pattern.WeaponPatternName ) == true )
                return;

            SetActiveWeapon( pOwner.Pattern.WeaponPatternName );
        }

        #endregion Public methods
    }
}
