/*
 * Push button whose graphic grows to 1.4 times its size while focused and returns to 1.0
 * otherwise. Spring animators on both scale axes are set up after creation, and the same layer
 * serves as both the normal and the hover graphic.
 */
using Engine;
using Engine.Graphics;
using Engine.Framework;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class ScaleButton : PushButton
    {
        public ScaleButton(DisplayStage stage, string graphicsLayerName, RenderableFont font, RenderableFont fontFocus)
            : base(stage, graphicsLayerName, null, graphicsLayerName, null, null, font, fontFocus)
        {
            // Sets the glow velocity and the hover sound id used by this button.
            GlowVelocity = 3.0f;
            SoundIdHover = "scale_button_hover"; 
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
            Gfx.DynaScaleX.InitializeSpring(100, 4, 0.3f, true);
            Gfx.DynaScaleY.InitializeSpring(100, 4, 0.3f, true);
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);
            bool focus = HasFocus();
            // The target scale is set on every update from the current focus, so it follows focus
            // changes frame by frame.
            Gfx.ScaleX = focus ? 1.4f : 1.0f;
            Gfx.ScaleY = focus ? 1.4f : 1.0f;
        }
    }
}
