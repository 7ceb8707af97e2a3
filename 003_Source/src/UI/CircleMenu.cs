/*
 * Radial equipment menu that keeps its own visibility flag. It forwards position, navigation and
 * selection work to a DisplayStageEquipment layer and reports chosen entries back to the owning
 * NPCController. Initialize creates that layer and adds it to the caller's OSD list, and BindOwner
 * stores the controller. ToggleShow, Open and Close use both without null checks, so both calls
 * must come first. Most other methods quietly do nothing, or return zero or false, while the layer
 * is missing.
 */
using System.Collections.Generic;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Stages;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;


namespace GartaLix.ObjectSystem.UI
{
	public class CircleMenu
	{
		NPCController owner_;
		bool visible_;
		DisplayStageEquipment layerEquipment_;

		[Engine.Framework.NonSerializable]
		[System.ComponentModel.Browsable(false)]
		public bool IsVisible
		{
			get { return visible_; }
		}
        
        public void SetNavigationAngle(float angle)
		{
            if(layerEquipment_ == null)
                return;
            layerEquipment_.SetNavigationAngle(angle);
		}
        
        internal void SetSelectionIsValid(bool valid)
        {
            if(layerEquipment_ == null)
                return;
            layerEquipment_.SetSelectionIsValid(valid);
        }

		internal void BindOwner(NPCController owner)
		{
			owner_ = owner;
		}

		public void Initialize(List<Generic.Stages.OsdAbstract> osdSets, LevelManager levelMgr, 
            bool isEngineer)
		{
			layerEquipment_ = new DisplayStageEquipment();
			layerEquipment_.Initialize(this, levelMgr, isEngineer);

			osdSets.Add(layerEquipment_);
		}

		internal NPCController GetPlayer()
		{
			return owner_;
		}

		internal void ToggleShow()
		{
			// Empty equipment blocks the toggle entirely, so neither the flag nor the sound
			// changes.
			if(layerEquipment_.IsEquipmentEmpty())
				return;

			visible_ = !visible_;
			owner_.PlaySound(visible_ ? "equipment_open" : "equipment_close");
		}
        internal void Open()
        {
            if(!IsVisible)
                ToggleShow();
        }
        internal void Close()
        {
            if(IsVisible)
                ToggleShow();
        }

		internal Vector2 GetCenterPos()
		{
			if( layerEquipment_ != null )
				return layerEquipment_.GetMenuPos2d();
			else return Vector2.Zero;
		}

		internal Vector2 GetOsdDimensions()
		{
			// These dimensions come from the reference screen constants rather than the layer, so
			// they are available even before Initialize.
			return new Vector2(
				GlobalConfig.REFERENCE_SCREEN_SIZE_X,
				GlobalConfig.REFERENCE_SCREEN_SIZE_Y
				);
		}


		internal bool HandleMenuActions()
		{
			if(layerEquipment_ != null)
			{
				int selResult = layerEquipment_.GetSelectedIndex();
				// The layer's selected index is passed on unchanged. The owner decides what the
				// index means and whether it counts as handled.
				return owner_.HandleMenuAction(selResult);
			}

			return false;
		}

		internal void SetMenuPos2d(Vector2 posClosed, Vector2 posOpened, float scaleModifier)
		{
			if(layerEquipment_ == null)
				return;

			layerEquipment_.SetMenuPos2d(posClosed, posOpened, scaleModifier);
		}
	}
}
