/*
 * A push button for a display stage that passes one layer name as both label arguments of its base
 * and sets its own glow speed and disabled opacity. Creation completion only defers to the base
 * class.
 */
using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.Input;

using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class GraphicsButton : PushButton
    {
        public GraphicsButton(DisplayStage stage, string labelLayerName, string graphicsLayerName,
                              string graphicsHoverLayerName, string graphicsCheckMarkerLayerName,
                              RenderableFont font, RenderableFont fontFocus) :
            base(stage, labelLayerName, labelLayerName, graphicsLayerName, graphicsHoverLayerName,
                 graphicsCheckMarkerLayerName, font, fontFocus)
        {
            // These run after the base constructor, so they replace any values the base assigned.
            this.GlowVelocity = 3.0f;
            this.DisabledOpacity = 0.5f;
        }


        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
        }


    }
}
