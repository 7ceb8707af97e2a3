/*
 * Drives one item slot on the equipment page. Initialize builds the slot's child clips from names
 * derived from the slot index and the engineer flag, and puts a name and description label under a
 * separate parent. For an equipped power type it also creates three overlaid icons: cooldown,
 * normal and disabled. OnCreationCompleted then snaps those icons to the icon grip and prepares
 * the hover and label animations. UpdateContent refreshes lock state, price, build count and the
 * visible icon from the slot data, while UpdateHover and ShowInfoLabel react to selection.
 */
namespace GartaLix.ObjectSystem.UI.Components
{
 #region Using Directives

using System.Collections.Generic;

using Engine;
using Engine.Graphics;
using Engine.ObjectSystem;
using Engine.Framework;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Weapons;

 #endregion

    /// <summary>
    /// Represents item slot (Equipment Manager page).
    /// Based on symbols and timelines.
    /// </summary>
    public class EquipmentSlot : DisplayClip
    {
        private DisplayClip hover_;

        private DisplayClip lock_;
        private DisplayClip iconGrip_;
        private DisplayClip infoGrip_;

        private DisplayClip priceBg_;
        private DisplayClip priceIcon_;
        private TextClip price_;
        private TextClip buildCount_;

        /// <summary>
        /// Starts locked; only UpdateContent clears it, and UpdateHover shows the hover only while
        /// it is false.
        /// </summary>
        private bool isLocked_ = true;
        /// <summary>
        /// Holds the last state passed to ShowInfoLabel, not a measured visibility.
        /// </summary>
        private bool infoChanged_ = false;

        private bool isEngineer_ = false;


        /// <summary>
        /// Filled only by InitIcon, with one entry per map for each type passed to it;
        /// Dictionary.Add throws if the same type is initialized twice.
        /// </summary>
        private Dictionary<PowerDefinition.PowerType, DisplayClip> equipIcons_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();
        private Dictionary<PowerDefinition.PowerType, DisplayClip> equipIconsDisabled_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();
        private Dictionary<PowerDefinition.PowerType, DisplayClip> equipIconsCooldown_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();


        public bool IsLocked { get { return isLocked_; } }


        public EquipmentSlot(DisplayStage stage) : base(stage)
        {
        }

        /// <summary>
        /// Clip names use a 1-based slot number. Index 0 on an engineer gives "slot1_chrome_hover",
        /// otherwise "slot1_cy_hover", along with "lock1_icon" and "slot1_icon".
        /// </summary>
        internal void Initialize(int index, PowerEquipmentSlot dataSlot, bool isEngineer, DisplayClip parentForLabel, LevelManager LevelMgr)
        {
            isEngineer_ = isEngineer;

            PowerDefinition powerDef = LevelMgr.GetEquippedPower(dataSlot.ObjectType);

            hover_ = CreateChild("slot" + (index + 1) + (isEngineer ? "_chrome" : "_cy") + "_hover");

            lock_ = CreateChild("lock" + (index + 1) + "_icon");

            iconGrip_ = CreateChild("slot" + (index + 1) + "_icon");

            // The name and info labels are children of parentForLabel, not of this slot.
            infoGrip_ = parentForLabel.CreateChild();
            TextClip name = infoGrip_.CreateTextChild("name_label", LevelMgr.UiWrapper.Hud.FontNumbersSmall, true);
            TextClip info = infoGrip_.CreateTextChild("info_label", LevelMgr.UiWrapper.GetFont(FontType.DescriptionTiny), true);
            name.TextAlignment = TextAlignment.Left;
            info.TextAlignment = TextAlignment.Left;

            // An empty slot gets no icons, so its icon maps stay empty and UpdateContent has
            // nothing to show for it.
            if (dataSlot.ObjectType != PowerDefinition.PowerType.None)
                InitIcon(dataSlot.ObjectType);

            priceBg_ = CreateChild("slot" + (index + 1) + "_price_bg", true);
            priceIcon_ = CreateChild("slot" + (index + 1) + "_price_icon", true);
            // Price and build-count texts are children of the icon grip, centred, and use the HUD
            // equipment price font.
            price_ = iconGrip_.CreateTextChild("slot" + (index + 1) + "_label_price", LevelMgr.UiWrapper.GetFont(FontType.HudEquipmentPrice), false);
            buildCount_ = iconGrip_.CreateTextChild("slot" + (index + 1) + "_label", LevelMgr.UiWrapper.GetFont(FontType.HudEquipmentPrice), false);
            price_.TextAlignment = TextAlignment.Center;
            buildCount_.TextAlignment = TextAlignment.Center;


            // Name and description come from the equipped power. An icon named after the element
            // is added only when the power has an element; without a power both texts are cleared.
            if (powerDef != null)
            {
                name.Text = Helpers.GetStringtableText(powerDef.StringIdName);
                info.Text = powerDef.GetDescription();

                WeaponPattern.WeaponElementType element = powerDef.GetElementType();
                if (element != WeaponPattern.WeaponElementType.NoElement)
                {
                    infoGrip_.CreateChild(element.ToString() + "_icon", true);
                }
            }
            else
            {
                name.Text = "";
                info.Text = "";
            }

        }

        /// <summary>
        /// All three clips start at the origin with opacity 0, and UpdateContent later picks which
        /// one shows. The cooldown clip has clipping off, while the normal and disabled clips clip
        /// so that ClippingStartY can cut them.
        /// </summary>
        private void InitIcon(PowerDefinition.PowerType iconType)
        {
            string name = iconType.ToString();
            DisplayClip cooldown = CreateChild(name + "_cooldown", true);
            cooldown.PosX = 0;
            cooldown.PosY = 0;
            cooldown.Opacity = 0;
            cooldown.EnableClipping = false;
            equipIconsCooldown_.Add(iconType, cooldown);

            DisplayClip icon = CreateChild(name, true);
            icon.PosX = 0;
            icon.PosY = 0;
            icon.Opacity = 0;
            icon.EnableClipping = true;
            equipIcons_.Add(iconType, icon);

            DisplayClip disabled = CreateChild(name + "_disabled", true);
            disabled.PosX = 0;
            disabled.PosY = 0;
            disabled.Opacity = 0;
            disabled.EnableClipping = true;
            equipIconsDisabled_.Add(iconType, disabled);
        }

        protected override void OnCreationCompleted()
        {
            // Icons are snapped to the icon grip only once creation has finished; only the
            // cooldown icons are also centred horizontally and vertically.
            base.OnCreationCompleted();

            // align attached graphics (recalculate position)
            foreach (KeyValuePair<PowerDefinition.PowerType, DisplayClip> pair in equipIconsCooldown_)
            {
                DisplayClip icon = pair.Value;
                icon.SnapToGrip(iconGrip_);
                icon.SetHorizontalAlign(DisplayClip.HorizontalAlign.Center);
                icon.SetVerticalAlign(DisplayClip.VerticalAlign.Middle);
            }
            foreach (KeyValuePair<PowerDefinition.PowerType, DisplayClip> pair in equipIcons_)
            {
                DisplayClip icon = pair.Value;
                icon.SnapToGrip(iconGrip_);
            }
            foreach (KeyValuePair<PowerDefinition.PowerType, DisplayClip> pair in equipIconsDisabled_)
            {
                DisplayClip icon = pair.Value;
                icon.SnapToGrip(iconGrip_);
            }

            // Runs after every icon is snapped. It removes the grip's own graphic, while the grip
            // stays as parent of the price and build-count texts.
            iconGrip_.RemoveGfx();

            // Hover opacity and scales are set up as linear dynamic values with the same first
            // argument, 6.
            hover_.DynaOpacity.InitializeLinear(6, true);
            hover_.DynaScaleX.InitializeLinear(6, true);
            hover_.DynaScaleY.InitializeLinear(6, true);

            // The label opacity is forced to 0 and reset, so the info label starts hidden until
            // ShowInfoLabel(true).
            infoGrip_.DynaOpacity.InitializeLinear(4, false);
            infoGrip_.DynaOpacity.SetValue(0);
            infoGrip_.DynaOpacity.Reset();
        }

        public void ShowInfoLabel(bool show)
        {
            // Only a change of the requested state restarts the fade, so repeated calls don't
            // restart the 0.2 delay. Showing targets 1 with that delay; hiding targets 0 with
            // none.
            if (infoChanged_ != show)
            {
                infoChanged_ = show;
                if (show)
                    infoGrip_.DynaOpacity.SetValueWithDelay(1, 0.2f);
                else
                    infoGrip_.DynaOpacity.SetValueWithDelay(0, 0);
            }
        }

        internal void UpdateHover(bool selected)
        {
            // A locked slot never shows its hover, even when selected.
            if (selected && !isLocked_)
            {
                hover_.Opacity = 1;
                hover_.ScaleX = 1;
                hover_.ScaleY = 1;
            }
            else
            {
                hover_.Opacity = 0;
                hover_.ScaleX = 0;
                hover_.ScaleY = 0;
            }
        }

        internal void UpdateContent(LevelManager levelMgr, PowerEquipmentSlot dataSlot)
        {
            // The slot counts as locked with the lock visible until the data says otherwise. A
            // null dataSlot returns here and leaves price, count and icons as they were.
            isLocked_ = true;
            lock_.Opacity = 1;

            if (dataSlot == null)
                return;

            // gfx
            PowerDefinition.PowerType type = dataSlot.ObjectType;
            // An empty power type means a locked slot, which hides the price background and price
            // text.
            isLocked_ = type == PowerDefinition.PowerType.None;
            lock_.Opacity = isLocked_ ? 1 : 0;

            priceBg_.Opacity = isLocked_? 0 : 1;
            // Price icon is hidden when locked, full when the slot can be bought, and at 0.5
            // opacity otherwise.
            priceIcon_.Opacity = isLocked_ ? 0 : dataSlot.IsAvailableForBuy(levelMgr) ? 1 : 0.5f;
            price_.Text = isLocked_? "" : dataSlot.GetCostInLevel().ToString();
            buildCount_.Text = "";

            PowerDefinition powerDef = levelMgr.GetEquippedPower(dataSlot.ObjectType);
            // Only trap and turret powers show a build count, as built over the per-type limit.
            // For example, an engineer with 2 built turrets gets "val_over_val" filled with "2"
            // and NUM_OF_TOWERS_PER_TYPE; a non-engineer uses NUM_OF_TRAPS_PER_TYPE.
            if (powerDef != null)
                if (powerDef.ObjectMechanics == PowerDefinition.PowerMechanics.BuildTrap || powerDef.ObjectMechanics == PowerDefinition.PowerMechanics.BuildTurret)
                {
                    int numBuilt = levelMgr.ReusableMgr.CountBuiltMobileItemsByPowerType(dataSlot.ObjectType);
                    string numBuiltStr = numBuilt.ToString();
                    string numTotalStr = (isEngineer_ ? GlobalConfig.NUM_OF_TOWERS_PER_TYPE : GlobalConfig.NUM_OF_TRAPS_PER_TYPE).ToString();
                    buildCount_.Text = isLocked_ ? "" : Helpers.GetStringtableText("val_over_val", numBuiltStr, numTotalStr);
                }

            // These dim to 0.5 whenever the slot cannot be bought, whatever the lock state.
            price_.Opacity = dataSlot.IsAvailableForBuy(levelMgr) ? 1 : 0.5f;
            buildCount_.Opacity = dataSlot.IsAvailableForBuy(levelMgr) ? 1 : 0.5f;


            foreach (KeyValuePair<PowerDefinition.PowerType, DisplayClip> pair in equipIconsCooldown_)
            {
                DisplayClip type2 = pair.Value;
                // The cooldown overlay shows only for the slot's current type, and only while it
                // cools down.
                type2.Opacity = dataSlot.IsCoolingDown() && (pair.Key == type) ? 1 : 0;
            }

            foreach (KeyValuePair<PowerDefinition.PowerType, DisplayClip> pair in equipIcons_)
            {
                DisplayClip type2 = pair.Value;
                // Icons of other types are hidden, so a type with no entry in the map shows no
                // icon at all.
                if (pair.Key != type)
                {
                    type2.Opacity = 0;
                    continue;
                }

                // While cooling down, the icon is clipped from 1 minus the cooldown level; a level
                // of 0.25 gives ClippingStartY 0.75. Otherwise clipping starts at 0.
                type2.ClippingStartY = dataSlot.IsCoolingDown() ? 1 - dataSlot.GetCooldownLevel() : 0;
                // The normal icon shows only when the slot is buyable, and the disabled loop below
                // does the opposite. So exactly one of the two is opaque for the current type.
                if (!dataSlot.IsAvailableForBuy(levelMgr))
                    type2.Opacity = 0;
                else
                    type2.Opacity = 1;
            }

            foreach (KeyValuePair<PowerDefinition.PowerType, DisplayClip> pair in equipIconsDisabled_)
            {
                DisplayClip type2 = pair.Value;
                if (pair.Key != type)
                {
                    type2.Opacity = 0;
                    continue;
                }

                type2.ClippingStartY = dataSlot.IsCoolingDown() ? 1 - dataSlot.GetCooldownLevel() : 0;
                if (dataSlot.IsAvailableForBuy(levelMgr))
                    type2.Opacity = 0;
                else
                    type2.Opacity = 1;
            }
        }
    }

}
