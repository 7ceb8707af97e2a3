/*
 * Shows an icon only while the UI is in gamepad input mode: each frame Update sets full opacity
 * and scale for pad input, and zero opacity at 0.3 scale otherwise.
 */
using Engine.Framework;
using Engine.Math;

using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.UI.Components
{
    public class ControlsIcon : DisplayClip
    {
        public ControlsIcon(DisplayStage stage)
            : base(stage)
        {
            // Scale springs and linear opacity are set up here, before Update starts assigning
            // those properties every frame.
            DynaScaleX.InitializeSpring(100.0f, 4.0f, 0.1f, true);
            DynaScaleY.InitializeSpring(100.0f, 4.0f, 0.1f, true);
            DynaOpacity.InitializeLinear(6.0f, true);
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            bool pad = Stage.InputMgr.GetInputMode() == InputHandlerUi.InputMode.Pad;
            Opacity = (pad) ? 1f : 0f;
            ScaleX = (pad) ? 1f : 0.3f;
            ScaleY = (pad) ? 1f : 0.3f;
        }
    }
}
