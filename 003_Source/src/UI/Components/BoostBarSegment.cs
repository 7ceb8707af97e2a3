/*
 * UI clip for one boost bar segment, built from three child layers named from the prefix and a
 * 1-based index. The hover layer's opacity pulsing is staggered by index. UpdateByValue drives the
 * opacity of the active and hover layers, while the inactive layer stays as created.
 */
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class BoostBarSegment : DisplayClip
    {
        DisplayClip inactive_;
        DisplayClip active_;
        DisplayClip hover_;

        public BoostBarSegment( DisplayStage stage, string layersPrefix, int index ) :
            base( stage )
        {
            // Prefix "boost" with index 0 gives "boost_1_inactive", "boost_1_active" and
            // "boost_1_hover".
            inactive_ = CreateChild( layersPrefix + "_" + ( index + 1 ) + "_inactive", false );
            active_ = CreateChild( layersPrefix + "_" + ( index + 1 ) + "_active" , false );
            hover_ = CreateChild( layersPrefix + "_" + ( index + 1 ) + "_hover", false );

            hover_.EnableOpacityPulsing = true;
            hover_.OpacityPulsingPhaseOffset = -0.1f * index;
            hover_.OpacityPulsingFrequency = 1.5f;
            hover_.OpacityPulsingAmplitude = 0.7f;
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
        }

        public void UpdateByValue( float valueNormal01, float valueHover01 )
        {
            active_.Opacity = valueNormal01;
            hover_.Opacity = valueHover01;
        }
    }
}
