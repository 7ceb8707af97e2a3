/*
 * Draws a bar split into equal segments and gives each one a fill from 0 to 1 for two values, a
 * boost value and a hover value. SetValues only sets targets on two spring-driven DynamicFloats.
 * Each Update steps both springs by the frame time and then spreads their current values across
 * the segments, so the bar eases toward new values instead of jumping. Initialize must run first
 * to create the segments.
 */
using System.Collections.Generic;

using Engine.Framework;
using Engine.Math;

using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class BoostBar : DisplayClip
    {
        private List<BoostBarSegment>   segments_ = new List<BoostBarSegment>();
        private DynamicFloat            valueBoost_;
        private DynamicFloat            valueHoover_;

        public BoostBar(DisplayStage stage) : base(stage) { }


        internal void   Initialize(string layersPrefix, int numOfSegments)
        {
            for (int i = 0; i < numOfSegments; i++)
            {
                var segment = new BoostBarSegment(Stage, layersPrefix, i);
                AddChild(segment);
                segments_.Add(segment);
            }

            // Both springs get the same settings, so the boost and hover fills move at the same
            // pace.
            valueBoost_.InitializeSpring(100, 3, 0.3f, true);
            valueHoover_.InitializeSpring(100, 3, 0.3f, true);
        }

        public void SetValues(float value01, float hover01)
        {
            valueBoost_.SetValue(value01);
            valueHoover_.SetValue(hover01);
        }

        public void UpdateSegments()
        {
            int totalSegments = segments_.Count;
            // With no segments, because Initialize was not called or was called with zero, there
            // is nothing to fill.
            if (totalSegments == 0)
                return;

            float normClipSize = 1.0f / totalSegments;
            float normBoost = valueBoost_.GetValue();
            float normHover = valueHoover_.GetValue();
            for (int i = 0; i < totalSegments; i++)
            {
                var segment = segments_[i];

                // Scales the whole-bar value into segment units and subtracts the segment index.
                // With 4 segments and a value of 0.6, that gives 2.4, so segments 0 and 1 are
                // full, segment 2 is at 0.4 and segment 3 is empty.
                float segmentValueBoost = Functions.Clamp(((normBoost) / normClipSize) - i, 0, 1);
                float segmentValueHover = Functions.Clamp(((normHover) / normClipSize) - i, 0, 1);
                segment.UpdateByValue(segmentValueBoost, segmentValueHover);
            }
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            valueBoost_.Update(e.TimeStep);
            valueHoover_.Update(e.TimeStep);

            UpdateSegments();
        }
    }
}
