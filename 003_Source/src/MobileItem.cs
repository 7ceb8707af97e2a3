/*
 * Runs a placeable item through its whole lifecycle: it is built or picked up into the hand,
 * dropped at a position, optionally installed in an upgrade slot, and finally destroyed.
 * SetVisibilityState sets targets for four DynamicFloat values, which cover the focus dissolve,
 * the focus emissive and the two marker dissolves. OnUpdate advances those values each frame, and
 * UpdateMarkersParams pushes them to the range markers. The build and move callbacks change the
 * visibility state and the gameplay state together. Installing in or removing from a slot always
 * ends in RefreshParameters, so the BoostHp bonuses are applied or dropped straight away.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Engine;
using Engine.FileSystem;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Utils;
using System.Collections.Generic;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem
{
	/// <summary>
	/// Subclasses provide the safe distance, the shown weapon ranges and the ghost collision mask;
	/// the code here reads the first three only to size the range markers in SetVisibilityState.
	/// </summary>
	[GameObjectComponent]
	public abstract class MobileItem : PatternOwner
    {
        //--------------------------------------------
        //types
        public enum VisibilityState
        {
            /// <summary>
            /// In SetVisibilityState each value maps to a focus dissolve target and two marker
            /// dissolve values; for example, VisibleInHandCannotPut gives focus dissolve 0.75 and
            /// switches the build marker to the unavailable color.
            /// </summary>
            Hidden,
            VisibleFull,
            VisiblePreFocused,
            VisibleFocused,
            VisibleInHand,
            VisibleInHandCannotPut,    
            
        }
        
        //----------------------------------------
        PowerDefinition powerDefinition_;

        /// <summary>
        /// Starts as Hidden; OnUpdate compares against Hidden so that a dying item calls
        /// SetVisibilityState only once rather than every frame.
        /// </summary>
        VisibilityState visibilityState_ = VisibilityState.Hidden;
		/// <summary>
		/// Targets for these four values are set in SetVisibilityState and advanced in OnUpdate;
		/// InitializeLate starts each at 0 with a linear rate of 4.
		/// </summary>
		DynamicFloat focusDissolve_ = new DynamicFloat();
		DynamicFloat focusEmissive_ = new DynamicFloat();
		DynamicFloat markersDissolveBuild_ = new DynamicFloat();
		DynamicFloat markersDissolveWeapon_ = new DynamicFloat();
        /// <summary>
        /// Seconds spent in VisiblePreFocused; every SetVisibilityState call resets it to 0, so
        /// each new pre-focus period starts counting from zero.
        /// </summary>
        float preFocusTimer_ = 0;

        /// <summary>
        /// A non-null value means the item is currently installed; SafeInstallInSlot and
        /// SafeUninstallFromSlot are the only code here that changes it.
        /// </summary>
        UpgradeSlot upgradeSlot_;
        /// <summary>
        /// Pending slot that InitializeLate installs once and then clears.
        /// </summary>
        UpgradeSlot upgradeSlotInitial_;

        //---------------------
        [NonSerializable]
		[Browsable(false)]
        internal abstract float SafeDistance {get;}
        
		[NonSerializable]
		[Browsable(false)]
        internal abstract float WeaponRangeToShow {get;}
        
		[NonSerializable]
		[Browsable(false)]
        internal abstract float WeaponMinRangeToShow {get;}
        
		[NonSerializable]
		[Browsable(false)]
		internal abstract ElrelinCollisionCategories GhostCollisionMask { get; }

		internal abstract bool IsUsingUpgradeSlots();
        //----------------------------------------------
        [NonSerializable]
		[Browsable(false)]
        public PowerDefinition PowerDefinition
        {
            get
            {
                return powerDefinition_;
            }
            set
            {
                powerDefinition_ = value;
            }
        }

        //----------------------------

        internal UpgradeSlot GetUpgradeSlot()
        {
            return upgradeSlot_;
        }

        /// <summary>
        /// Only stores the slot; it takes effect only if this is called before InitializeLate runs.
        /// </summary>
        internal void SetInitialUpgradeSlot(UpgradeSlot slot)
        {
            upgradeSlotInitial_ = slot;
        }

        internal bool IsInUpgradeSlot()
        {
            return (upgradeSlot_ != null);
        }

        /// <summary>
        /// True only while the item is installed and its state is Default or Dying, so an item that
        /// is installed but held in hand or in inventory counts as not working; TurretAnimationsFsm
        /// polls this to pick the upgraded or the standard animations.
        /// </summary>
        internal bool IsWorkingInUpgradeSlot()
        {
            if (upgradeSlot_ == null)
                return false;
            switch (GetGameplayState())
            {
                case GameplayStatesUser.GameplayStates.Default:
                case GameplayStatesUser.GameplayStates.Dying:
                    return true;
            }
            return false;
        }


        //-------------
        public override float MaxLifePoints
        {
            get
            {
                // A BoostHp slot triples the base maximum, so a base of 200 becomes 600; any other
                // slot type, or no slot, leaves it unchanged.
                float mult = 1.0f;
                UpgradeSlot slot = GetUpgradeSlot();
                if (slot != null)
                {
                    if (slot.ObjType == UpgradeSlot.ObjectType.BoostHp)
                        mult = 3.0f;
                }

                return base.MaxLifePoints * mult;
            }
        }

        protected override float GetLifePointsRegeneration()
        {
            // A BoostHp slot adds a flat 10 on top of the base regeneration.
            float boost = 0;
            UpgradeSlot slot = GetUpgradeSlot();
            if (slot != null)
            {
                if (slot.ObjType == UpgradeSlot.ObjectType.BoostHp)
                    boost = 10;
            }

            return base.GetLifePointsRegeneration() + boost;
        }

        //---------------------------------------------
        //---------------------------------------------
        protected override void InitializeEarly(LoadEventArgs e)
        {
            base.InitializeEarly(e);
            // Registers the four sound keys that PlaySound uses in the build and move callbacks
            // below.
            InitSound("item_create", "sounds\\turrets\\tower_create.wav", 10.0f, 1.0f);
            InitSound("item_create_cancel", "sounds\\turrets\\tower_put_fail.wav", 10.0f, 1.0f);
            InitSound("item_throw", "sounds\\turrets\\tower_put.wav", 10.0f, 1.0f);
            InitSound("item_pickup", "sounds\\turrets\\tower_pickup.wav", 10.0f, 1.0f);
        }
        
        protected override void InitializeLate()
        {
            // Set before the base call, so the base initialization already sees springy rotation
            // enabled.
            EnableSpringyRotation = true;
            
            base.InitializeLate();

            InitMarker(MarkersOwner.MarkerType.BuildRange, true);
            InitMarker(MarkersOwner.MarkerType.WeaponRange, true);
			// The min-range marker is created only for a MobileTower whose pattern has
			// ShowsMinRange set, but later code sets the size, dissolve and visibility of
			// WeaponMinRange for every item.
			MobileTower mobTower = this as MobileTower;
			if (mobTower != null && mobTower.GetPattern().ShowsMinRange)
			{
				InitMarker(MarkersOwner.MarkerType.WeaponMinRange, true);
            }
            //-----------
            InitWeapons();

            SetSpringyParams(SpringyFlags.Rotation, 40, 5, 0.2f, true);

            // Each value gets SetValue followed by Reset, the same pair SetVisibilityState uses
            // when immediately is true, so all four start at 0 with no fade.
            focusDissolve_.InitializeLinear(4.0f);
            focusDissolve_.SetValue(0);
            focusDissolve_.Reset();

            focusEmissive_.InitializeLinear(4.0f);
            focusEmissive_.SetValue(0);
            focusEmissive_.Reset();

            markersDissolveBuild_.InitializeLinear(4.0f);
            markersDissolveBuild_.SetValue(0);
            markersDissolveBuild_.Reset();

            markersDissolveWeapon_.InitializeLinear(4.0f);
            markersDissolveWeapon_.SetValue(0);
            markersDissolveWeapon_.Reset();

            //----------
            var sine = GameObject.Components.TryGetItemOfType<SineComponent>();
            // Turns off position bobbing and gives each axis a linear rotation at a random speed;
            // if getRandom01 returns 0 to 1, then X and Z fall between 0.4 and 0.8 and Y falls
            // between 0.8 and 1.6.
            if (sine != null)
            {
                sine.PosAnimEnabled = false;
                sine.RotAnimEnabled = true;
                sine.RotAnimLinearX = true;
                sine.RotAnimLinearY = true;
                sine.RotAnimLinearZ = true;
                sine.RotSpeedX = 0.4f + 0.4f * Utils.Helpers.getRandom01();
                sine.RotSpeedY = 0.8f + 0.8f * Utils.Helpers.getRandom01();
                sine.RotSpeedZ = 0.4f + 0.4f * Utils.Helpers.getRandom01();
            }

            //---------
            if (upgradeSlotInitial_ != null)
            {   
                // The state is set to Default first, so that after installation
                // IsWorkingInUpgradeSlot already reports true. OnMoveAccept then places the item
                // at the slot's position with no sound, and clearing the pending slot keeps this
                // from running again.
                SetGameplayState(GameplayStatesUser.GameplayStates.Default);
                SafeInstallInSlot(upgradeSlotInitial_);
                OnMoveAccept(upgradeSlotInitial_.GameObject.Position, Vector3.Zero, upgradeSlotInitial_, false, upgradeSlotInitial_);
                upgradeSlotInitial_ = null;
            }
        }

        /// <summary>
        /// Returns true only when the weapon's owner resolves through the wrapper to an
        /// AiUserComponent whose pathfinder selector uses the Bases_Players profile; any null or
        /// different type along the way returns false.
        /// </summary>
        internal bool IsIgnoredByWeaponOwner(Weapon weapon)
        {
            if (weapon.Owner == null)
                return false;

            PotentialAiUserWrapper wrappedOwner = weapon.Owner as PotentialAiUserWrapper;
            if (wrappedOwner == null)
                return false;

            AiUserBase aiUser = wrappedOwner.AiUser;
            if (aiUser == null)
                return false;

            AiUserComponent aiUserComponent = aiUser as AiUserComponent;
            if (aiUserComponent == null)
                return false;

            if (aiUserComponent.TargetsSelectorForPathFinder == null)
                return false;

            if (aiUserComponent.TargetsSelectorForPathFinder.Selector == TargetsSelectorForPathfinder.SelectorProfile.Bases_Players)
                return true;

            return false;
        }

        internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
        {
            // Rejects friendly fire: if the pattern cannot damage friendly units and both sides
            // have the same zombie flag, the hit is ignored before any other check.
            if (weapon.Pattern.CanDamageFriendlyUnits == false && IsZombie == weapon.IsZombie)
                return false;

            if (IsIgnoredByWeaponOwner(weapon))
                return false;

            return base.OnDamageByWeapon(weapon, damage, isPowerShot, isElementalDamage);
        }

        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            // Handles death only from Default, so an item in hand, in inventory or already dying
            // ignores a zero life value, and the death steps run once.
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                return;


            base.OnLifePointsReachesZero(e);

            // Clears focus and leaves the slot before switching to Dying; through
            // RefreshParameters this also drops any BoostHp bonus from the maximum.
            SetInteractiveFocus(false);
            SafeUninstallFromSlot();

            SetGameplayState(GameplayStatesUser.GameplayStates.Dying);
            if (LevelMgr.GsLogger != null)
			{
                LevelMgr.GsLogger.LogMobileItemEvent(this, GameplaySessionLogger.GSActionMobileItemEvent.ActionType.Destroyed);
            }

			RiseCheckEndLevelEvent();
        }

        internal override void SetInteractiveFocus(bool focus)
        {
            base.SetInteractiveFocus(focus);
            // Clears the turret info target on every call; it is set again below only when
            // focusing an item that is in Default.
            LevelMgr.UiWrapper.Hud.TurretInfoMarker.SetInfoTarget(null);

            if (GameObject == null)
                return;

            if (GameObject.MeshRenderer == null)
                return;

            // A dying or dead item keeps its current visibility; OnUpdate hides it.
            if (IsDyingOrDead == true)
                return;

            if (focus)
            {
                // Focusing goes to VisiblePreFocused first; OnUpdate promotes the item to
                // VisibleFocused once the pre-focus timer runs out.
                SetVisibilityState(VisibilityState.VisiblePreFocused, false);

                if (GetGameplayState() == GameplayStatesUser.GameplayStates.Default)
                {
                    LevelMgr.UiWrapper.Hud.TurretInfoMarker.SetInfoTarget(this);
                }
            }
            else
            {
                SetVisibilityState(VisibilityState.VisibleFull, false);
            }
        }



        /// <summary>
        /// Sets new targets for the dissolve values, marker color and marker sizes; the values only
        /// move when OnUpdate runs, unless immediately is true.
        /// </summary>
        void SetVisibilityState(VisibilityState visibilityState, bool immediately)
        {
            if (GameObject == null)
                return;

            if (GameObject.MeshRenderer == null)
                return;
           
            visibilityState_ = visibilityState;
            preFocusTimer_ = 0;

            // A value of 1 means fully dissolved; UpdateMarkersParams hides a marker at 0.999 or
            // above, so any state that keeps 1 hides that marker.
            float markerBuildDissolve = 1;
            float markerWeaponDissolve = 1;

            switch (visibilityState)
            {
                case VisibilityState.Hidden:
                    focusDissolve_.SetValue(0);
                    markerBuildDissolve = 1;
                    markerWeaponDissolve = 1;
                    break;

                case VisibilityState.VisibleFull:
                    focusDissolve_.SetValue(0);
                    markerBuildDissolve = 1;
                    markerWeaponDissolve = 1;
                    break;

                // Pre-focus partly fades in the weapon range at 0.7 while the build range stays
                // hidden.
                case VisibilityState.VisiblePreFocused:
                    focusDissolve_.SetValue(0);
                    markerBuildDissolve = 1;
                    markerWeaponDissolve = 0.7f;
                    break;

                case VisibilityState.VisibleFocused:
                    focusDissolve_.SetValue(0.3f);
                    markerBuildDissolve = 0;
                    markerWeaponDissolve = 0;
                    break;

                case VisibilityState.VisibleInHand:
                    focusDissolve_.SetValue(0.3f);
                    markerBuildDissolve = 0;
                    markerWeaponDissolve = 0;
                    break;
                
                case VisibilityState.VisibleInHandCannotPut:
                    focusDissolve_.SetValue(0.75f);
                    markerBuildDissolve = 0;
                    markerWeaponDissolve = 0;
                    break;
            }

            // Emissive glow is on only in VisibleFocused, and every other state turns it off.
            if (visibilityState == VisibilityState.VisibleFocused)
                focusEmissive_.SetValue(1);
            else
                focusEmissive_.SetValue(0);

            markersDissolveBuild_.SetValue(markerBuildDissolve);
            markersDissolveWeapon_.SetValue(markerWeaponDissolve);

            // Only VisibleInHandCannotPut uses the unavailable build marker color; every other
            // state uses the available one.
            bool isAvailableState = (visibilityState != VisibilityState.VisibleInHandCannotPut);
			SetMarkerColor(MarkersOwner.MarkerType.BuildRange, isAvailableState ? GameModel.ConfigRaw.GetColorsSettings().MarkerBuildColorAvailable : GameModel.ConfigRaw.GetColorsSettings().MarkerBuildColorUnavailable);
            // The build radius adds SafeDistance to the body radius; a radius of 1.5 with a safe
            // distance of 2 gives a marker of 3.5.
            SetMarkerSize(MarkersOwner.MarkerType.BuildRange, Pattern.RigidBodyRadius + SafeDistance, false);
            SetMarkerSize(MarkersOwner.MarkerType.WeaponRange, WeaponRangeToShow, false);
            SetMarkerSize(MarkersOwner.MarkerType.WeaponMinRange, WeaponMinRangeToShow, false);

            // Snaps all four values to their targets and applies them to the markers in the same
            // call, without waiting for OnUpdate.
            if (immediately)
            {
                focusDissolve_.Reset();
                focusEmissive_.Reset();
                markersDissolveBuild_.Reset();
                markersDissolveWeapon_.Reset();
                UpdateMarkersParams();
            }
        }

        /// <summary>
        /// Reaching the dead level also forces the Dying state, even when death did not start in
        /// OnLifePointsReachesZero.
        /// </summary>
        protected override void OnDeadLevelReached()
        {
            base.OnDeadLevelReached();
            SetGameplayState(GameplayStatesUser.GameplayStates.Dying);

        }


        
        //---------------------------------------------
        
        protected override void OnUpdate(UpdateEventArgs e)
        {
            // When this returns true, the whole update is skipped, including the base update and
            // all fades.
            if (UseStrongStateOptimisation())
                return;

			//------ BY PARENT
			base.OnUpdate(e);
            //------

            if (IsPassive == true)
                return;

            // A dying item starts fading out to Hidden, and the fades below still advance so the
            // markers can dissolve.
            if (IsDyingOrDead || IsPassive)
            {
                if (visibilityState_ != VisibilityState.Hidden)
                    SetVisibilityState(VisibilityState.Hidden, false);
            }

            // Moves each value toward its target by this frame's time step, then applies the
            // results to the markers.
            focusDissolve_.Update(e.TimeStep);
            focusEmissive_.Update(e.TimeStep);
            markersDissolveBuild_.Update(e.TimeStep);
            markersDissolveWeapon_.Update(e.TimeStep);
            UpdateMarkersParams();


            // Dying or passive items stop here, so they never enter the focused state.
            if (IsDyingOrDead || IsPassive)
                return;

            // After more than TOWERS_PRE_FOCUS_TIMER seconds in pre-focus, the item switches to
            // VisibleFocused, which also resets the timer.
            if (visibilityState_ == VisibilityState.VisiblePreFocused)
            {
                preFocusTimer_ += e.TimeStep;
                if (preFocusTimer_ > GlobalConfig.TOWERS_PRE_FOCUS_TIMER
                    && IsDyingOrDead == false)
                {
                    SetVisibilityState(VisibilityState.VisibleFocused, false);
                }
            }
        }

        /// <summary>
        /// Copies the current dissolve values to the markers; the weapon range and min-range
        /// markers share one value.
        /// </summary>
        void UpdateMarkersParams()
        {
            float dissolveBuild = markersDissolveBuild_.GetValue();
            float dissolveWeapon = markersDissolveWeapon_.GetValue();
			SetMarkerDissolve(MarkersOwner.MarkerType.BuildRange, dissolveBuild);
			SetMarkerDissolve(MarkersOwner.MarkerType.WeaponRange, dissolveWeapon);
			SetMarkerDissolve(MarkersOwner.MarkerType.WeaponMinRange, dissolveWeapon);

			// A marker counts as hidden at 0.999 or above, not only at exactly 1, because the
			// value only approaches its target frame by frame.
			bool showMarkerBuild = dissolveBuild >= 0.999F ? false : true;
			bool showMarkerWeapon = dissolveWeapon >= 0.999F ? false : true;
			// The build range marker also requires IsCheckingPlaceToDrop to return true;
			// subclasses can return false to keep it hidden.
			showMarkerBuild = showMarkerBuild && IsCheckingPlaceToDrop();

			SetMarkerVisible(MarkersOwner.MarkerType.BuildRange, showMarkerBuild);
			SetMarkerVisible(MarkersOwner.MarkerType.WeaponRange, showMarkerWeapon);
			SetMarkerVisible(MarkersOwner.MarkerType.WeaponMinRange, showMarkerWeapon);
        }
		//---------------
		// API
		internal virtual void InitAdditionalComponents(List<Engine.ObjectSystem.Component> componentsList)
		{
		}

		/// <summary>
		/// Starts a new build: the item begins in hand at full life, shown as not placeable until
		/// UpdateVisibility reports a valid spot.
		/// </summary>
		internal virtual void OnBuildInit(string patternName)
		{
            PlaySound("item_create");
            SetVisibilityState(VisibilityState.VisibleInHandCannotPut, false);
            SetMarkerSize(MarkersOwner.MarkerType.WeaponRange, WeaponRangeToShow, true);
            SetMarkerSize(MarkersOwner.MarkerType.WeaponMinRange, WeaponMinRangeToShow, true);
            SetFullLifePoints();
            SetGameplayState(GameplayStatesUser.GameplayStates.InHand);
		}

        /// <summary>
        /// Cancels a build: hides the item at once, returns it to inventory and leaves any slot.
        /// </summary>
        internal void OnBuildCancel()
        {
            PlaySound("item_create_cancel");
            SetVisibilityState(VisibilityState.Hidden, true);
            SetGameplayState(GameplayStatesUser.GameplayStates.InInventory);
            SafeUninstallFromSlot();
        }

        /// <summary>
        /// Picks up an existing item: it goes into the hand shown as not placeable, and the info
        /// marker is cleared.
        /// </summary>
        internal virtual void OnMoveInit()
        {
            PlaySound("item_pickup");
            SetVisibilityState(VisibilityState.VisibleInHandCannotPut, false);
            SetGameplayState(GameplayStatesUser.GameplayStates.InHand);
            LevelMgr.UiWrapper.Hud.TurretInfoMarker.SetInfoTarget(null);
        }

        /// <summary>
        /// Drops the item at towerPos with full visibility and the Default state, and makes its
        /// rigid body static.
        /// </summary>
        internal virtual void OnMoveAccept(Vector3 towerPos, Vector3 vShootingDir, UpgradeSlot slot, bool playSounds, DestroyableComponent holder)
        {
            if (playSounds)
            {
                PlaySound("item_throw");
            }
			SetVisibilityState(VisibilityState.VisibleFull, false);
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);
            SetPhysicsPosition(towerPos);
            MakeRigidBodyStatic();
        }

        /// <summary>
        /// Called while the item is held: VisibleInHand when it can be dropped,
        /// VisibleInHandCannotPut when it cannot.
        /// </summary>
        internal void UpdateVisibility(bool isAbleToDropTower)
        {
            this.SetVisibilityState(isAbleToDropTower ? MobileItem.VisibilityState.VisibleInHand : MobileItem.VisibilityState.VisibleInHandCannotPut, false);
        }

        protected override bool IsUsingPotentialAi()
        {
            return true;
        }

        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            return false;
        }
        //----------------------

        internal void SafeInstallInSlot(UpgradeSlot slot)
        {
            // Leaves any current slot first, so the item is never in two slots; passing null just
            // uninstalls. RefreshParameters runs in every case.
            if (upgradeSlot_ != null)
            {
                SafeUninstallFromSlot();
            }

            upgradeSlot_ = slot;
            if (upgradeSlot_ != null)
            {
                slot.InstallItem(this);
            }

            RefreshParameters();
        }

        internal void SafeUninstallFromSlot()
        {
            if (upgradeSlot_ != null)
            {
                // The slot is told to release the item before the reference is cleared.
                upgradeSlot_.UninstallItem();
                upgradeSlot_ = null;
            }

            RefreshParameters();
        }

        /// <summary>
        /// Reapplies the slot-dependent maximum life, then lets the primary weapon's active weapon
        /// refresh itself; a missing slot or weapon stops after the life update.
        /// </summary>
        void RefreshParameters()
        {
            LifePoints.ChangeMaxValue(MaxLifePoints);
            if (WeaponSlotPrimary == null)
                return;

            if (WeaponSlotPrimary.GetActiveWeapon() == null)
                return;

            WeaponSlotPrimary.GetActiveWeapon().RefreshParameters();
        }

        internal override string GetDebugLabel()
        {
            string baseLabel = base.GetDebugLabel();
            // Adds the slot's object name, or None when not installed.
            baseLabel += "\nUp.Slot: " + ((upgradeSlot_ != null) ? upgradeSlot_.GameObject.Name : "None");
            return baseLabel;
        }
        //----------------

        protected override void OnChangeGameplayState(GameplayStatesUser.GameplayStates prevState, GameplayStatesUser.GameplayStates newState)
        {
            base.OnChangeGameplayState(prevState, newState);

            // On ReadyToReuse, all three markers are hidden at once, without waiting for a fade.
            if (newState == GameplayStatesUser.GameplayStates.ReadyToReuse)
            {
                SetMarkerVisible(MarkersOwner.MarkerType.BuildRange, false);
                SetMarkerVisible(MarkersOwner.MarkerType.WeaponRange, false);
                SetMarkerVisible(MarkersOwner.MarkerType.WeaponMinRange, false);
            }
        }

        /// <summary>
        /// Default is true, so the build range marker can show; subclasses may override it.
        /// </summary>
        public virtual bool IsCheckingPlaceToDrop()
		{
			return true;
		}
	}
}
