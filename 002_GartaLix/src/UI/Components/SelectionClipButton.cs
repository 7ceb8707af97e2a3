/*
 * Builds a focusable button clip from one selection layer: a hit-test area for input and a display
 * child for drawing, both set to PosY 0 once creation completes. SetEnable switches focus
 * acceptance, hit testing and opacity together.
 */
using Engine;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Math;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;
using Engine.Framework;
using GartaLix.ObjectSystem.UI.Generic.Events;
using Engine.Input;

namespace GartaLix.UI.Components
{
    public class SelectionClipButton : InteractiveClip
    {
        HitTestArea hitArea_;
        DisplayClip displayArea_;

        bool enabled_;

        public override bool CanAcceptFocus()
        {
            return enabled_;
        }

        public SelectionClipButton(DisplayStage stage, string selectionLayer)
            : base(stage)
        {
            hitArea_ = new HitTestArea(stage, selectionLayer);
            AddChild(hitArea_);

            displayArea_ = CreateChild(selectionLayer, true);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            hitArea_.Enabled = true;

            hitArea_.PosY = 0;
            displayArea_.PosY = 0;
        }

        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);

            enabled_ = enable;
            hitArea_.Enabled = enable;
            // A disabled button is fully transparent, not dimmed; with its hit area off and focus
            // refused, it also stops taking input.
            Opacity = (enabled_)? 1.0f : 0.0f;
        }
    }
}
