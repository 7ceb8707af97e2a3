/*
 * Plays a weapon's animations through up to six weight-blended controllers on the owner's rigged
 * model: idle, activate, deactivate, shot start, shot loop and shot end. The controllers are built
 * from the pattern's animation names at construction and rebuilt when the owner's pattern changes.
 * A controller is omitted when its name is empty, or when the owner is not an AnimatedObject with
 * a mesh model. The activation and shooting overrides trigger the one-shot clips. Each update then
 * sets the looped idle and shot-loop weights to 1 or 0, depending on whether the neighbouring
 * one-shot clips still have weight.
 */
using System;
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{

    /// <summary>
    /// Base class for all kind of weapons that demand runtime animation (weight and speed) support.
    /// 
    /// Animations used for this weapon type: idle, activate, deactivate, and shoot (start, shoot, stop).
    /// </summary>
    public abstract class WeaponAnimated : WeaponWithVfxs
    {
        /// <summary>
        /// Passed as the weight speed to every controller this class creates.
        /// </summary>
        private static readonly float DEFAULT_ANIM_WEIGHT_SPEED = 6.0f;
        /// <summary>
        /// Passed, together with the release factor below, to every controller as its play-once
        /// parameters.
        /// </summary>
        private static readonly float DEFAULT_ANIM_PLAY_ONCE_ATTACK_FACTOR = 0.1f;
        private static readonly float DEFAULT_ANIM_PLAY_ONCE_RELEASE_FACTOR = 0.5f;

        // =========================================================================================
        //  Private member data.
        // =========================================================================================

        private WeightAnimationController animIdle_;
        private WeightAnimationController animActivate_;
        private WeightAnimationController animDeactivate_;
        private WeightAnimationController animShotStart_;
        private WeightAnimationController animShotLoop_;
        private WeightAnimationController animShotEnd_;

        // =========================================================================================
        //  Public methods.
        // =========================================================================================

        public WeaponAnimated( WeaponPattern pattern,  WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller )
            : base( pattern, owner, parentSlot, controller )
        {
            // Runs after the base constructor, so Owner and Pattern are available here.
            InitializeAnimControllers();
        }

        //------------------------------------------------------------------------------------------
        //-- Setup methods.
        //------------------------------------------------------------------------------------------

        internal override void OnChangeOwnersPattern()
        {
            base.OnChangeOwnersPattern();

            // Rebuilds the controllers because a new owner pattern can mean a different model or
            // different animation names.
            InitializeAnimControllers();
        }

        private void InitializeAnimControllers()
        {
			// Clears first, so a rebuild that bails out below leaves no controllers from the
			// previous model.
			RemoveAllAnimControllers();

            // Each check below stops the build silently. Every controller then stays null, and the
            // operational methods skip their animations.
            AnimatedObject animOwner = Owner as AnimatedObject;
            if( animOwner == null )
                return;

            if( animOwner.GameObject == null )
                return;

            if( animOwner.GameObject.MeshRenderer == null )
                return;

            if( animOwner.GameObject.MeshRenderer.Model == null )
                return;

            //idle..
            if( string.IsNullOrEmpty( Pattern.AnimIdle ) == false )
            {
                // Idle is looped; its weight is set every update in OnUpdateAlways rather than
                // played once.
                animIdle_ = CreateAnimController( Pattern.AnimIdle, DEFAULT_ANIM_WEIGHT_SPEED, true );
            }

            //activate..
            if( string.IsNullOrEmpty( Pattern.AnimActivate ) == false )
            {
                // Activate is a one-shot clip, started from OnActivate.
                animActivate_ = CreateAnimController( Pattern.AnimActivate, DEFAULT_ANIM_WEIGHT_SPEED, false );
            }

            //deactivate..
            if( string.IsNullOrEmpty( Pattern.AnimDeactivate ) == false )
            {
                animDeactivate_ = CreateAnimController( Pattern.AnimDeactivate, DEFAULT_ANIM_WEIGHT_SPEED, false );
            }

            //shoot..
            if( string.IsNullOrEmpty( Pattern.AnimShotStart ) == false )
            {
                // Shot start is a one-shot clip; while its weight is above 0 the shot loop is held
                // at 0.
                animShotStart_ = CreateAnimController( Pattern.AnimShotStart, DEFAULT_ANIM_WEIGHT_SPEED, false );
            }
            if( string.IsNullOrEmpty( Pattern.AnimShotLoop ) == false )
            {
                // The shot loop is looped and weight-driven, like idle.
                animShotLoop_ = CreateAnimController( Pattern.AnimShotLoop, DEFAULT_ANIM_WEIGHT_SPEED, true );
            }
            if( string.IsNullOrEmpty( Pattern.AnimShotEnd ) == false )
            {
                // Shot end is a one-shot clip, started from StopShooting.
                animShotEnd_ = CreateAnimController( Pattern.AnimShotEnd, DEFAULT_ANIM_WEIGHT_SPEED, false );
            }
        }

        private void RemoveAllAnimControllers()
        {
            animIdle_ = null;
            animActivate_ = null;
            animDeactivate_ = null;
			animShotStart_ = null;
			animShotLoop_ = null;
			animShotEnd_ = null;
		}

		//------------------------------------------------------------------------------------------
		//-- Animation management methods.
		//------------------------------------------------------------------------------------------

		public WeightAnimationController CreateAnimController( String name, float weightSpeed, bool looped )
        {
            // This uses Owner.GameObject directly with no null checks, so it relies on the checks
            // made in InitializeAnimControllers.
            return AnimationHelpers.CreateWeightAnimationController( name, Owner.GameObject.RiggedObject, Owner.GameObject.Name, true, weightSpeed, looped,
                DEFAULT_ANIM_PLAY_ONCE_ATTACK_FACTOR, DEFAULT_ANIM_PLAY_ONCE_RELEASE_FACTOR );
        }

        //------------------------------------------------------------------------------------------
        //-- Operational methods.
        //------------------------------------------------------------------------------------------

        public override void OnActivate()
        {
            base.OnActivate();

            // Played once in the owner's world. While its weight is above 0, idle is held at 0.
            if( animActivate_ != null )
                animActivate_.PlayOnce( Owner.GameWorld );
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            // Same pattern as activate: while the deactivate clip has weight, idle is held at 0.
            if( animDeactivate_ != null )
                animDeactivate_.PlayOnce( Owner.GameWorld );
        }

        public override bool StartShooting()
        {
            bool isSuccessfull = base.StartShooting();
            // No start animation plays when the base class refuses to start shooting.
            if( isSuccessfull == false )
                return false;

            if( animShotStart_ != null )
                animShotStart_.PlayOnce( Owner.GameWorld );

            return isSuccessfull;
        }

        public override void StopShooting()
        {
            base.StopShooting();

            // IsAbleToShoot is checked after the base stop. For example, in the missile launcher
            // an empty magazine makes it false, so no end animation plays.
            if( IsAbleToShoot() && animShotEnd_ != null )
                animShotEnd_.PlayOnce( Owner.GameWorld );
        }

        //------------------------------------------------------------------------------------------
        //-- Events.
        //------------------------------------------------------------------------------------------

        public override void OnUpdateAlways( UpdateEventArgs e )
        {
            // The base update runs before the MobileTower check below, so it happens even for an
            // inactive tower weapon.
            base.OnUpdateAlways( e );

            //a mobile tower updates only the animations of its active weapon.
            if( ( Owner is MobileTower ) && ( ParentSlot.GetActiveWeapon() != this ) )
                return;

            //update all controllers..
            if( animIdle_ != null )
                animIdle_.Update( e );

            // All controllers are advanced before the weights below are set. A weight set in this
            // call therefore takes effect from the next Update.
            if( animActivate_ != null )
                animActivate_.Update( e );

            if( animDeactivate_ != null )
                animDeactivate_.Update( e );

            if( animShotStart_ != null )
                animShotStart_.Update( e );

            if( animShotLoop_ != null )
                animShotLoop_.Update( e );

            if( animShotEnd_ != null )
                animShotEnd_.Update( e );

            //set parameters (run-time only)..
            if( animIdle_ != null )
            {
                //conditions..
                bool isActivating = ( animActivate_ != null && animActivate_.DynaWeight.GetValue() > 0 );
                // Example: the weapon is active and the activate weight is 0.3, so isActivating is
                // true and the idle target becomes 0. Once that weight falls to 0, idle is set to
                // 1.
                bool isDeactivating = ( animDeactivate_ != null && animDeactivate_.DynaWeight.GetValue() > 0 );
                bool isFinallyAllowed = IsActive() && ( isActivating == false ) && ( isDeactivating == false );

                //set..
                animIdle_.DynaWeight.SetValue( isFinallyAllowed ? 1.0f : 0.0f );
            }

            //loop shoot (idle)..
            if( animShotLoop_ != null )
            {
                //conditions..
                bool isStartPlaying = ( animShotStart_ != null && animShotStart_.DynaWeight.GetValue() > 0 );
                bool isEndPlaying = ( animShotEnd_ != null && animShotEnd_.DynaWeight.GetValue() > 0 );
                // The loop gets weight 1 only while the weapon is active and shooting, and neither
                // the start nor the end clip has weight. Any of those conditions failing sets it
                // to 0.
                bool isFinallyAllowed = ( IsActive() == true ) && ( IsShooting == true ) && ( isStartPlaying == false ) && ( isEndPlaying == false );

                //set..
                animShotLoop_.DynaWeight.SetValue( isFinallyAllowed ? 1.0f : 0.0f );
            }
        }

    } //class

}
