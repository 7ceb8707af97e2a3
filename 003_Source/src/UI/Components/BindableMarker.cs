/*
 * On-screen marker clip that follows a game object. Each Update lifts the target's position 7
 * units along Y, projects it through Helpers.ComputePointerLocation with a 0.95 screen limit, and
 * maps the result to reference-screen coordinates. A child grip clip holds the rich text label.
 * The grip's opacity and vertical offset are set every frame depending on whether a target exists.
 * Its Dyna channels are configured when creation completes and reset by ResetMarkerState.
 */
using Engine.Math;
using Engine.Graphics; 
using Engine.Framework;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;


namespace GartaLix.ObjectSystem.UI.Components
{
    public class BindableMarker : DisplayClip
    {
        Camera camera_;
        protected BaseComponent target_;
        RenderableFont font_;
        protected DisplayClip animGrip_;
        RichTextClip labelInfo_;
        protected RichTextClip LabelInfo {get { return labelInfo_; }}
        
        Vector3 position3d_ = Vector3.Zero;
        
        public BindableMarker(DisplayStage stage, Camera camera, RenderableFont font) 
            : base(stage) 
        {
            camera_ = camera;
            font_ = font;
            // The label is created under the grip rather than directly on the marker, so the
            // grip's opacity and offset apply to the label too.
            animGrip_ = CreateChild(null, false);
            labelInfo_ = animGrip_.CreateRichTextChild(null, font, true);
        }
        
        public void SetTarget(BaseComponent target)
        {
            target_ = target;
        }
        public void SetText(string text)
        {
            labelInfo_.Text = text;
        }
        
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
            
            labelInfo_.PosX = 0.0f;
            labelInfo_.PosY = 0.0f;

            animGrip_.Opacity = 0;
            animGrip_.DynaOpacity.InitializeLinear(6, true);
            animGrip_.DynaPosY.InitializeSpring(100, 2, 0.3f, true);
        }

        protected void ResetMarkerState()
        {
            animGrip_.Opacity = 0;
            animGrip_.PosY = 50;
            
            animGrip_.DynaOpacity.Reset();
            animGrip_.DynaPosY.Reset();
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);
            
            // position3d_ is only refreshed while a target exists. After SetTarget(null) the
            // marker keeps projecting the last known point, or the origin if no target was ever
            // set.
            if(target_ != null)
            {
                position3d_ = target_.GameObject.Position + 7.0f*Vector3.UnitY;
            }
            
            animGrip_.Opacity = target_ != null ? 1 : 0;
            animGrip_.PosY = target_ != null ? 0 : 50;

            float distance;
            bool insideScreen;
            Vector2 maxScreenPos = new Vector2(0.95f, 0.95f);
            Vector2 pos2= Helpers.ComputePointerLocation(camera_, position3d_, 
                    maxScreenPos, true, out insideScreen, out distance);

			// Maps the projected -1..1 range to reference pixels. An X of 0 gives half the width
			// and an X of -1 gives 0. Y is flipped, so a Y of 1 gives PosY 0 at the top.
			PosX = GlobalConfig.REFERENCE_SCREEN_SIZE_X * (0.5f + 0.5f * pos2.X);
            PosY = GlobalConfig.REFERENCE_SCREEN_SIZE_Y * (0.5f - 0.5f * pos2.Y);

        }
    }
}
