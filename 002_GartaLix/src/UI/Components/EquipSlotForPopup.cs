/*
 * Represents one power slot in the equipment popup, with a hit area, icons, markers, a selector
 * and an info panel placed on the stage root. A click toggles the slot's checked state, refuses to
 * check a new slot once the parent page reports the maximum checked, then rebuilds the profile's
 * equipment group from every slot on the parent page and saves the profile. Focus changes run
 * RefreshGfx, which plays the hover sound and shows the info panel after a delay. InitFromData
 * loads the checked state from the profile, and Update derives marker and icon visibility from it
 * each frame.
 */
using System;
using System.Collections.Generic;

using Engine.Audio;
using Engine.Graphics;
using Engine.Math;

using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;

using GartaLix.UI.Stages;

namespace GartaLix.UI.Components
{
    public class EquipSlotForPopup : InteractiveClip
    {
        // offset
        private static readonly Vector2 slotOffset_ = new Vector2(0, 0f);

        // parent page
        MenuPageEquipmentPopup parentPage_;

        // gfx elements
        HitTestArea hitArea_;
        DisplayClip gfxGrip_;
        DisplayClip bg_;
        DisplayClip icon_;
        DisplayClip iconHover_;
        DisplayClip markerChecked_;
        PulsingIndicator markerNew_;
        DisplayClip markerWrong_;
        DisplayClip selector_;
        RewardInfoPanel panel_;

        /// <summary>
        /// Delay passed to the info panel's position and opacity animations when the slot gains
        /// focus.
        /// </summary>
        private static readonly float delayShowInfo_ = 0.3f;

        // is slot checked
        bool isChecked_;

        // index
        int index_;
        bool isCyeSlot_;
        /// <summary>
        /// Starts true; the constructor overwrites it with the opposite of locked.
        /// </summary>
        bool isEnabled_ = true;
        PowerDefinition powerDef_;
        PowerInfo powerInfo_;

        // public
        public bool Enabled
        {
            get { return isEnabled_; }
            // Mirrors the value onto the hit area whenever the hit area exists.
            set
            {
                isEnabled_ = value;
                if (hitArea_ != null)
                {
                    hitArea_.Enabled = isEnabled_;
                }
            }
        }

        // constructor
        public EquipSlotForPopup(MenuPageEquipmentPopup stage, int index, bool cyeSlot, bool locked, PowerDefinition powerDef)
            : base(stage)
        {
            parentPage_ = stage;
            index_ = index;
            isCyeSlot_ = cyeSlot;
            powerDef_ = powerDef;
            // May be null when the profile holds no info for this power; UpdateMarkerNew then
            // keeps the new marker hidden.
            powerInfo_ = AppSession.Instance.ActiveProfile.FindPowerInfoForPowerDef(powerDef_);

            // Layer names are 1-based: index 0 uses hit_area_1 and weapon_background_1.
            String slot_number = (index + 1).ToString();

            // hit area
            hitArea_ = new HitTestArea(stage, "hit_area_" + slot_number);
            AddChild(hitArea_);

            // gfx
            gfxGrip_ = CreateChild();

            // accept handler is set
            HandlerClickedAccept = new UiActionEventHandler(this.OnClick);

            // background
            hitArea_.Enabled = isEnabled_;
            bg_ = CreateChild("weapon_background_" + slot_number);
            // The checked marker uses a different layer for cye and chrome slots.
            markerChecked_ = gfxGrip_.CreateChild(cyeSlot ? "weapon_background_hover_cye" : "weapon_background_hover_chrome", true);

            // init enabled
            Enabled = !locked;
            if (!locked)
            {
                // icon
                icon_ = gfxGrip_.CreateChild(powerDef.ObjectType.ToString() + "_icon");
                iconHover_ = gfxGrip_.CreateChild(powerDef.ObjectType.ToString() + "_icon_hover");
            }

            // info panel
            panel_ = new RewardInfoPanel(Stage, parentPage_.MenuWrapper.GetFontsManager(), powerDef, false, true, false, "", false, true, false);
            // The info panel is attached to the stage root, not to this slot.
            Stage.RootClip.AddChild(panel_);

            // power marker
            markerNew_ = new PulsingIndicator(Stage, "communicator_new", 0.3f * index_, true);
            gfxGrip_.AddChild(markerNew_);
            markerWrong_ = gfxGrip_.CreateChild("inactive_slot", true);

            // selection
            selector_ = gfxGrip_.CreateChild("selector", true);
        }

        // event invoked when clip is created
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // gfx grip
            gfxGrip_.PosX = bg_.PosX;
            gfxGrip_.PosY = bg_.PosY;

            // mark
            markerChecked_.PosX = 2f;
            markerChecked_.PosY = 1f;

            // gfx
            if (Enabled)
            {
                icon_.PosX = 0f;
                icon_.PosY = 0f;
                icon_.DynaOpacity.InitializeLinear(4f, true);
                iconHover_.PosX = 0f;
                iconHover_.PosY = 0f;
                iconHover_.DynaOpacity.InitializeLinear(4f, true);
            }

            // price
            panel_.DynaPosY.InitializeSpring(100f, 3f, 0.2f, true);
            panel_.DynaPosY.SetCutoff(true, 1f, 0.3f);
            panel_.Opacity = 0f;
            panel_.DynaOpacity.InitializeLinear(4f, true);

            // marker
            markerChecked_.DynaOpacity.InitializeLinear(4f, true);

            // power marker
            markerNew_.PosX = -45;
            markerNew_.PosY = -65;
            UpdateMarkerNew();

            // wrong marker
            markerWrong_.PosX = 0f;
            markerWrong_.PosY = 0f;
            markerWrong_.Opacity = 0f;
            markerWrong_.DynaOpacity.InitializeLinear(5f, true);
            markerWrong_.SetOpacityPulsing(0.9f, 2f, 0f);

            // selection
            selector_.PosX = slotOffset_.X;
            selector_.PosY = slotOffset_.Y;
            selector_.Opacity = 0f;

            // update
            RefreshGfx();
        }

        /// <summary>
        /// Shows the pulsing new marker only when power info exists and is flagged as a new reward.
        /// </summary>
        private void UpdateMarkerNew()
        {
            markerNew_.Opacity = 0f;
            if (powerInfo_ != null)
            {
                if (powerInfo_.IsNewReward)
                    markerNew_.Opacity = 1f;
            }
        }

        // update by events
        protected override void Update(Engine.Framework.UpdateEventArgs e)
        {
            base.Update(e);

            // markers
            markerChecked_.Opacity = (isChecked_) ? 1f : 0f;
            if (icon_ != null)
                icon_.Opacity = (isChecked_) ? 0f : 1f;
            if (iconHover_ != null)
                iconHover_.Opacity = (isChecked_) ? 1f : 0f;

            // wrong
            float scale = 1.0f + 0.1f * Engine.Math.Functions.Sin(Functions.Pi + e.Time * markerWrong_.OpacityPulsingFrequency * Functions.TWO_PI);
            markerWrong_.ScaleX = scale;
            markerWrong_.ScaleY = scale;
        }

        // click action
        private void OnClick(UiActionEventArgs e)
        {
            if (!isEnabled_) return;

            // find equip group
            PowerEquipmentGroup equipGroup = this.FindLevelEquipGroup(powerDef_.ObjectClass);
            if (equipGroup == null)
            {
                return;
            }

            // if not checked, then try to add to new equipment group
            if (!isChecked_)
            {
                // ok try to count the number of equipped slots
                int enabledEquipSlots = parentPage_.CountCheckedSlots();
                // Only checking a new slot is limited: at MAX_CHECKED_SLOTS already checked, the
                // wrong marker is shown at once and animated back to 0 with a delay of 1, the fail
                // sound plays, and nothing changes. Unchecking skips this test.
                if (enabledEquipSlots >= MenuPageEquipmentPopup.MAX_CHECKED_SLOTS)
                {
                    markerWrong_.Opacity = 1f;
                    markerWrong_.DynaOpacity.SetValueWithDelay(0f, 1f);
                    Stage.PlaySound("equip_slot_fail");
                    return;
                }
            }

            // try to obtain collection of all other slots
            List<EquipSlotForPopup> allSlots = null;
            allSlots = parentPage_.Slots;
            if (allSlots == null) return;

            // switch and refresh, check pending new
            isChecked_ = !isChecked_;
            // Any accepted click clears the new-reward flag, and the rebuild below reads this
            // slot's already toggled state.
            powerInfo_.IsNewReward = false;
            UpdateMarkerNew();
            RefreshEquipmentData(equipGroup, allSlots);
            // The parent page is notified last, after the profile has been saved.
            parentPage_.OnSlotClick(this);
        }

        // refresh and save to equipment
        private void RefreshEquipmentData(PowerEquipmentGroup equipGroup, List<EquipSlotForPopup> allSlots)
        {
            // clear current
            equipGroup.ClearEquipment();

            // now try to add
            bool res;
            // The group is rebuilt from scratch, in slot order, from every checked slot that has a
            // power; a refused addition is only logged, and the profile is saved after every
            // rebuild.
            foreach (EquipSlotForPopup slot in allSlots)
            {
                if (slot.powerDef_ != null)
                {
                    if (slot.isChecked_)
                    {
                        // try to put
                        res = equipGroup.TryToAddEquipment(slot.powerDef_.ObjectType);
                        if (!res) Console.WriteLine("WARNING: TryToAddEquipment failed");
                    }
                }
            }

            // save active profile data
            AppSession.Instance.ActiveProfile.SaveData();
        }

        // find equipment group managing specific kind of powers
        private PowerEquipmentGroup FindLevelEquipGroup(PowerDefinition.PowerClass powerClass)
        {
            // Returns the level equipment group for the power's class; a null result makes OnClick
            // return without changes.
            PlayerProfile profile = AppSession.Instance.ActiveProfile;
            LevelEquipment levelEquip = profile.LevelEquip;
            return levelEquip.GetEquipmentGroupByClass(powerClass);
        }

        // enter/leave focus
        public override void OnEnterFocus(bool playSound)
        {
            base.OnEnterFocus(playSound);
            RefreshGfx();
        }

        // enter/leave focus
        public override void OnLeaveFocus()
        {
            base.OnLeaveFocus();
            RefreshGfx();
        }

        // update gfx
        private void RefreshGfx()
        {
            // Also runs once from OnCreationCompleted. Focused: hover sound, panel moves to Y 0
            // and fades in after delayShowInfo_, selector fades in at rate 5. Unfocused: panel is
            // set to Y 20 and hidden, selector fades out at rate 3.
            if (HasFocus())
            {
                Stage.PlaySound("equip_slot_hover");

                panel_.DynaPosY.SetValueWithDelay(0f, delayShowInfo_);
                panel_.DynaOpacity.SetValueWithDelay(1f, delayShowInfo_);
                selector_.DynaOpacity.InitializeLinear(5f, false);
                selector_.Opacity = 1f;
            }
            else
            {
                panel_.PosY = 20f;
                panel_.Opacity = 0f;
                selector_.DynaOpacity.InitializeLinear(3f, false);
                selector_.Opacity = 0f;
            }
        }

        /// <summary>
        /// Returns true if this slot is corresponding to its equipment slot.
        /// </summary>
        public bool IsChecked()
        {
            return isChecked_;
        }

        // one time call after creation
        internal void InitFromData()
        {
            // A slot without a power stays unchecked; otherwise it is checked when the profile's
            // level equipment already holds a slot of this power's type. Update shows the new
            // state on its next run.
            if (powerDef_ == null) return;
            PlayerProfile profile = AppSession.Instance.ActiveProfile;
            LevelEquipment levelEquip = profile.LevelEquip;
            PowerEquipmentSlot foundSlot = levelEquip.FindEquipmentSlotByType(powerDef_.ObjectType);
            isChecked_ = (foundSlot != null);
        }

        #region FocusClip

        /// <summary>
        /// Invoked before focus is set.
        /// </summary>
        public override bool CanAcceptFocus()
        {
            // disallow focus if hit area not active
            if (!Enabled) return false;

            // else ok
            return true;
        }

        #endregion
    }
}
