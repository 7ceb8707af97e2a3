/*
 * Implements a horizontal slider made of an invisible hit area plus background, foreground and
 * indicator clips, and maps between an x position on the background and a value between minValue_
 * and maxValue_. In mouse input mode, Update moves the indicator to the cursor while the left
 * button is held over the hit area, through SetIndicatorAtPos. SetIndicatorAtValue does the
 * reverse mapping from a value to a position. Both paths store the new value and raise
 * HandlerValueChanged. SetEnable switches focus, hit testing and visibility together, and the bar
 * starts disabled.
 */
using System;

using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.ObjectSystem;
using GartaLix.UI;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.UI.Components
{
    public class SelectionClipSlideBar : InteractiveClip
    {
        
        /// <summary>
        /// Because enabled_ starts false, the bar cannot take focus until SetEnable(true) has been
        /// called.
        /// </summary>
        public override bool CanAcceptFocus()
        {
            return enabled_;            
        }
        public event ValueChangedEventHandler HandlerValueChanged;
                

        public SelectionClipSlideBar(DisplayStage stage, string backgroundLayerName, string foregroundLayerName, string indicatorLayerName, float minValue, float maxValue)
            : base(stage)
        {            
            // THE HITAREA MUST BE THE FIRST INSTANCE
            hitArea_ = new HitTestArea(stage, backgroundLayerName);
            AddChild(hitArea_);
            progressBarBG_ = CreateChild(backgroundLayerName, true);
            progressBarFG_ = CreateChild(foregroundLayerName, true);
            progressBarIndicator_ = CreateChild(indicatorLayerName, true);
	
            // minValue must differ from maxValue, because SetIndicatorAtValue divides by their
            // difference.
            minValue_ = minValue;
            maxValue_ =maxValue;
        }
        
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
            hitArea_.Enabled = true;            
            hitArea_.PosY = 0;            
            progressBarBG_.PosY = 0;
            progressBarFG_.PosY = 0;
            progressBarIndicator_.PosY =0;
            
            // hit rect size
            if (hitArea_.GeomLayer != null)
            {
                // Keeps the width but makes the hit rectangle four times as tall, and centres it
                // vertically, so a press slightly above or below the thin bar still counts.
                hitArea_.GeomLayer.SetSize(hitArea_.GeomLayer.Width, hitArea_.GeomLayer.Height * 4);
                hitArea_.SetVerticalAlign(DisplayClip.VerticalAlign.Middle);
            }
        }
                
        private bool IsMouseMode()
        {
            return Stage.InputMgr.GetInputMode() == InputHandlerUi.InputMode.Mouse;
        }
        
        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);
            if (hitArea_ == null)
            {
                return;
            }
            
            // This runs every frame while the button is held, so dragging updates the value
            // continuously. Subtracting the transformation origin turns the screen x into this
            // clip's local x.
            if ( IsMouseMode() && hitArea_.IsMouseOver() && InputHandler.IsMouseButtonDown(MouseButton.Left) )
            {
                float x = Stage.InputMgr.GetMousePos().X - Transformation.Origin.X;
                SetIndicatorAtPos(x);
            }
        }


        /// <summary>
        /// posX is local. The background's PosX is treated as its centre, so startX is its left
        /// edge. Example: background at 0 with width 200 gives startX -100; posX 50 gives t 0.75,
        /// and with range 0..10 the value is 7.5. posX is not clamped, so a position past an edge
        /// gives a value outside the range.
        /// </summary>
        public void SetIndicatorAtPos(float posX)
        {
            progressBarIndicator_.PosX = posX;
            float startX = progressBarBG_.PosX - progressBarBG_.GeomLayer.Width *0.5f;
            float t = (posX - startX) / progressBarBG_.GeomLayer.Width;
            slidebarValue_ = minValue_ + (t * (maxValue_ - minValue_));
            if (HandlerValueChanged != null)
            {
                HandlerValueChanged( new System.EventArgs());
            }
        }

        /// <summary>
        /// Inverse of SetIndicatorAtPos. Example: value 2.5, range 0..10, width 200, background at
        /// 0 gives t 0.25, so the indicator x is -100 + 50 = -50. The value is not clamped either.
        /// </summary>
        public void SetIndicatorAtValue( float value)
        {            
            float startX = progressBarBG_.PosX - progressBarBG_.GeomLayer.Width * 0.5f;
            float t = (value - minValue_) / (maxValue_ - minValue_);
            progressBarIndicator_.PosX = startX + progressBarBG_.GeomLayer.Width * t;
            slidebarValue_ = value;
            
            if (HandlerValueChanged != null)
            {
                HandlerValueChanged( new System.EventArgs());
            }
        }

        public float SlideBarValue
        {
            get{ return slidebarValue_;}
            // The setter only stores the value. It neither moves the indicator nor raises
            // HandlerValueChanged.
            set{ slidebarValue_ = value;}
	}
        
	public float MaxValue
        {
            get{ return maxValue_;}            
	}
        
        public float MinValue
        {
            get{ return minValue_;}            
	}

        /// <summary>
        /// Holds 1 until one of the SetIndicator methods runs.
        /// </summary>
        private float slidebarValue_ = 1;

        
        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);
            enabled_ = enable;
            hitArea_.Enabled = enable;
            
            // A disabled bar is fully hidden rather than dimmed.
            Opacity = (enabled_) ? 1 : 0;
        }
#region Private fields

        private HitTestArea hitArea_;        
        // The bar itself = background + foreground
        private DisplayClip progressBarBG_;
        private DisplayClip progressBarFG_;
        // The Indicator
        private DisplayClip progressBarIndicator_;
        
        private bool enabled_ = false;
               
        // Range of the values the slide bar can take
        private float minValue_, maxValue_;
               
#endregion
    }
}
