/*
 * Runs a state machine with four states: Idle, BuildingTower, MovingTower and Hacking. Building
 * takes a pooled item for a power slot into the owner's hands. Moving picks up the nearest built
 * item within reach. Hacking, which only an NPC owner can do, counts time near a base until a
 * limit is reached. OnUpdate either keeps the carried item in front of the owner and works out
 * where it could be dropped, or advances the hack. StartShooting puts the item down, and
 * OnCancelAction, owner death and deactivation undo whatever is in progress. ResetCarrying and
 * ResetHacking are the only methods that return the state to Idle.
 */
using System;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponControllers;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.Weapons
{
    /// <summary>
    /// The hero's special weapon: builds turrets and traps taken from the reusable items pool,
    /// carries and moves the built items, and hacks infected bases.
    /// </summary>
    public class WeaponBuilder : Weapon
    {
        #region Types

        /// <summary>
        /// What the builder is busy with.
        /// </summary>
        public enum WorkState
        {
            Idle,
            BuildingTower,
            MovingTower,
            Hacking,
        }

        #endregion

        #region Private member data

        /// <summary>
        /// The carry fields below only hold meaning while the state is BuildingTower or
        /// MovingTower, and the hack fields only while it is Hacking.
        /// </summary>
        WorkState workState_ = WorkState.Idle;

        // item in hand (being built or moved)
        MobileItem mobileItem_;
        /// <summary>
        /// This is the slot that gets paid for when a built item is put down. It is set only by
        /// ActionBuildInit and cleared by ResetCarrying.
        /// </summary>
        PowerEquipmentSlot buildPowerSlot_;
        /// <summary>
        /// UpdateCarriedItem recomputes the drop position, drop slot and drop flag on every update,
        /// and again right before each put-down.
        /// </summary>
        Vector3 dropPosition_ = Vector3.Zero;
        UpgradeSlot dropSlot_;
        bool isAbleToDrop_;

        // where a moved item was taken from (to put it back on cancel)
        Vector3 moveOriginPosition_ = Vector3.Zero;
        /// <summary>
        /// ResetCarrying clears this slot but not moveOriginPosition_, so ActionMoveCancel reads
        /// both of them before it resets.
        /// </summary>
        UpgradeSlot moveOriginSlot_;

        // hacking
        Cocon hackTarget_;
        /// <summary>
        /// Counts up from 0 by each update's time step while hacking.
        /// </summary>
        float hackTimer_;

        #endregion

        public WeaponBuilder(PTurretsBuilder pattern, WeaponOwner owner, WeaponSlot parentSlot, WeaponController controller)
            : base(pattern, owner, parentSlot, controller)
        {
        }

        #region Properties and queries

        /// <summary>
        /// Gets the current work state.
        /// </summary>
        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public WorkState WorkStateProp
        {
            get { return workState_; }
        }

        public bool IsHacking()
        {
            return workState_ == WorkState.Hacking;
        }

        public Cocon GetHackTarget()
        {
            return hackTarget_;
        }

        /// <summary>
        /// Gets the time spent hacking the current target.
        /// </summary>
        public float GetHackTimer()
        {
            return hackTimer_;
        }

        public bool IsCarrying()
        {
            // Both an item and a carrying state are required.
            return mobileItem_ != null && (workState_ == WorkState.BuildingTower || workState_ == WorkState.MovingTower);
        }

        public MobileItem GetMobileItem()
        {
            return mobileItem_;
        }

        public bool IsBuildingTurret()
        {
            return workState_ == WorkState.BuildingTower;
        }

        /// <summary>
        /// Queries whether the item being built can still be paid for.
        /// </summary>
        public bool IsAbleToBuildCurrentItem()
        {
            if (workState_ != WorkState.BuildingTower || buildPowerSlot_ == null)
                return false;

            // ActionBuildAccept calls this again at put-down, so passing the check in
            // ActionBuildInit is not enough to complete a build.
            return buildPowerSlot_.IsAvailableForBuy(Owner.LevelMgr);
        }

        /// <summary>
        /// Gets the owner's speed factor: carrying an item slows the owner down.
        /// </summary>
        public float GetCarryingSpeedModifier()
        {
            return IsCarrying() ? GlobalConfig.TRANSPORT_ITEM_SPEED_MULTIPLER : 1.0f;
        }

        public override float GetEffectiveRange()
        {
            return GlobalConfig.INTERACTIVE_ROD_RANGE;
        }

        #endregion

        protected override void InitWeaponGameObject()
        {
        }

        #region Shooting

        /// <summary>
        /// The trigger puts down the carried item (building or moving); returns whether the builder took the press.
        /// </summary>
        public override bool StartShooting()
        {
            // In Hacking the press is swallowed without any action. In Idle it returns false, so
            // the press is left to the caller.
            switch (workState_)
            {
                case WorkState.BuildingTower:
                    // The result of base.StartShooting is ignored, and the press always counts as
                    // taken in the carrying states.
                    base.StartShooting();
                    ActionBuildAccept();
                    return true;

                case WorkState.MovingTower:
                    base.StartShooting();
                    ActionMoveAccept();
                    return true;

                case WorkState.Hacking:
                    return true;
            }

            return false;
        }

        #endregion

        #region Building

        /// <summary>
        /// Takes an item of the power slot's pattern from the reusable pool into the owner's hands.
        /// The cost is charged when the item is put down.
        /// </summary>
        public bool ActionBuildInit(PowerEquipmentSlot powSlot)
        {
            if (powSlot == null)
                return false;

            // A new build request made while building swaps the held item. The old item goes back
            // through ActionBuildCancel, which leaves the state Idle. Moving or hacking blocks the
            // request.
            if (workState_ == WorkState.BuildingTower)
                ActionBuildCancel();

            if (workState_ != WorkState.Idle)
                return false;

            // Availability is only checked here. ActionBuildAccept charges the cost once the item
            // is placed.
            if (!powSlot.IsAvailableForBuy(Owner.LevelMgr))
                return false;

            PowerDefinition powerDef = GameModel.FindPowerDefinition(powSlot.ObjectType);
            if (powerDef == null || string.IsNullOrEmpty(powerDef.PatternName))
                return false;

            PMobileItem pattern = GameModel.GetCharacterPattern(powerDef.PatternName, false) as PMobileItem;
            if (pattern == null)
                return false;

            MobileItem item = ReusableObjectsManager.FindReusableMobileItem<MobileItem>(Owner.GameWorld, pattern);
            // An empty pool leaves the builder Idle and holding nothing.
            if (item == null)
            {
                Console.WriteLine("WARNING: WeaponBuilder - no reusable item left for pattern: " + pattern.PatternName);
                return false;
            }

            item.PowerDefinition = powerDef;
            item.OnBuildInit(pattern.PatternName);

            mobileItem_ = item;
            buildPowerSlot_ = powSlot;
            workState_ = WorkState.BuildingTower;

            // Places the item and computes its drop spot immediately, without waiting for the next
            // OnUpdate.
            UpdateCarriedItem();

            return true;
        }

        /// <summary>
        /// Gives the item being built back to the pool.
        /// </summary>
        public void ActionBuildCancel()
        {
            if (workState_ != WorkState.BuildingTower)
                return;

            if (mobileItem_ != null)
                mobileItem_.OnBuildCancel();

            ResetCarrying();
        }

        private void ActionBuildAccept()
        {
            // If the slot can no longer be paid for, the item goes back to the pool rather than
            // being placed.
            if (!IsAbleToBuildCurrentItem())
            {
                ActionBuildCancel();
                return;
            }

            UpdateCarriedItem();
            // A blocked spot keeps the item in hand and the state in BuildingTower, so the owner
            // can try again from somewhere else.
            if (!isAbleToDrop_)
            {
                Owner.PlaySound("tower_throw_failed");
                return;
            }

            // The slot and item are saved to locals because PutDownCarriedItem clears the fields
            // through ResetCarrying.
            PowerEquipmentSlot powSlot = buildPowerSlot_;
            MobileItem item = mobileItem_;

            PutDownCarriedItem(true);

            // An NPC owner pays through BuyPower, and any other owner pays through the slot's
            // BuyInLevel.
            NPCController npc = Owner as NPCController;
            if (npc != null)
                npc.BuyPower(powSlot);
            else
                powSlot.BuyInLevel(Owner.LevelMgr);

            if (Owner.LevelMgr != null && Owner.LevelMgr.GsLogger != null)
                Owner.LevelMgr.GsLogger.LogMobileItemEvent(item, GameplaySessionLogger.GSActionMobileItemEvent.ActionType.Created);
        }

        #endregion

        #region Moving

        /// <summary>
        /// Manipulation: picks up the nearest built item in reach, else starts hacking the nearest base that allows it.
        /// </summary>
        public void ActionManipulateInit()
        {
            if (workState_ != WorkState.Idle)
                return;

            if (!IsAbleToShoot())
                return;

            // An item within reach takes priority over a base to hack.
            MobileItem item = FindItemToMove();
            if (item != null)
            {
                ActionMoveInit(item);
                return;
            }

            Cocon cocon = FindCoconToHack();
            if (cocon != null)
                ActionHackInit(cocon);
        }

        private void ActionMoveInit(MobileItem item)
        {
            // The origin is saved before the item leaves its slot, so ActionMoveCancel can put it
            // back there.
            moveOriginPosition_ = item.GameObject.Position;
            moveOriginSlot_ = item.GetUpgradeSlot();

            item.SafeUninstallFromSlot();
            item.OnMoveInit();

            mobileItem_ = item;
            workState_ = WorkState.MovingTower;

            UpdateCarriedItem();
        }

        /// <summary>
        /// Puts the moved item down in front of the owner (or into the upgrade slot there).
        /// </summary>
        public void ActionMoveAccept()
        {
            if (workState_ != WorkState.MovingTower)
                return;

            UpdateCarriedItem();
            // A blocked spot keeps the item in hand, as it does when building.
            if (!isAbleToDrop_)
            {
                Owner.PlaySound("tower_throw_failed");
                return;
            }

            MobileItem item = mobileItem_;

            PutDownCarriedItem(true);

            NPCController npc = Owner as NPCController;
            // Only a turret move counts for the NPC's HasMovedTurret flag.
            if (npc != null && item is MobileTower)
                npc.HasMovedTurret = true;

            if (Owner.LevelMgr != null && Owner.LevelMgr.GsLogger != null)
                Owner.LevelMgr.GsLogger.LogMobileItemEvent(item, GameplaySessionLogger.GSActionMobileItemEvent.ActionType.Moved);
        }

        private void ActionMoveCancel()
        {
            if (workState_ != WorkState.MovingTower)
                return;

            MobileItem item = mobileItem_;
            UpgradeSlot slot = moveOriginSlot_;
            Vector3 pos = moveOriginPosition_;

            ResetCarrying();

            // ResetCarrying has already run at this point, so the builder is Idle even when no
            // item was held.
            if (item == null)
                return;

            // The item returns to its origin slot only if that slot is free or still holds this
            // item. Otherwise it is set down at the saved position with no slot and a zero
            // direction.
            if (slot != null && (!slot.IsOccupied() || slot.GetInstalledItem() == item))
            {
                item.SafeInstallInSlot(slot);
                pos = slot.GameObject.Position;
            }
            else
            {
                slot = null;
            }

            item.OnMoveAccept(pos, Vector3.Zero, slot, false, (DestroyableComponent)Owner);
        }

        #endregion

        #region Hacking

        private void ActionHackInit(Cocon cocon)
        {
            // Hacking is open only to NPC owners. FindCoconToHack also returns null for any other
            // owner.
            NPCController npc = Owner as NPCController;
            if (npc == null)
                return;

            hackTarget_ = cocon;
            hackTimer_ = 0.0f;
            workState_ = WorkState.Hacking;

            // The level manager records this NPC and base as the current hack. ResetHacking clears
            // that record only while it still names this base.
            Owner.LevelMgr.SetHackTarget(npc, cocon);
            cocon.OnHackInit();
        }

        /// <summary>
        /// Stops hacking (the base stays infected).
        /// </summary>
        public void ActionHackCancel()
        {
            if (workState_ != WorkState.Hacking)
                return;

            // The target is kept in a local because ResetHacking clears the field before the base
            // is told.
            Cocon target = hackTarget_;
            ResetHacking();

            if (target != null)
                target.OnHackCancel();
        }

        private void OnHackSuccess()
        {
            Cocon target = hackTarget_;
            ResetHacking();

            if (target != null)
                target.OnHackSuccess();
        }

        private void ResetHacking()
        {
            if (Owner.LevelMgr != null && Owner.LevelMgr.GetHackTarget() == hackTarget_)
                Owner.LevelMgr.SetHackTarget(null, null);

            hackTarget_ = null;
            hackTimer_ = 0.0f;
            workState_ = WorkState.Idle;
        }

        private void UpdateHacking(UpdateEventArgs e)
        {
            // Hacking is cancelled if the base has gone, turned passive or is dying.
            if (hackTarget_ == null || hackTarget_.IsPassive || hackTarget_.IsDyingOrDead)
            {
                ActionHackCancel();
                return;
            }

            // Starting a hack needs the base within INTERACTIVE_ROD_RANGE_HACKING_INNER, as
            // checked in FindCoconToHack. Keeping it going only needs the base within
            // INTERACTIVE_ROD_RANGE_HACKING_OUTER.
            if (GetFlatDistance(hackTarget_) > GlobalConfig.INTERACTIVE_ROD_RANGE_HACKING_OUTER)
            {
                ActionHackCancel();
                return;
            }

            // For example, with a limit of 3 and steps of 0.5, success comes on the sixth update,
            // when the timer reaches 3.0.
            hackTimer_ += e.TimeStep;
            if (hackTimer_ >= GlobalConfig.HACKING_TIME_LIMIT)
                OnHackSuccess();
        }

        #endregion

        #region Cancel and owner events

        /// <summary>
        /// Cancels the current action; returns whether there was one.
        /// </summary>
        public bool OnCancelAction()
        {
            switch (workState_)
            {
                case WorkState.BuildingTower:
                    ActionBuildCancel();
                    return true;

                case WorkState.MovingTower:
                    ActionMoveCancel();
                    return true;

                case WorkState.Hacking:
                    ActionHackCancel();
                    return true;
            }

            return false;
        }

        public void OnOwnerDie()
        {
            OnCancelAction();
        }

        public override void OnDeactivate()
        {
            // Cancelling first returns a held item, or releases a hack target, before the base
            // class deactivates.
            OnCancelAction();

            base.OnDeactivate();
        }

        #endregion

        #region Update

        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            switch (workState_)
            {
                case WorkState.BuildingTower:
                case WorkState.MovingTower:
                    // If shooting becomes impossible, a build returns its item to the pool and a
                    // move puts the item back at its origin.
                    if (!IsAbleToShoot())
                    {
                        OnCancelAction();
                        return;
                    }
                    UpdateCarriedItem();
                    break;

                case WorkState.Hacking:
                    UpdateHacking(e);
                    break;
            }
        }

        /// <summary>
        /// Keeps the carried item in front of the owner and finds where it would be put down.
        /// </summary>
        private void UpdateCarriedItem()
        {
            if (mobileItem_ == null)
                return;

            Vector3 forward = GetOwnerForwardFlat();
            Vector3 ownerPos = Owner.GameObject.Position;

            // The held item floats ahead of the owner and up by the configured offsets. The drop
            // spot uses the same forward distance, but at the owner's height.
            mobileItem_.SetPhysicsPosition(ownerPos + forward * GlobalConfig.MOVE_TOWER_OFFSET_FORWARD + Vector3.UnitY * GlobalConfig.MOVE_TOWER_OFFSET_UP);

            dropPosition_ = ownerPos + forward * GlobalConfig.MOVE_TOWER_OFFSET_FORWARD;
            // Only items that use upgrade slots snap to a slot, namely the nearest free one within
            // TOWER_CENTER_TO_CENTER of the spot.
            dropSlot_ = mobileItem_.IsUsingUpgradeSlots() ? FindFreeUpgradeSlot(dropPosition_) : null;
            if (dropSlot_ != null)
                dropPosition_ = dropSlot_.GameObject.Position;

            isAbleToDrop_ = IsPlaceFree(dropPosition_);
            mobileItem_.UpdateVisibility(isAbleToDrop_);
        }

        private void PutDownCarriedItem(bool playSounds)
        {
            MobileItem item = mobileItem_;
            UpgradeSlot slot = dropSlot_;
            Vector3 pos = dropPosition_;
            Vector3 dir = GetOwnerForwardFlat();

            // The reset happens before the slot install and OnMoveAccept, so the builder is
            // already Idle when those item calls run.
            ResetCarrying();

            if (slot != null)
                item.SafeInstallInSlot(slot);

            item.OnMoveAccept(pos, dir, slot, playSounds, (DestroyableComponent)Owner);
        }

        private void ResetCarrying()
        {
            mobileItem_ = null;
            buildPowerSlot_ = null;
            dropSlot_ = null;
            moveOriginSlot_ = null;
            isAbleToDrop_ = false;
            workState_ = WorkState.Idle;
        }

        #endregion

        #region Helpers

        private Vector3 GetOwnerForwardFlat()
        {
            // The facing is flattened onto the ground. If almost nothing is left, for example when
            // facing straight up, the vector is shorter than 0.001 and +Z is used, which keeps the
            // normalize away from a near-zero vector.
            Vector3 forward = Owner.GameObject.Forward;
            forward.Y = 0.0f;
            if (forward.Length < 0.001f)
                return Vector3.UnitZ;

            forward.Normalize();
            return forward;
        }

        private float GetFlatDistance(DestroyableComponent target)
        {
            // Height is ignored, so an owner standing above or below the target is measured only
            // across the ground.
            Vector3 toTarget = target.GameObject.Position - Owner.GameObject.Position;
            toTarget.Y = 0.0f;
            return toTarget.Length;
        }

        private UpgradeSlot FindFreeUpgradeSlot(Vector3 pos)
        {
            UpgradeSlot best = null;
            // Starting from TOWER_CENTER_TO_CENTER means no slot at or beyond that distance is
            // ever picked. Ties keep the first slot found.
            float bestDistance = GlobalConfig.TOWER_CENTER_TO_CENTER;

            foreach (GameObject go in Owner.GameWorld.GameObjects)
            {
                UpgradeSlot slot = go.Components.TryGetItemOfType<UpgradeSlot>();
                if (slot == null || slot.IsOccupied())
                    continue;

                Vector3 d = go.Position - pos;
                d.Y = 0.0f;
                float distance = d.Length;
                if (distance < bestDistance)
                {
                    best = slot;
                    bestDistance = distance;
                }
            }

            return best;
        }

        /// <summary>
        /// Checks that no other item stands too close to the place and no unit stands on it.
        /// </summary>
        private bool IsPlaceFree(Vector3 pos)
        {
            // An item that does not check its drop place can always be dropped.
            if (!mobileItem_.IsCheckingPlaceToDrop())
                return true;

            float itemRadius = mobileItem_.Pattern.RigidBodyRadius + mobileItem_.SafeDistance;

            foreach (GameObject go in Owner.GameWorld.GameObjects)
            {
                DestroyableComponent other = go.Components.TryGetItemOfType<DestroyableComponent>();
                if (other == null || other == mobileItem_ || other == Owner || other.IsPassive)
                    continue;

                // Upgrade slots never block a drop, since the item may snap into one.
                if (other is UpgradeSlot)
                    continue;

                GameplayStatesUser gStatesUser = other as GameplayStatesUser;
                if (gStatesUser != null && gStatesUser.IsDyingOrDead)
                    continue;

                Vector3 d = go.Position - pos;
                d.Y = 0.0f;
                float distance = d.Length;

                // Another item blocks only if its center is closer than TOWER_CENTER_TO_CENTER.
                // Anything else compares summed radii: for example, a 1.0 radius plus a 0.5 safe
                // distance, against a 0.5 unit radius, needs at least 2.0 between centers.
                if (other is MobileItem)
                {
                    if (distance < GlobalConfig.TOWER_CENTER_TO_CENTER)
                        return false;
                }
                else if (distance < itemRadius + other.GetPhysicalRadius())
                {
                    return false;
                }
            }

            return true;
        }

        private MobileItem FindItemToMove()
        {
            MobileItem best = null;
            float bestDistance = 0.0f;

            foreach (GameObject go in Owner.GameWorld.GameObjects)
            {
                MobileItem item = go.Components.TryGetItemOfType<MobileItem>();
                // Only active items that are not in a cocon and are on the owner's side qualify,
                // meaning their zombie flag matches the owner's.
                if (item == null || item.IsPassive || item.IsInCocon || item.IsZombie != Owner.IsZombie)
                    continue;

                if (item.GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
                    continue;

                if (!item.IsAbleToInteract())
                    continue;

                // The distance is measured edge to edge: centers 4 apart with radii of 1 and 0.5
                // give 2.5, which is then compared against the rod range.
                float distance = GetFlatDistance(item) - item.GetPhysicalRadius() - Owner.GetPhysicalRadius();
                if (distance > GlobalConfig.INTERACTIVE_ROD_RANGE)
                    continue;

                if (best == null || distance < bestDistance)
                {
                    best = item;
                    bestDistance = distance;
                }
            }

            return best;
        }

        private Cocon FindCoconToHack()
        {
            if (!(Owner is NPCController))
                return null;

            Cocon best = null;
            float bestDistance = 0.0f;

            foreach (GameObject go in Owner.GameWorld.GameObjects)
            {
                Cocon cocon = go.Components.TryGetItemOfType<Cocon>();
                if (cocon == null || cocon.IsPassive || !cocon.IsAbleToInteract())
                    continue;

                float distance = GetFlatDistance(cocon);
                // This uses the center distance, unlike the edge-to-edge distance in
                // FindItemToMove.
                if (distance > GlobalConfig.INTERACTIVE_ROD_RANGE_HACKING_INNER)
                    continue;

                if (best == null || distance < bestDistance)
                {
                    best = cocon;
                    bestDistance = distance;
                }
            }

            return best;
        }

        #endregion
    }
}
