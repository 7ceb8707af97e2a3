/*
 * Plays a scripted cutscene world for a fixed 54 seconds, drawing timed, localized subtitles and
 * black fade-in and fade-out quads over it. When the timer runs out in OnUpdate, or the player
 * releases a skip key, mouse button or controller button, Skip replaces this state with the main
 * menu. The subtitle font is created in the constructor only when the project language differs
 * from the default. While that font is null, OnPaint draws no subtitles and only the fades remain.
 * Each paint reads the state's Time and shows every subtitle whose two-second window contains it,
 * stacked upward from a fixed baseline.
 */
using System;
using Engine.Graphics;
using Engine.Framework;
using Engine.Input;
using Engine.ObjectSystem;
using Engine.Imaging;
using GartaLix.ObjectSystem.Utils;


///////////////////////////////////////////////////////////////////////////////////////////////////
namespace GartaLix.GameStates
{
    public class CutsceneState : GameWorldState
    {
        ///////////////////////////////////////////////////////////////////////////////////////////////

        #region Constants


        private static readonly string cutscenePath_ = "worlds\\cutscene.world";
        private static readonly string fontPath_ = "fonts\\Titillium-Bold.otf";
        private static readonly string fontPathCyrillic_ = "fonts\\AndikaAmArea-R.ttf";

        /// <summary>
        /// Total cutscene length in seconds, used both to end the state in OnUpdate and to start
        /// the fade-out one second earlier, at 53 s.
        /// </summary>
        private const float duration_ = 54f;
        /// <summary>
        /// Subtitle cue frames are divided by this rate to get seconds: frame 135 becomes 4.5 s, so
        /// that line shows from 4.5 s until just before 6.5 s.
        /// </summary>
        private const float frameRate_ = 30f;
        private const float subtitleDuration_ = 2f;
        private const float fadeInDuration_ = 1f;
        private const float fadeOutDuration_ = 1f;
        private const float fontSize_ = 36f;
        private const float lineSpacing_ = 1.5f;
        /// <summary>
        /// Virtual y of the lowest subtitle line; when several lines overlap, earlier ones are
        /// pushed upward from here.
        /// </summary>
        private const int subtitlePosition_ = 1000;

        private static readonly Color3 textColor_ = Color3.White;
        /// <summary>
        /// Cues are listed in ascending frame order, so overlapping lines stack oldest on top:
        /// frame 325 (10.83 s) and frame 345 (11.5 s) both show between 11.5 s and 12.83 s.
        /// </summary>
        private static readonly Subtitle[] subtitles_ = { new Subtitle(30, "cut_cloud_001"),
                                                          new Subtitle(135, "cut_cloud_002"),
                                                          new Subtitle(200, "cut_cloud_003"),
                                                          new Subtitle(260, "cut_cloud_004"),
                                                          new Subtitle(325, "cut_cloud_005"),
                                                          new Subtitle(345, "cut_cloud_006"),
                                                          new Subtitle(370, "cut_cloud_007"),
                                                          new Subtitle(445, "cut_cloud_008"),
                                                          new Subtitle(500, "cut_cloud_009"),
                                                          new Subtitle(595, "cut_cloud_010"),
                                                          new Subtitle(655, "cut_cloud_011"),
                                                          new Subtitle(920, "cut_cloud_012"),
                                                          new Subtitle(1070, "cut_cloud_013"),
                                                          new Subtitle(1230, "cut_cloud_014")
                                                        };

        #endregion


        /// <summary>
        /// Null when the default language is active, which turns off subtitle drawing in OnPaint.
        /// </summary>
        private RenderableFont font_;


        ///////////////////////////////////////////////////////////////////////////////////////////////

        public CutsceneState()
            : base(cutscenePath_, true, true)
        {
            // load font

            if (Project.LanguageCode != Project.Configuration.DefaultLanguageCode)
            {
                // Russian gets a font with Cyrillic glyphs; every other non-default language uses
                // the Titillium font.
                font_ = new RenderableFont(Project.LanguageCode == "ru" ? fontPathCyrillic_ : fontPath_, fontSize_);
                font_.CoordSystem = FontCoordSystem.Virtual;
                font_.FontEffects = FontEffects.Outline;
                font_.OutlineColor = Color3.Black;
                font_.OutlineOpacity = 1f;
                font_.OutlineWidth = 2;
            }

            if (GlobalConfig.LOAD_MUSIC_FROM_FILESYSTEM)
            {
                var backgroundMusic = GameWorld.Components.TryGetItemOfType<BackgroundMusic>();
                if (backgroundMusic != null)
                {
                    backgroundMusic.MusicPath = "file://" + backgroundMusic.MusicPath;
                }
            }
        }

        /// <summary>
        /// The font is released only on explicit disposal, and nulling it stops OnPaint from using
        /// it afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // dispose font

            if (disposing && font_ != null)
            {
                font_.Dispose();
                font_ = null;
            }

            base.Dispose(disposing);
        }


        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // finish at the end

            if (e.Time >= duration_)
            {
                Skip();
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // draw subtitles

            if (font_ != null)
            {
                // The first pass counts active subtitles so the start y can be raised, letting the
                // last line land on subtitlePosition_. For example, with a font LineHeight of 40
                // the spacing is 60, so two lines start at y 940 and 1000.
                int numSubtitles = 0;
                for (int i = 0; i < subtitles_.Length; ++i)
                {
                    float time = subtitles_[i].Frame / frameRate_;
                    // The window is half-open: a cue is active from its start time up to, but not
                    // including, start plus two seconds.
                    if (Time >= time && Time < time + subtitleDuration_) ++numSubtitles;
                }
                if (numSubtitles > 0)
                {
                    int lineHeight = (int)Math.Round(font_.LineHeight * lineSpacing_);
                    int y = subtitlePosition_ - lineHeight * (numSubtitles - 1);
                    for (int i = 0; i < subtitles_.Length; ++i)
                    {
                        float time = subtitles_[i].Frame / frameRate_;
                        if (Time >= time && Time < time + subtitleDuration_)
                        {
                            font_.Type(Project.StringTable.GetValue(subtitles_[i].Id), 0, y, 1920,
                                       lineHeight, TextAlignment.Center, textColor_);
                            y += lineHeight;
                        }
                    }
                }
            }

            // draw fadein/fadeout

            if (Time < fadeInDuration_)
            {
                // Fade-in opacity falls linearly from 1 to 0 over the first second: at Time 0.25
                // the quad is drawn at 0.75.
                RenderableQuad quad = RenderableQuad.Fullscreen;
                quad.Render(e.Renderer, Color3.Black, 1f - (float)Time / fadeInDuration_);
            }

            // Fade-out opacity rises from 0 at 53 s to 1 at 54 s: at Time 53.5 the quad is drawn
            // at 0.5.
            if (Time > duration_ - fadeOutDuration_)
            {
                RenderableQuad quad = RenderableQuad.Fullscreen;
                quad.Render(e.Renderer, Color3.Black, (float)(Time - (duration_ - fadeOutDuration_)) / fadeOutDuration_);
            }
        }


        protected override void OnKeyReleased(KeyEventArgs e)
        {
            base.OnKeyReleased(e);

            // Only Esc, Space and Return skip; other keys are passed to the base handler and
            // otherwise ignored.
            if (e.KeyCode == KeyCode.Esc || e.KeyCode == KeyCode.Space || e.KeyCode == KeyCode.Return)
            {
                Skip();
            }
        }


        protected override void OnMouseButtonReleased(MouseButtonEventArgs e)
        {
            base.OnMouseButtonReleased(e);

            // Any mouse button release skips, with no check on which button.
            Skip();
        }


        protected override void OnControllerButtonReleased(ControllerButtonEventArgs e)
        {
            base.OnControllerButtonReleased(e);

            // Any controller button release skips as well.
            Skip();
        }


        /// <summary>
        /// Single exit point shared by the timer and every input handler; it always finishes into a
        /// new MainMenuState.
        /// </summary>
        public void Skip()
        {
            Finish(new MainMenuState());
        }


        /// <summary>
        /// Immutable pair of a cue frame at 30 fps and a string table id resolved each paint.
        /// </summary>
        private struct Subtitle
        {
            public Subtitle(int frame, string id)
            {
                frame_ = frame;
                id_ = id;
            }

            public int Frame { get { return frame_; } }
            public string Id { get { return id_; } }
			
			private int frame_;
            private string id_;
        }
    }
}
