/*
 * Drives an animated horizontal fill bar built from background, empty, full and glow child clips.
 * InitBar creates the children, and OnCreationCompleted then sets up the springs and records the
 * rest position and the clip widths. Each Update moves the spring-smoothed fill value and turns it
 * into clipping ranges. The full layer is clipped to the value, the empty layer to the rest, and
 * the glow layer is clipped to follow the cut edge. When the state is not Normal, the glow pulses
 * and the bar shakes around its rest position.
 */
using System;
using MathUtils = Engine.Math.Functions;
using Vector2 = Engine.Math.Vector2;
using Vector3 = Engine.Math.Vector3;
using AffineTransform = Engine.Math.AffineTransform;
using Vector4 = Engine.Math.Vector4;
using RectangularBox = Engine.Math.RectangularBox;
using Quaternion = Engine.Math.Quaternion;
using Matrix4 = Engine.Math.Matrix4;

using Color3 = Engine.Imaging.Color3;
using Color4 = Engine.Imaging.Color4;

using Model = GartaLix.ObjectSystem.Model.GameModel;

using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

using System.Collections.Generic;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class PushOverBar
        : DisplayClip
    {
        #region Public types
        public enum BarState
        {
            Normal,
            PowerUp,
            Critical
        }

        public enum ActiveFullClip
        {
            First = 0,
            Second = 1,
            Third = 2
        }
        #endregion

        #region Private/Protected Fields
        /// <summary>
        /// The full, empty and glow layers are clipped horizontally every frame, and the background
        /// layer is never clipped.
        /// </summary>
        protected DisplayClip backgroundLayer_;
        protected DisplayClip emptyLayer_;
        /// <summary>
        /// Only this full layer receives the fill value; the other entries in fullLayers_ keep
        /// whatever clipping they last had.
        /// </summary>
        protected DisplayClip activeFullLayer_;
        protected DisplayClip glowLayer_;
        protected Dictionary<ActiveFullClip, DisplayClip> fullLayers_;
        protected BarState state_;
        protected bool fromRight_;

        /// <summary>
        /// Holds the displayed fill fraction, where 0 is empty and 1 is full; it starts at 1 and
        /// eases toward targets given by SetValue.
        /// </summary>
        protected DynamicFloat dynamicValue_ = DynamicFloat.Zero;
        /// <summary>
        /// The rest position is captured once in OnCreationCompleted, and Update pulls the position
        /// springs back to it each frame.
        /// </summary>
        protected Vector2 visiblePos_ = Vector2.Zero;
        /// <summary>
        /// Both widths keep this 0.01 placeholder unless the clip has a geometry layer, which also
        /// keeps the glow divisions away from zero.
        /// </summary>
        protected float fullBarWidth_ = 0.01f;
        protected float glowBarWidth_ = 0.01f;
        #endregion

        #region Public API
        public PushOverBar(DisplayStage stage)
            : base(stage)
        {
            dynamicValue_ = new DynamicFloat(1f);
            fullLayers_ = new Dictionary<ActiveFullClip, DisplayClip>();
        }

        public BarState State
        {
            get { return state_; }
            set { state_ = value; }
        }

        public bool FromRight
        {
            get { return fromRight_; }
            set { fromRight_ = value; }
        }

        public bool Visible
        {
            get { return Opacity > 0f; }
        }

        public virtual void InitBar(string backgroundClipName,
                            string emptyClipName,
                            string fullClipName,
                            string glowClipName)
        {
            // Each child is created in this order. Calling InitBar twice throws, because
            // Dictionary.Add rejects the repeated key.
            this.backgroundLayer_ = CreateChild(backgroundClipName, true);
            this.glowLayer_ = CreateChild(glowClipName, true);
            this.emptyLayer_ = CreateChild(emptyClipName, true);

            DisplayClip aFullLayer = CreateChild(fullClipName, true);
            aFullLayer.EnableClipping = true;
            this.fullLayers_.Add(ActiveFullClip.First, aFullLayer);
            this.activeFullLayer_ = aFullLayer;

            // This repeats the clipping already set on aFullLayer, because activeFullLayer_ is
            // that same clip.
            this.activeFullLayer_.EnableClipping = true;
            this.emptyLayer_.EnableClipping = true;
            this.glowLayer_.EnableClipping = true;
        }

        public virtual void InitBar(string backgroundClipName,
                    string emptyClipName,
                    Dictionary<ActiveFullClip, string> fullLayers,
                    string glowClipName)
        {
            this.backgroundLayer_ = CreateChild(backgroundClipName, true);
            this.glowLayer_ = CreateChild(glowClipName, true);
            this.emptyLayer_ = CreateChild(emptyClipName, true);

            foreach (KeyValuePair<ActiveFullClip, string> fullLayerPair in fullLayers)
            {
                DisplayClip aFullLayer = CreateChild(fullLayerPair.Value, true);
                aFullLayer.EnableClipping = true;
                this.fullLayers_.Add(fullLayerPair.Key, aFullLayer);
                // The active layer ends up as the last pair enumerated, until
                // SetActiveFullClipLayer picks one explicitly.
                this.activeFullLayer_ = aFullLayer;
            }

            this.emptyLayer_.EnableClipping = true;
            this.glowLayer_.EnableClipping = true;
        }

        public void SetActiveFullClipLayer(ActiveFullClip clip)
        {
            // Exactly one matching layer gets opacity 1 and becomes the target of the fill; every
            // other layer is hidden. If no key matches, all are hidden but activeFullLayer_ keeps
            // its old value.
            foreach (KeyValuePair<ActiveFullClip, DisplayClip> fullLayerPair in fullLayers_)
            {
                if (fullLayerPair.Key == clip)
                {
                    fullLayerPair.Value.Opacity = 1f;
                    activeFullLayer_ = fullLayerPair.Value;
                }
                else
                {
                    fullLayerPair.Value.Opacity = 0f;
                }
            }
        }

        public void SetValue(float value)
        {
            // Values set before InitBar are dropped silently.
            if (activeFullLayer_ == null) return;

            dynamicValue_.SetValue(value);
        }

        public void SetValueWithDelay(float value, float delay)
        {
            if (activeFullLayer_ == null) return;

            dynamicValue_.SetValueWithDelay(value, delay);
        }

        /// <summary>
        /// This needs InitBar to have run first, because glowLayer_ and activeFullLayer_ are
        /// dereferenced without checks.
        /// </summary>
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // The spring is reset straight away, so the bar starts at its current value (1)
            // instead of animating in.
            dynamicValue_.InitializeSpring(100f, 1f, 0.15f, true);
            dynamicValue_.Reset();

            visiblePos_ = new Vector2(this.PosX, this.PosY);
            glowLayer_.Opacity = 0f;

            this.DynaPosX.InitializeSpring(10f, 300f, 1f, true);
            this.DynaPosY.InitializeSpring(10f, 15f, 1.7f, true);
            this.DynaPosX.SetCutoff(true, 1f, 0.2f);
            this.DynaPosY.SetCutoff(true, 1f, 0.2f);

            if (activeFullLayer_.GeomLayer != null)
            {
                fullBarWidth_ = activeFullLayer_.GeomLayer.Width;
            }

            if (glowLayer_.GeomLayer != null)
            {
                glowBarWidth_ = glowLayer_.GeomLayer.Width;
            }
        }

        public void ResetBarAt(float value)
        {
            // Setting the value and then resetting makes the bar jump to the value with no
            // animation. The following SetValue keeps the same target.
            dynamicValue_.SetValue(value);
            dynamicValue_.Reset();
            SetValue(value);
        }

        public void Show(bool visible)
        {
            if (visible)
            {
                // The bar is refilled only when it was not already fully visible, so calling
                // Show(true) repeatedly does not interrupt an animation in progress.
                if (Opacity != 1f)
                {
                    //player has health, values need to be reset so they animate back to playerHUD
                    ResetBarAt(1);
                    
                }
                Opacity = 1f;
            }
            else
            {
                Opacity = 0f;
            }
        }
        #endregion

        #region Non-Public Functionality
        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            if (activeFullLayer_ == null) return;

            dynamicValue_.Update(e.TimeStep);

            if (GlobalConfig.DEBUG_HUD_OPTIMISATION)
            {
                // While the fill spring is at rest, the children skip update and transform work.
                bool dimmed = dynamicValue_.IsResting();
                this.DisableChildrenUpdate = dimmed;
                this.DisableChildrenUpdateTransforms = dimmed;
            }

            DynaPosX.SetValue(visiblePos_.X);
            DynaPosY.SetValue(visiblePos_.Y);

            // The glow is cleared every frame and is only lit again by the non-Normal branch
            // below.
            glowLayer_.Opacity = 0f;

            float barEdgeFixOffset = 0.01f;

            // The glow opacity is |sin(4t)|·0.75, so it pulses between 0 and 0.75 about every
            // 0.785 time units. Each frame the target position is also jittered randomly by up to
            // ±5 on each axis.
            if (state_ != BarState.Normal)
            {
                glowLayer_.Opacity = MathUtils.Abs(MathUtils.Sin(e.Time * 4f)) * 0.75f;
                DynaPosX.SetValue(visiblePos_.X + 5f * MathUtils.Random(-1f, 1f));
                DynaPosY.SetValue(visiblePos_.Y + 5f * MathUtils.Random(-1f, 1f));
            }


            if (fromRight_)
            {
                // When filling from the right, the clipped-away part is on the left. A value of
                // 0.6 gives ClippingStartX 0.4 and an empty-layer ClippingEndX of 0.41, so the two
                // layers overlap by 0.01.
                activeFullLayer_.ClippingStartX = 1f - dynamicValue_.GetValue();

                if (activeFullLayer_.GeomLayer != null && glowLayer_.GeomLayer != null)
                {
                    float barRightEdge = activeFullLayer_.PosX + fullBarWidth_;
                    float barCut = barRightEdge - (fullBarWidth_ * activeFullLayer_.ClippingStartX);

                    // Example: full PosX 200 and width 100, ClippingStartX 0.4 and glow width 100
                    // give a right edge of 300 and a cut at 260. The glow ClippingStartX is then
                    // 40/100 + 0.075 = 0.475.
                    glowLayer_.ClippingStartX = (barRightEdge - barCut) / glowBarWidth_ + 0.075f;
                }

                emptyLayer_.ClippingEndX = 1f - dynamicValue_.GetValue() + barEdgeFixOffset;
            }
            else
            {
                // When filling from the left, a value of 0.6 gives ClippingEndX 0.6 and an
                // empty-layer ClippingStartX of 0.59.
                activeFullLayer_.ClippingEndX = dynamicValue_.GetValue();

                if (activeFullLayer_.GeomLayer != null && glowLayer_.GeomLayer != null)
                {
                    float barLeftEdge = activeFullLayer_.PosX - fullBarWidth_;
                    float glowLeftEdge = glowLayer_.PosX  - glowBarWidth_;
                    float barCut = barLeftEdge + (fullBarWidth_ * activeFullLayer_.ClippingEndX);

                    // Example: full and glow both have PosX 200 and width 100, and ClippingEndX is
                    // 0.6. The left edges are 100 and the cut is at 160, so the glow ClippingEndX
                    // is 60/100 − 0.075 = 0.525.
                    glowLayer_.ClippingEndX = (barCut - glowLeftEdge) / glowBarWidth_ - 0.075f;
                }
                emptyLayer_.ClippingStartX = dynamicValue_.GetValue() - barEdgeFixOffset ;
            }
        }
        #endregion
    }
}
