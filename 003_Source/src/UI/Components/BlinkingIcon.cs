/*
 * Shows a power-up icon with a flash overlay that is a child of the icon, so the overlay scales
 * with it. OnCreationCompleted sets up the icon's scale springs and the overlay's linear fade, and
 * Blink relies on that setup. Blink(true) flashes the overlay and pushes the scale outward;
 * Blink(false) only pushes it inward. In both cases the spring then brings the scale back.
 */
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    /// <summary>
    /// 
    /// container for power-up dynamo icon
    /// 
    /// </summary>
    public class BlinkingIcon : DisplayClip
    {
        private DisplayClip icon_;
        private DisplayClip blink_;

        public BlinkingIcon(DisplayStage stage, string layersNameIcon, string layersNameBlink) :
            base(stage)
        {
            icon_ = CreateChild(layersNameIcon, false);

            // The overlay is created under icon_ rather than this clip, so it follows the icon's
            // scale.
            blink_ = icon_.CreateChild(layersNameBlink, false);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            icon_.DynaScaleX.InitializeSpring(100, 4, 0.4f, true);
            icon_.DynaScaleY.InitializeSpring(100, 4, 0.4f, true);

            // The overlay is placed at the icon's origin and starts fully transparent.
            blink_.PosX = 0;
            blink_.PosY = 0;
            blink_.Opacity = 0;
            blink_.DynaOpacity.InitializeLinear(3, true);
        }

        public void Blink(bool increase)
        {
            if (increase)
            {
                // The overlay jumps to fully opaque, and its fade is reset and scheduled back to 0
                // after a short delay.
                blink_.Opacity = 1;
                blink_.DynaOpacity.Reset();
                blink_.DynaOpacity.SetValueWithDelay(0, 0.2f); // set value with delay

                icon_.DynaScaleX.SetVelocity(20); // set velocity
                icon_.DynaScaleY.SetVelocity(20); // set velocity
            }
            else
            {
                // A negative velocity makes the icon dip in size before the spring pulls it back.
                icon_.DynaScaleX.SetVelocity(-20); // set velocity
                icon_.DynaScaleY.SetVelocity(-20); // set velocity
            }
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);
        }
    }
}
