/*
 * Wraps one child clip and, every frame, scales and tilts it along two sine waves so that it
 * pulses in place. The phase offset given at construction shifts both waves, so several indicators
 * can move out of step with each other.
 */
using System;

using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;

using Engine.Framework;
using Engine.Math;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class PulsingIndicator : DisplayClip
    {
        #region ##### PRIVATE ######

        private DisplayClip icon_;

        private Single phaseOffset_;

        private Boolean copyIcon_;
        
        #endregion // PRIVATE


        #region ##### PUBLIC #####

        public PulsingIndicator(DisplayStage stage, String layerName, Single phaseOffset, 
                                Boolean copyIcon = false)
            : base(stage)
        {
            icon_ = CreateChild(layerName, copyIcon);

            copyIcon_ = copyIcon;
            phaseOffset_ = phaseOffset;
        }


        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // A copied icon is moved to this clip's origin once creation has completed.
            if (copyIcon_)
                {
                    icon_.PosX = 0;
                    icon_.PosY = 0f;
                }
        }


        #endregion // PUBLIC


        #region ##### HANDLERS #####

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // The phase offset is counted in cycles, so 0.5 puts an indicator half a wave out of
            // step. Scale runs from 0.8 to 1.2 at 0.9 cycles per time unit. Rotation swings ±0.1
            // at 0.5 cycles per time unit, so the two waves drift in and out of step with each
            // other.
            Single scalingStep  = 0.20f * Functions.Sin((phaseOffset_ + (e.Time * 0.9f)) * 2.0f * Functions.Pi);
            Single rotationStep = 0.10f * Functions.Sin((phaseOffset_ + (e.Time * 0.5f)) * 2.0f * Functions.Pi);

            Single scale = 1.0f + scalingStep;

            icon_.ScaleX = scale;
            icon_.ScaleY = scale;

            icon_.Rotation = rotationStep;
        }

        #endregion // HANDLERS

    }
}
