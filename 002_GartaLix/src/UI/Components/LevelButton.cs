/*
 * Draws a level-select button with a pulsing focus marker and two rows of star pairs, one for
 * score levels and one for challenges, sized by GlobalConfig counts. Each pair holds an empty star
 * at index 0 and a full star at index 1; OnCreationCompleted lays them out relative to the button
 * graphic with full stars hidden, and the ScoreStars and ChallengeStars accessors expose them for
 * other code to set. Update scales the marker with focus and, on a slot flagged by SetNoStars,
 * hides every star each frame.
 */
using System;

using Engine.Graphics;
using Engine.Math;

using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;

using GartaLix.UI.Stages;

namespace GartaLix.UI.Components
{
    public class LevelButton : PushButton
    {
        /// <summary>
        /// Extra offset of (2, 3) applied only to the empty stars, relative to the full ones.
        /// </summary>
        private static readonly Vector2 starOffset_ = new Vector2(2.0f, 3f);
        // parent page
        MenuPageSelectLevel parentPage_;
        // gfx elements
        DisplayClip markerClip_;

        /// <summary>
        /// Indexed [star][state]: state 0 is the empty star, 1 the full star.
        /// </summary>
        DisplayClip[][] scoreStars_ = new DisplayClip[GlobalConfig.PROPER_SCORE_LEVEL_CNT][];
        DisplayClip[][] challengeStars_ = new DisplayClip[GlobalConfig.PROPER_CHALLENGES_CNT][];

        // flag telling if we have hover over selection
        bool hoverEnabled_;

        // level index
        int levelIndex_;

        /// <summary>
        /// A hack! This slot represents the BOSS slot which shows no stars.
        /// </summary>
        bool noStars_;

        // accessors
        public int LevelIndex { get { return levelIndex_; } set { levelIndex_ = value; } }
        public DisplayClip[][] ScoreStars { get { return scoreStars_; } }
        public DisplayClip[][] ChallengeStars { get { return challengeStars_; } }

        // constructor
        public LevelButton(MenuPageSelectLevel stage, string hitAreaLayerName,
            string markerLayerName, string labelLayerName, string graphicsLayerName, string graphicsHoverLayerName, RenderableFont font, RenderableFont fontFocus)
            : base(stage, hitAreaLayerName, labelLayerName, graphicsLayerName, graphicsHoverLayerName, null, font, fontFocus)
        {
            parentPage_ = stage;
            // The marker lives inside the graphics grip next to the stars.
            markerClip_ = GfxGrip.CreateChild(markerLayerName, true);

            // stars son
            for (int i = 0; i < scoreStars_.Length; i++)
            {
                scoreStars_[i] = new DisplayClip[2];
                scoreStars_[i][0] = GfxGrip.CreateChild("star_empty", true);
                scoreStars_[i][1] = GfxGrip.CreateChild("star_full", true);
            }
            for (int i = 0; i < challengeStars_.Length; i++)
            {
                challengeStars_[i] = new DisplayClip[2];
                challengeStars_[i][0] = GfxGrip.CreateChild("star_empty", true);
                challengeStars_[i][1] = GfxGrip.CreateChild("star_full", true);
            }
        }

        // event when clip is created
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // init stuff
            markerClip_.DynaOpacity.InitializeLinear(3f, false);
            markerClip_.PosX = GfxFocus.PosX;
            markerClip_.PosY = GfxFocus.PosY;
            markerClip_.SetOpacityPulsing(0.3f, 1.2f, 0f);

            // horizontal and vertical offsets
            float height = Gfx.GeomLayer.Height;
            float width = Gfx.GeomLayer.Width;
            float ho = 0.25f;   // maximal 4 stars
            float vo = 0.0f;    // if horizontal is wrong, it should be 0
            float vto = 0.2f;
            float vbo = 0.8f;

            // stars son
            for (int i = 0; i < scoreStars_.Length; i++)
            {
                // Stars are spaced a quarter of the graphic width apart, starting a quarter to the
                // left: i = 0, 1, 2 give -0.25w, 0 and +0.25w from Gfx.PosX. The score row sits at
                // 0.2 - 0.5 = -0.3 of the height from Gfx.PosY, and with vo at 0 every star in a
                // row shares one Y.
                scoreStars_[i][0].PosX = Gfx.PosX + width * (ho * i - ho) + starOffset_.X;
                scoreStars_[i][0].PosY = Gfx.PosY + height * (vto - 0.5f + vo * i) + starOffset_.Y;
                scoreStars_[i][0].Opacity = 1f;
                scoreStars_[i][1].PosX = Gfx.PosX + width * (ho * i - ho);
                scoreStars_[i][1].PosY = Gfx.PosY + height * (vto - 0.5f + vo * i);
                scoreStars_[i][1].Opacity = 0f;
            }
            for (int i = 0; i < challengeStars_.Length; i++)
            {
                challengeStars_[i][0].PosX = Gfx.PosX + width * (ho * i - ho) + starOffset_.X;
                // Challenge stars use vbo, placing their row at 0.8 - 0.5 = +0.3 of the height,
                // opposite the score row.
                challengeStars_[i][0].PosY = Gfx.PosY + height * (vbo - 0.5f + vo * i) + starOffset_.Y;
                challengeStars_[i][0].Opacity = 1f;
                challengeStars_[i][1].PosX = Gfx.PosX + width * (ho * i - ho);
                challengeStars_[i][1].PosY = Gfx.PosY + height * (vbo - 0.5f + vo * i);
                challengeStars_[i][1].Opacity = 0f;
            }
        }

        // override enable method
        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);

            // Stored so Update shows GfxFocus whenever the button is enabled, regardless of focus.
            hoverEnabled_ = enable;
        }

        // set this level as a boss level
        public void SetNoStars(bool noStars)
        {
            noStars_ = noStars;
        }

        // update
        protected override void Update(Engine.Framework.UpdateEventArgs e)
        {
            base.Update(e);

            // menu slot control
            bool focus = HasFocus();
            // GfxFocus follows the enabled state, while the marker below follows actual focus.
            GfxFocus.Opacity = hoverEnabled_ ? 1f : 0f;

            // update marker
            markerClip_.Opacity = (focus) ? 1f : 0f;
            // Marker scale oscillates from 1.05 to 1.15 around 1.1 at its pulsing frequency.
            float scaler = 1.1f + 0.05f * Engine.Math.Functions.Sin(e.Time * markerClip_.OpacityPulsingFrequency * Functions.TWO_PI);
            markerClip_.ScaleX = scaler;
            markerClip_.ScaleY = scaler;

            // 0 - empty, 1 - full
            if (noStars_)
            {
                for (int i = 0; i < scoreStars_.Length; i++)
                {
                    scoreStars_[i][0].Opacity = 0f;
                    scoreStars_[i][1].Opacity = 0f;
                }
                for (int i = 0; i < challengeStars_.Length; i++)
                {
                    challengeStars_[i][0].Opacity = 0f;
                    challengeStars_[i][1].Opacity = 0f;
                }
            }
        }
    }
}
