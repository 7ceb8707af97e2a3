/*
 * Draws an experience bar from stacked clipped layers. A full layer runs up to the settled value,
 * an empty-styled layer runs from there to the animated value, and a glow covers the whole width.
 * SetValuesWithDelay stores both values and starts the inherited animated value moving toward the
 * bonus target. Update then recomputes the clip ranges every frame. Once the animated value passes
 * 1, Update latches a level-up that pulses the bar's opacity and keeps the full and empty layers
 * collapsed until the next SetValuesWithDelay call.
 */
using System;

using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Components;

using GartaLix.ObjectSystem.Utils;

using Engine.Framework;
using Engine.Math;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class ExperienceBar : PushOverBar
    {

        #region ##### PRIVATE #####

        private Single basicValue_;

        private Single bonusValue_;

        /// <summary>
        /// Set the first frame the animated value exceeds 1; only SetValuesWithDelay clears it.
        /// </summary>
        private Boolean newLevel_;

        #endregion // PRIVATE


        #region ##### PUBLIC #####

        public Boolean IsNewLevel
        {
            get { return newLevel_; }
        }


        public ExperienceBar(DisplayStage stage) 
            : base(stage)
        { }

        /// <summary>
        /// Values are fractions of the bar's width, and anything above 1 means past full. Calling
        /// this clears the level-up state and restores full opacity.
        /// </summary>
        public void SetValuesWithDelay(Single basicValue, Single bonusValue,Single delay)
        {
            basicValue_ = basicValue;
            bonusValue_ = bonusValue;
  
            dynamicValue_.SetValueWithDelay(bonusValue_,delay);
            newLevel_ = false;
            Opacity = 1f;
        }


        /// <summary>
        /// Only the full clip is registered, under ActiveFullClip.First, and it becomes the active
        /// full layer. Clipping is turned on for every layer except the background, so Update can
        /// crop them horizontally.
        /// </summary>
        public override void InitBar(String backgroundClipName,
                                        String emptyClipName, String fullClipName, 
                                        String glowClipName)
        {
            backgroundLayer_ = CreateChild(backgroundClipName, true);
            glowLayer_       = CreateChild(glowClipName, true);
            DisplayClip fullLayer = CreateChild(fullClipName, true);

            fullLayer.EnableClipping = true;

            fullLayers_.Add(ActiveFullClip.First, fullLayer);

            emptyLayer_  =  CreateChild(emptyClipName, true);
            activeFullLayer_ = fullLayer;
            activeFullLayer_.EnableClipping = true;
            emptyLayer_.EnableClipping = true;
            glowLayer_.EnableClipping = true;
        }
        #endregion // PUBLIC


        #region ##### HANDLERS #####

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // Nothing is cropped until the active full layer has geometry.
            if (activeFullLayer_.GeomLayer == null)
            {
                return;
            }

            glowLayer_.ClippingStartX = 0;
            glowLayer_.ClippingEndX = 1;

            // The full part ends at the smaller of the animated and basic values. Example: basic
            // 0.4 and animated 0.6 give full 0..0.4 and empty 0.4..0.6; animated 0.3 gives full
            // 0..0.3 and a zero-width empty span.
            if (dynamicValue_.GetValue() <= basicValue_)
            {
                activeFullLayer_.ClippingEndX = dynamicValue_.GetValue();
            }
            else
            {
                activeFullLayer_.ClippingEndX = basicValue_;
            }

            emptyLayer_.ClippingStartX = activeFullLayer_.ClippingEndX;
            emptyLayer_.ClippingEndX = dynamicValue_.GetValue();
            
            // This triggers once only, because the flag blocks repeats. The value is zeroed here,
            // and the branch below then sets it to the remainder.
            if (dynamicValue_.GetValue() > 1f && !newLevel_)
            {
                newLevel_ = true;
                dynamicValue_.SetValue(0f);
                dynamicValue_.Reset();
            }
           

            if (newLevel_)
            {
                // Opacity pulses between 0.1 and 0.85 as |sin(4t)| swings from 0 to 1.
                Opacity = Functions.Abs(Functions.Sin(e.Time * 4)) * 0.75f + 0.1f;
                
                activeFullLayer_.ClippingEndX = 0;
                emptyLayer_.ClippingEndX = 0;
                // Whole units are subtracted until at most 1 is left: 2.3 becomes 0.3, while 2.0
                // stops at 1.0. Because the field itself changes, later frames reuse the
                // remainder.
                if (bonusValue_ > 1f)
                {
                    while (bonusValue_ > 1f)
                        bonusValue_--;
                }
                dynamicValue_.SetValue(bonusValue_);                
                
            } 
            else
            {
                Opacity = 1f;
            }
        }

        #endregion // HANDLERS
    }
}
