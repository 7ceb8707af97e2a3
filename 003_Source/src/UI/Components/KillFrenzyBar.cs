/*
 * On-screen bar that shows one smoothed 0..1 frenzy value split across a row of segment clips.
 * Initialize creates the segments and sets up the animated timer, opacity and scale values.
 * SetFrenzyTimer feeds in new values. Each Update advances the timer and gives every segment its
 * own share of the fill. DoShake adds velocity to the vertical scale.
 */
using System.Collections.Generic;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using Engine.Framework;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using Engine.Math;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class KillFrenzyBar : DisplayClip
    {
        List<KillFrenzyBarSegment> segments_ = new List<KillFrenzyBarSegment>();
        DynamicFloat valueFrenzyTimer_;

        public KillFrenzyBar(DisplayStage stage)
            : base(stage)
        {
        }

        /// <summary>
        /// Segments are added both as display children and to segments_. Segment i is given index
        /// i, which later fixes its share of the bar.
        /// </summary>
        internal void Initialize(string layersPrefix, int numOfSegments)
        {
            for (int i = 0; i < numOfSegments; i++)
            {
                var seg = new KillFrenzyBarSegment(this.Stage, layersPrefix, i);
                AddChild(seg);
                segments_.Add(seg);
            }

            DynaOpacity.InitializeLinear(2f);
            valueFrenzyTimer_.InitializeSpring(100, 3.0f, 0.3f);
            DynaScaleX.InitializeSpring(100, 3.0f, 0.3f);
            DynaScaleY.InitializeSpring(100, 3.0f, 0.3f);
        }

        public void SetFrenzyTimer(float value01)
        {
            valueFrenzyTimer_.SetValue(value01);
        }

        public void DoShake()
        {
            // Only the velocity is changed, so the spring pushes the vertical scale away from rest
            // and settles it back.
            DynaScaleY.SetVelocity(5f);
        }

        public void UpdateSegments()
        {
            int count = segments_.Count;
            // Skips the work when Initialize has not created any segments.
            if (count == 0)
                return;

            float segFull = 1.0f / count;
            float v = valueFrenzyTimer_.GetValue();
            for (int i = 0; i < count; i++)
            {
                var seg = segments_[i];
                // Each segment fills its own 1/count slice. Example: 4 segments and v = 0.6 give
                // v/segFull = 2.4, so segments 0 and 1 get 1, segment 2 gets 0.4 and segment 3
                // gets 0.
                float val = Functions.Clamp(v / segFull - i, 0f, 1f);
                seg.UpdateByValue(val);
            }
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // The timer advances before the segments read it, so they show this frame's value.
            valueFrenzyTimer_.Update(e.TimeStep);
            UpdateSegments();
        }
    }
}
