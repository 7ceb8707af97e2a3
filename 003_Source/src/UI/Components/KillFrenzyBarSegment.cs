/*
 * One segment of a bar built from two named child layers: a base layer and a pulsing "_hover"
 * layer. UpdateByValue drives both layers' opacity from a single value.
 */
namespace GartaLix.ObjectSystem.UI.Components
{
    using GartaLix.ObjectSystem.UI.Generic.Components;
    using GartaLix.ObjectSystem.UI.Generic.Stages;

    //===========================================================================

    public class KillFrenzyBarSegment : DisplayClip
    {
        private DisplayClip active_;
        private DisplayClip hover_;

        public KillFrenzyBarSegment( DisplayStage stage, string layersPrefix, int index )
            : base( stage )
        {
            // The layer names use a 1-based suffix, so index 0 loads "prefix_1" and
            // "prefix_1_hover".
            active_ = CreateChild( layersPrefix + "_" + ( index + 1 ), false );
            hover_ = CreateChild( layersPrefix + "_" + ( index + 1 ) + "_hover", false );

            hover_.EnableOpacityPulsing = true;
            // Each segment starts its pulse 0.1 earlier than the last (index 3 gives −0.3), so the
            // pulse ripples along the bar.
            hover_.OpacityPulsingPhaseOffset = -0.1f * index;
            hover_.OpacityPulsingFrequency = 1.5f;
            hover_.OpacityPulsingAmplitude = 0.7f;
        }

        public void UpdateByValue( float value )
        {
            active_.Opacity = value;
            hover_.Opacity = value;
        }
    }
}
