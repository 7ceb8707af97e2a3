/*
 * Circular equipment menu stage for one of two player sides. The engineer flag selects the chrome
 * art and equipment group; otherwise the cy variants are used. Initialize supplies the menu, level
 * manager and flag. InitDisplayClips builds the clip tree under centerGrip_, and
 * OnCreationCompleted sets up the animated opacity, scale and position values. Each OnUpdate sets
 * opacity, scale and position targets from pause and visibility state, and refreshes the slot
 * contents while the menu is visible. The navigation angle and validity set from outside decide
 * the selected zone, the selector rotation, slot hover states and the hover sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Engine.Graphics;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Input;
using Engine.Math;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.UI.Stages
{
	public class DisplayStageEquipment : GartaLix.ObjectSystem.UI.Generic.Stages.DisplayStage
	{
        #region controls
        CircleMenu circleMenu_;
        LevelManager levelMgr_;
        #endregion

        #region display clips
        GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip centerGrip_;
        GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip bg_;
        GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip avatar_;
        GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip selectorGrip_;
        GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip selector_;
        GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip infoLabelBackground_;
        #endregion

        #region variables
        bool isEngineer_;
        /// <summary>
        /// Both positions stay at zero until SetMenuPos2d supplies them.
        /// </summary>
        Vector2 posClosed_ = Vector2.Zero;
        Vector2 posOpened_ = Vector2.Zero;
        List<GartaLix.ObjectSystem.UI.Components.EquipmentSlot> equipSlots_;
        float menuScaleModifier_ = 1f; //manipulate menu scale for close view (cye)

        float navigationAngle_;
        bool selectionIsValid_;
        /// <summary>
        /// -1 means no slot is selected. The field starts at 0 until UpdateNavigationAngle first
        /// recomputes it.
        /// </summary>
        int selectedZone_;
        float initialInfoLabelBgPosY_; 
        #endregion

        #region thread 1
        protected override string ImagePath
		{
            get { return Utils.GlobalConfig.UI_FILE_HUD_CIRCLE; }
		}
		protected override Engine.Graphics.RenderLayers RenderLayer
		{
            get { return Utils.GlobalConfig.RENDER_LAYER_FOR_UI; }
		}
        
        /// <summary>
        /// Each setter recomputes the selection at once. Both need InitDisplayClips to have run,
        /// because UpdateNavigationAngle uses selectorGrip_ and equipSlots_.
        /// </summary>
        internal void SetNavigationAngle(float angle)
        {
            navigationAngle_ = angle;
            UpdateNavigationAngle();
        }

        internal void SetSelectionIsValid(bool valid)
        {
            selectionIsValid_ = valid;
            UpdateNavigationAngle();
        }

        /// <summary>
        /// InitDisplayClips reads isEngineer_ and levelMgr_, so this must be called before the
        /// clips are built.
        /// </summary>
        public void Initialize(CircleMenu circleMenu, LevelManager levelMgr, bool isEngineer)
        {
            circleMenu_ = circleMenu;
            levelMgr_ = levelMgr;
            isEngineer_ = isEngineer;
        }

        protected override void InitDisplayClips(GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            // Every other clip is a descendant of centerGrip_, so moving, scaling or fading it
            // affects the whole menu.
            centerGrip_ = rootClip.CreateChild();
            centerGrip_.PosX = 310f;
            centerGrip_.PosY = 310f;
            
            bg_ = centerGrip_.CreateChild(isEngineer_ ? "background_chrome" : "background_cy");
            avatar_ = centerGrip_.CreateChild(isEngineer_ ? "avatar_chrome" : "avatar_cy");

            var levelChrome = levelMgr_.GetLevelEquipment();
            var groupChrome = isEngineer_ ? 
                levelChrome.GetEquipmentGroupByClass(PowerDefinition.PowerClass.EquipmentPlayerChrome) :
                levelChrome.GetEquipmentGroupByClass(PowerDefinition.PowerClass.EquipmentPlayerCye);

            // Created before the slots because each slot receives it in Initialize.
            infoLabelBackground_ = centerGrip_.CreateChild("info_background", true);

            equipSlots_ = new List<GartaLix.ObjectSystem.UI.Components.EquipmentSlot>();
            // Slot i shows equipment slot i of the chosen group. equipSlots_ is indexed the same
            // way as the menu zones.
            for (int i = 0; i < Utils.GlobalConfig.NUM_OF_EQUIP_SLOTS; i++)
            {
                var slotChrome = groupChrome.GetEquipmentSlot(i);

                var equipSlot = new Components.EquipmentSlot(this); //fake parent
                centerGrip_.AddChild(equipSlot);
                equipSlot.Initialize(i, slotChrome, isEngineer_, infoLabelBackground_, levelMgr_);
                equipSlots_.Add(equipSlot);
            }

            // UpdateNavigationAngle rotates selectorGrip_, and selector_ turns with it as its
            // child.
            selectorGrip_ = centerGrip_.CreateChild();
            selector_ = selectorGrip_.CreateChild(isEngineer_ ? "selector_chrome" : "selector_cy");
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            avatar_.DynaOpacity.InitializeLinear(6f);

            centerGrip_.DynaScaleX.InitializeSpring(100, 4.0f, 0.2f);
            centerGrip_.DynaScaleY.InitializeSpring(100, 2.0f, 0.1f);            
            // Opacities start at 0 so the menu and selector are hidden until OnUpdate raises them.
            centerGrip_.Opacity = 0f;
            centerGrip_.DynaOpacity.InitializeLinear(10f);
            centerGrip_.DynaPosX.InitializeSpring(100, 1.5f, 0.3f);
            centerGrip_.DynaPosY.InitializeSpring(100, 1.5f, 0.2f);

            selectorGrip_.Opacity = 0f;
            selectorGrip_.DynaOpacity.InitializeLinear(6f);

            // Recorded after the clips exist so OnUpdate can move the label 50 units down from
            // this Y when it is hidden and back when it is shown.
            initialInfoLabelBgPosY_ = infoLabelBackground_.PosY;
            infoLabelBackground_.Opacity = 0;
            infoLabelBackground_.DynaOpacity.InitializeLinear(10f);
            infoLabelBackground_.DynaPosY.InitializeSpring(100, 1.5f, 0.2f);
        }

        public override void OnStart()
        {
            base.OnStart();
            UpdateMenuContent();
        }

        public void ResetPosWhenHidden()
        {
            // Works only while the menu is fully transparent. With opacity 0 the Lerp returns
            // posClosed_, and resetting the springs keeps the next open from animating from a
            // stale spot.
            if (centerGrip_.CalculatedOpacity > 0f)
                return;

            centerGrip_.PosX = Functions.Lerp(posClosed_.X, posOpened_.X, centerGrip_.CalculatedOpacity); //need an update the first time
            centerGrip_.PosY = Functions.Lerp(posClosed_.Y, posOpened_.Y, centerGrip_.CalculatedOpacity);
            centerGrip_.DynaPosX.Reset();
            centerGrip_.DynaPosY.Reset();
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);            

            if (circleMenu_ == null)
                return;

            // The menu counts as active only while the game is unpaused and the circle menu is
            // visible.
            bool stageActive = !levelMgr_.IsGamePaused && circleMenu_.IsVisible;

            //countering shaking doesn't work with spring velocity - change to update menu position via simple lerp
            #region open/close anim - no shake
            float zoom = 1.0f;
                        
            zoom *= menuScaleModifier_; //for cye option
            float sacleModifierVal = GlobalConfig.CIRCLE_MENU_SCALE_WHEN_CLOSE_VAL;
            // Example: a modifier of 1 above the threshold hides the avatar; a modifier at or
            // below it shows the avatar.
            avatar_.Opacity = ((menuScaleModifier_ <= sacleModifierVal) ? 1f : 0f); //show only in chrome view

            if (stageActive)
            {
                centerGrip_.Opacity = 1.0f;
                centerGrip_.ScaleX = 1.0f * zoom;
                centerGrip_.ScaleY = 1.0f * zoom;
            }
            else
            {
                centerGrip_.Opacity = 0.0f;
                // Closed, the menu sits at 0.6 of its open scale. With zoom 0.8 it targets 0.48
                // closed and 0.8 open.
                centerGrip_.ScaleX = 0.6f * zoom;
                centerGrip_.ScaleY = 0.6f * zoom;
            }

            bool showLabel = stageActive && (selectedZone_ != -1);
            infoLabelBackground_.Opacity = showLabel ? 1f : 0f;
            infoLabelBackground_.PosY = showLabel ? initialInfoLabelBgPosY_ : initialInfoLabelBgPosY_ + 50f;

            // Position follows CalculatedOpacity, not the Opacity just set. Example: closed (0,0),
            // opened (100,40) and a calculated opacity of 0.5 give (50,20).
            centerGrip_.PosX = Functions.Lerp(posClosed_.X, posOpened_.X, centerGrip_.CalculatedOpacity); //need an update the first time
            centerGrip_.PosY = Functions.Lerp(posClosed_.Y, posOpened_.Y, centerGrip_.CalculatedOpacity);
            #endregion

            if (circleMenu_.IsVisible)
            {
                // Slot contents refresh every frame while the menu is visible, in addition to the
                // refresh in OnStart.
                UpdateMenuContent();
            }
        }

        public int GetSelectedIndex()
        {
            if (!selectionIsValid_)
                return -1;

            int zone = Utils.Helpers.GetMenuMouseZone(5, navigationAngle_, 1.8221238f);
            // A zone index at or above the slot count counts as no selection.
            if (zone >= Utils.GlobalConfig.NUM_OF_EQUIP_SLOTS)
                zone = -1;
            return zone;
        }

        void UpdateNavigationAngle()
        {
            // Saved before recomputing so the change check below can compare the old and new
            // zones.
            int prevSelected = selectedZone_;
            selectedZone_ = GetSelectedIndex();

            selectorGrip_.Rotation = navigationAngle_ - 0f;
            // The selector shows only for a valid selection that lands on a slot.
            selectorGrip_.Opacity = selectionIsValid_ && selectedZone_ != -1 ? 1f : 0f;

            // Exactly one slot, or none when the zone is -1, gets hover and its info label.
            for (int i = 0; i < Utils.GlobalConfig.NUM_OF_EQUIP_SLOTS; i++)
            {
                var slot = equipSlots_[i];
                bool isHover = (i == selectedZone_);
                slot.UpdateHover(isHover);
                slot.ShowInfoLabel(isHover);
            }

            if (prevSelected != selectedZone_)
            {
                var prevSlot = (prevSelected >= 0 && prevSelected < equipSlots_.Count) ? equipSlots_[prevSelected] : null;
                var curSlot = (selectedZone_ >= 0 && selectedZone_ < equipSlots_.Count) ? equipSlots_[selectedZone_] : null;

                // The sound plays only when moving between two real slots of which at least one is
                // unlocked. Moving in from or out to no selection stays silent.
                if (curSlot != null && prevSlot != null)
                {
                    if(!prevSlot.IsLocked || !curSlot.IsLocked)
                        circleMenu_.GetPlayer().PlaySound("equipment_hover");
                }
            }
        }

        public void UpdateMenuContent()
        {
            // Reads the same player group that InitDisplayClips obtained through
            // GetEquipmentGroupByClass, matched slot by slot by index.
            PowerEquipmentGroup group = isEngineer_ ? levelMgr_.GetLevelEquipment().EquipmentPlayerChrome : levelMgr_.GetLevelEquipment().EquipmentPlayerCye;

            for (int i = 0; i < GlobalConfig.NUM_OF_EQUIP_SLOTS; i++)
            {
                var slot = equipSlots_[i];
                var lvlEquipSlot = group.GetEquipmentSlot(i);

                slot.UpdateContent(levelMgr_, lvlEquipSlot);
            }
        }

        public bool IsEquipmentEmpty()
        {
            for (int i = 0; i < GlobalConfig.NUM_OF_EQUIP_SLOTS; i++)
            {
                var slot = equipSlots_[i];
                // Equipment counts as empty only when every slot is locked; the first unlocked
                // slot returns false.
                if (!slot.IsLocked)
                    return false;
            }
            return true;
        }

        internal void SetMenuPos2d(Vector2 posClosed, Vector2 posOpened, float scaleModifier)
        {
            // Ignored before the clips exist. Values stored later take effect on the next
            // OnUpdate.
            if (centerGrip_ == null)
                return;

            this.posClosed_ = posClosed;
            this.posOpened_ = posOpened;
            this.menuScaleModifier_ = scaleModifier;
        }

        internal Vector2 GetMenuPos2d()
        {
            if (centerGrip_ == null)
                return Vector2.Zero;

            // Returns the current, still-animating position, not the opened or closed target.
            return new Vector2(centerGrip_.PosX, centerGrip_.PosY);
        }
        #endregion
    }
}
