/*
 * Builds and runs the end-of-level debriefing dialog. A top panel carries a victory or defeat
 * header. On victory, a bottom panel shows level score stars, the two players' scores and
 * experience bars, and three challenge slots; there is also a separate stats screen and three
 * slide buttons. InitDisplayClips builds the clip tree under two grips, and OnCreationCompleted
 * sets up the star animations, reads the map's star thresholds and hides the dialog.
 * SetDisplayState chooses the victory, loss or tutorial layout, and on victory SetResultData loads
 * the targets that OnUpdate animates each frame through UpdateDebriefingData. For two seconds
 * after each SetDisplayState call, button clicks call SetPointsImmediately instead of raising
 * requests on the LevelManager.
 */
#region using

using System.Collections.Generic;

using Engine.Framework;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Input;

using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.Utils;

#endregion using

namespace GartaLix.ObjectSystem.UI.Stages
{
    internal class DisplayStageDlgDebriefing : DisplayStageIngameDlgBase
    {
        /// <summary>
        /// Passed to SetDisplayState; any value other than Hidden shows the dialog.
        /// </summary>
        public enum VisiblityState
        {
            Hidden = 0,
            Visible = 1,
        }

        #region fields

        #region fonts

        /// <summary>
        /// All six fonts are built in the constructor with the same black outline and shadow
        /// settings and differ only in source path and size.
        /// </summary>
        private RenderableFont fontTitle_;
        private RenderableFont fontCategoryTitles_;
        private RenderableFont fontChallengeTitles_;
        private RenderableFont fontScoreTitles_;
        private RenderableFont fontScoreNumbers_;
        private RenderableFont fontStats_;

        #endregion fonts

        #region Display Clips

        #region Top

        /// <summary>
        /// The two grips are unnamed parent clips created in InitDisplayClips. Moving or fading a
        /// grip moves or fades everything built under it, including the buttons, which hang off
        /// bottomGrip_.
        /// </summary>
        private DisplayClip topGrip_;
        private DisplayClip topMainFrame_;
        private DisplayClip topBackgroundVictory_;
        private DisplayClip topBackgroundDefeat_;
        private TextClip infoLabel_;

        #endregion Top

        #region Bottom

        /// <summary>
        /// Only one of the three bottom frames is given opacity 1 at a time, chosen in
        /// SetDisplayState by level status and the tutorial flag.
        /// </summary>
        private DisplayClip bottomGrip_;
        private DisplayClip bottomMainFrameVictory_;
        private DisplayClip bottomMainFrameDefeat_;
        private DisplayClip bottomMainFrameTutorial_;

        #region LevelScore Clips

        /// <summary>
        /// Parent of the level score group, created under the victory frame, so the group shows
        /// only when that frame is visible.
        /// </summary>
        private DisplayClip bottomLevelScoreGrip_;
        private DisplayClip backgroundTitleLevelScore_;
        private DisplayClip backgroundWindowLevelScore_;
        /// <summary>
        /// Parallel lists indexed by star: entry i of each list belongs to the same star, loaded
        /// from clips named with suffix i + 1. The filled star and its empty outline are swapped,
        /// and the glow is shown when a star is newly earned.
        /// </summary>
        private List<DisplayClip> levelScoreStars_;
        private List<DisplayClip> levelScoreStarsEmpty_;
        private List<DisplayClip> levelScoreStarsGlow_;
        private TextClip scoreLabel_;
        private TextClip timeLabel_;
        private TextClip scoreCounterLabel_;
        private TextClip timeCounterLabel_;
        private TextClip levelScoreTitleLabel_;
        /// <summary>
        /// Drives both the creation loop and the reveal loops. UpdateDebriefingData still addresses
        /// indices 0 to 2 directly, so the value must stay at least 3.
        /// </summary>
        private static int levelScoreStarsCnt_ = 3;

        #endregion LevelScore Clips

        #region PlayerScore Clips

        private DisplayClip bottomPlayersScoreGrip_;
        private DisplayClip backgroundTitlePlayersScore_;
        private DisplayClip backgroundWindowPlayersScore_;

        /// <summary>
        /// Icon CyE tuere on the player score
        /// </summary>
        private DisplayClip cyIconScore_;
        /// <summary>
        /// Icon Chrome Rex on the player score
        /// </summary>
        private DisplayClip chromeIconScore_;
        /// <summary>
        /// Icon CyE on the player experience
        /// </summary>
        private DisplayClip cyIconXp_;
        /// <summary>
        /// Icon Chrome Rex on the player experience
        /// </summary>
        private DisplayClip chromeIconXp_;
        /// <summary>
        /// The push-over bar splits one track between the two players' scores; each experience bar
        /// shows one player's progress inside the current level.
        /// </summary>
        private PushOverBar scoreBar_;
        private ExperienceBar chromeXpBar_;
        private ExperienceBar cyXpBar_;

        private TextClip playersScoreTitleLabel_;
        private TextClip chromeScoreLabel_;
        private TextClip cyScoreLabel_;
        private TextClip chromeXpLabel_;
        private TextClip cyXpLabel_;

        #endregion PlayerScore Clips

        #region Challenges Clips

        private DisplayClip bottomChallengeGrip_;
        private DisplayClip backgroundTitleChallenge_;
        private DisplayClip backgroundWindowChallenge_;

        /// <summary>
        /// Parallel lists indexed by challenge slot. The active frame, filled star and glow fade in
        /// for challenges unlocked in this play, while the inactive frame stays underneath.
        /// </summary>
        private List<DisplayClip> challengesInactive_;
        private List<DisplayClip> challengesActive_;
        private List<DisplayClip> challengeStars_;
        private List<DisplayClip> challengeStarsEmpty_;
        private List<DisplayClip> challengeStarsGlow_;
        private List<TextClip> challengeLabels_;
        private TextClip challengeTitleLabel_;

        /// <summary>
        /// SetResultData indexes ChallengesAlreadyUnlocked and the map's challenge list up to this
        /// count, so those must hold at least this many entries.
        /// </summary>
        private static int challengesCnt_ = 3;

        #endregion Challenges Clips

        #endregion Bottom

        #region Stats

        /// <summary>
        /// The stats screen hangs off the root clip, not off a grip, so it stays visible when the
        /// grips are faded out while it is open.
        /// </summary>
        private DisplayClip statsScreenGfx_;
        private TextClip statsScreenLblNames_;
        private TextClip statsScreenLblValues_;
        private TextClip statsTitleLbl_;
        private DisplayClip statsScreenGrip_;
        private SlideButton statsCloseBtn_;

        #endregion Stats

        #region Buttons

        /// <summary>
        /// Their roles depend on level status. On victory they are stats, try again and continue;
        /// on loss they are back and try again, with the middle button disabled and hidden.
        /// </summary>
        private SlideButton buttonRight_;
        private SlideButton buttonMid_;
        private SlideButton buttonLeft_;

        #endregion Buttons

        #endregion Display Clips

        #region Helper fields

        #region level score values

        /// <summary>
        /// Star thresholds taken from the current map in OnCreationCompleted. A star is earned when
        /// the animated running total is strictly greater than its threshold; if no map is found
        /// they stay 0.
        /// </summary>
        private int scoreStarLvl1_;
        private int scoreStarLvl2_;
        private int scoreStarLvl3_;

        #endregion level score values

        /// <summary>
        /// The profile's level after the mission. It is shown on the label only once the matching
        /// experience bar reports IsNewLevel.
        /// </summary>
        private int cyeNewXpLevel_ = 0;
        private int chromeNewXpLevel_ = 0;
        /// <summary>
        /// Sum of both players' scores. It is the target of the running total, the 90% gate for the
        /// per-player counters, and the divisor for the push-over bar's fraction.
        /// </summary>
        private int totalScore_;
        /// <summary>
        /// These start as DynamicFloat.Zero and are replaced with linear-animated instances in
        /// InitDynamicValues. cyScore_ follows Player1's score, chromeScore_ follows Player2's, and
        /// sumScore_ follows their sum.
        /// </summary>
        private DynamicFloat cyScore_ = DynamicFloat.Zero;
        private DynamicFloat chromeScore_ = DynamicFloat.Zero;
        private DynamicFloat sumScore_ = DynamicFloat.Zero;
        /// <summary>
        /// Used twice in SetResultData: as the linear rate, and as a multiplier on each target to
        /// give its velocity. Scaling by the target makes small and large scores count up over a
        /// similar span.
        /// </summary>
        private float floatsSpeed_ = 0.8f;
        /// <summary>
        /// Base delay before the counters start. Challenge reveals are delayed by multiples of it:
        /// 0.6 × (5 + i) gives 3.0, 3.6 and 4.2 for slots 0, 1 and 2.
        /// </summary>
        private float updateInterval_ = 0.6f;
        /// <summary>
        /// Time since the last SetDisplayState call, accumulated in OnUpdate. While it is below
        /// timeOfBtnUnlock_, clicks only skip ahead, and on victory the buttons stay at half
        /// opacity.
        /// </summary>
        private float holdBtnInterval_ = 0;
        private float timeOfBtnUnlock_ = 2f;
        /// <summary>
        /// Filled by callers through ChallengesAlreadyUnlocked before SetResultData runs. Slots
        /// already earned in earlier plays show filled at once and get no glow on reveal.
        /// </summary>
        private bool[] challengesAlreadyUnlocked_ = new bool[GlobalConfig.PROPER_CHALLENGES_CNT];
        private int scoreStarsAlreadyUnlocked_;

        #endregion Helper fields

        #region display properties

        /// <summary>
        /// Both stats labels are plain multi-line text; AddStatsData appends one line to each, so
        /// row i of names matches row i of values.
        /// </summary>
        public string StatsStringValues
        {
            get { return statsScreenLblValues_.Text; }
            set { statsScreenLblValues_.Text = value; }
        }
        public string StatsStringNames
        {
            get { return statsScreenLblNames_.Text; }
            set { statsScreenLblNames_.Text = value; }
        }

        protected override string ImagePath
        {
            get { return GlobalConfig.UI_FILE_INGAME_DEBRIEFING; }
        }

        protected override RenderLayers RenderLayer
        {
            get { return GlobalConfig.RENDER_LAYER_FOR_UI; }
        }

        /// <summary>
        /// Returns the field's own array, so callers write flags into it element by element rather
        /// than replacing it.
        /// </summary>
        public bool[] ChallengesAlreadyUnlocked
        {
            get { return challengesAlreadyUnlocked_; }
        }

        /// <summary>
        /// How many star levels was already unlocked in previous plays - for new play reveal only starts more than this value
        /// </summary>
        public int ScoreStarsAlreadyUnlocked
        {
            get { return scoreStarsAlreadyUnlocked_; }
            set { scoreStarsAlreadyUnlocked_ = value; }
        }

        #endregion display properties

        #endregion fields

        #region constructors

        /// <summary>
        /// Resolves three font files (messages, numbers, titles) for the level manager's language,
        /// so text in every label follows the current language. No clips exist yet; they are
        /// created later in InitDisplayClips.
        /// </summary>
        public DisplayStageDlgDebriefing(LevelManager levelMgr)
            : base(levelMgr)
        {
            string fontPath = FontsManager.GetFontPath(levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Messages);
            string fontNumbers = FontsManager.GetFontPath(levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Numbers);
            string fontTitles = FontsManager.GetFontPath(levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Titles);
            // Sizes here are read with a pixel-count coordinate system: 110 for the header, 50 for
            // section titles, 24 for body text and 30 for score numbers.
            fontTitle_ = new RenderableFont(fontTitles, 110.0f);
            fontTitle_.SubpixelAccuracy = true;
            fontTitle_.CoordSystem = FontCoordSystem.PixelCount;
            fontTitle_.FontEffects = Engine.Imaging.FontEffects.ShadowedOutline;
            fontTitle_.OutlineColor = Color3.Black;
            fontTitle_.OutlineOpacity = 1;
            fontTitle_.OutlineWidth = 2;
            fontTitle_.ShadowOffsetX = 3;
            fontTitle_.ShadowOffsetY = 3;
            fontTitle_.ShadowColor = Color3.Black;
            fontTitle_.ShadowOpacity = 1;

            fontCategoryTitles_ = new RenderableFont(fontTitles, 50f);
            fontCategoryTitles_.SubpixelAccuracy = true;
            fontCategoryTitles_.CoordSystem = FontCoordSystem.PixelCount;
            fontCategoryTitles_.FontEffects = Engine.Imaging.FontEffects.ShadowedOutline;
            fontCategoryTitles_.OutlineColor = Color3.Black;
            fontCategoryTitles_.OutlineOpacity = 1;
            fontCategoryTitles_.OutlineWidth = 2;
            fontCategoryTitles_.ShadowOffsetX = 3;
            fontCategoryTitles_.ShadowOffsetY = 3;
            fontCategoryTitles_.ShadowColor = Color3.Black;
            fontCategoryTitles_.ShadowOpacity = 1;

            fontStats_ = new RenderableFont(fontPath, 24f);
            fontStats_.SubpixelAccuracy = true;
            fontStats_.CoordSystem = FontCoordSystem.PixelCount;
            fontStats_.FontEffects = Engine.Imaging.FontEffects.ShadowedOutline;
            fontStats_.OutlineColor = Color3.Black;
            fontStats_.OutlineOpacity = 1;
            fontStats_.OutlineWidth = 2;
            fontStats_.ShadowOffsetX = 3;
            fontStats_.ShadowOffsetY = 3;
            fontStats_.ShadowColor = Color3.Black;
            fontStats_.ShadowOpacity = 1;

            fontChallengeTitles_ = new RenderableFont(fontPath, 24f);
            fontChallengeTitles_.SubpixelAccuracy = true;
            fontChallengeTitles_.CoordSystem = FontCoordSystem.PixelCount;
            fontChallengeTitles_.FontEffects = Engine.Imaging.FontEffects.ShadowedOutline;
            fontChallengeTitles_.OutlineColor = Color3.Black;
            fontChallengeTitles_.OutlineOpacity = 1;
            fontChallengeTitles_.OutlineWidth = 2;
            fontChallengeTitles_.ShadowOffsetX = 3;
            fontChallengeTitles_.ShadowOffsetY = 3;
            fontChallengeTitles_.ShadowColor = Color3.Black;
            fontChallengeTitles_.ShadowOpacity = 1;

            fontScoreTitles_ = new RenderableFont(fontPath, 24f);
            fontScoreTitles_.SubpixelAccuracy = true;
            fontScoreTitles_.CoordSystem = FontCoordSystem.PixelCount;
            fontScoreTitles_.FontEffects = Engine.Imaging.FontEffects.ShadowedOutline;
            fontScoreTitles_.OutlineColor = Color3.Black;
            fontScoreTitles_.OutlineOpacity = 1;
            fontScoreTitles_.OutlineWidth = 2;
            fontScoreTitles_.ShadowOffsetX = 3;
            fontScoreTitles_.ShadowOffsetY = 3;
            fontScoreTitles_.ShadowColor = Color3.Black;
            fontScoreTitles_.ShadowOpacity = 1;

            fontScoreNumbers_ = new RenderableFont(fontNumbers, 30f);
            fontScoreNumbers_.SubpixelAccuracy = true;
            fontScoreNumbers_.CoordSystem = FontCoordSystem.PixelCount;
            fontScoreNumbers_.FontEffects = Engine.Imaging.FontEffects.ShadowedOutline;
            fontScoreNumbers_.OutlineColor = Color3.Black;
            fontScoreNumbers_.OutlineOpacity = 1;
            fontScoreNumbers_.OutlineWidth = 2;
            fontScoreNumbers_.ShadowOffsetX = 3;
            fontScoreNumbers_.ShadowOffsetY = 3;
            fontScoreNumbers_.ShadowColor = Color3.Black;
            fontScoreNumbers_.ShadowOpacity = 1;
        }

        #endregion constructors

        #region methods

        #region Create Clips

        /// <summary>
        /// Shared factory for every label in the dialog. It creates a text child bound to the named
        /// layer of rootClip, gives it a linear opacity animation and a color, and fills the text
        /// from the string table only when textId is not null. Labels created with a null id stay
        /// empty until SetResultData or SetDisplayState writes them.
        /// </summary>
        internal void InitDlgLabel(out TextClip txtClip, DisplayClip rootClip, RenderableFont font, string layerName, string textId, Color3 color)
        {
            txtClip = rootClip.CreateTextChild(layerName, font, false);
            txtClip.DynaOpacity.InitializeLinear(2f, true);
            txtClip.TextColor = color;

            if (textId != null)
            {
                txtClip.Text = Helpers.GetStringtableText(textId);
            }
        }

        /// <summary>
        /// Creates the three buttons under the given root with linear opacity animation. The
        /// visible captions set here are overwritten by SetDisplayState for each level status.
        /// </summary>
        internal void InitButtons(DisplayClip rootClip)
        {
            // Each click delegate ignores the event data and forwards to a handler that first
            // checks the unlock timer.
            this.buttonLeft_ = this.InitSlideButton(
                    rootClip,
                    "back_label",
                    null,
                    false,
                    delegate(UiActionEventArgs e)
                    {
                        this.OnClickButLeft();
                    });
            this.buttonLeft_.DynaOpacity.InitializeLinear(2f, true);
            this.buttonMid_ = this.InitSlideButton(
                    rootClip,
                    "stats_label",
                    "debriefing_but_stats",
                    false,
                    delegate(UiActionEventArgs e)
                    {
                        this.OnClickButMid();
                    });
            this.buttonMid_.DynaOpacity.InitializeLinear(2f, true);
            this.buttonRight_ = this.InitSlideButton(
                    rootClip,
                    "continue_label",
                    null,
                    false,
                    delegate(UiActionEventArgs e)
                    {
                        this.OnClickButRight();
                    });
            this.buttonRight_.DynaOpacity.InitializeLinear(2f, true);
        }

        /// <summary>
        /// Loads the level score group: title and window backgrounds, three star sets and the score
        /// and time labels. The labels are left empty here and filled by SetResultData and, each
        /// frame, by UpdateDebriefingData.
        /// </summary>
        internal void InitLevelScoreClips(DisplayClip rootClip)
        {
            #region background stuff

            backgroundTitleLevelScore_ = rootClip.CreateChild("background_title_level_score", false);
            backgroundWindowLevelScore_ = rootClip.CreateChild("background_window_level_score", false);

            levelScoreStars_ = new List<DisplayClip>();
            levelScoreStarsEmpty_ = new List<DisplayClip>();
            levelScoreStarsGlow_ = new List<DisplayClip>();

            // Runs from 1 because the clip names are numbered from 1, while the lists are indexed
            // from 0, so list entry 0 is clip level_score_star_1.
            for (int i = 1; i <= levelScoreStarsCnt_; ++i)
            {
                levelScoreStars_.Add(rootClip.CreateChild("level_score_star_" + i, false));
                levelScoreStarsEmpty_.Add(rootClip.CreateChild("level_score_star_" + i + "_empty", false));
                levelScoreStarsGlow_.Add(rootClip.CreateChild("level_score_star_" + i + "_glow", false));
            }

            #endregion background stuff

            #region labels

            InitDlgLabel(out scoreLabel_, rootClip, fontScoreTitles_, "score_label", null, Color3.White);
            scoreLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;

            InitDlgLabel(out timeLabel_, rootClip, fontScoreTitles_, "time_label", null, Color3.White);
            timeLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;

            InitDlgLabel(out scoreCounterLabel_, rootClip, fontScoreNumbers_, "score_counter_label", null, Color3.White);
            scoreCounterLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;

            InitDlgLabel(out timeCounterLabel_, rootClip, fontScoreNumbers_, "time_counter_label", null, Color3.White);
            timeCounterLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;

            InitDlgLabel(out levelScoreTitleLabel_, rootClip, fontCategoryTitles_, "level_score_title_label", "debriefing_label_level_score_title", Color3.White);

            #endregion labels
        }

        /// <summary>
        /// Builds the players' score section: the push-over bar, two experience bars, four number
        /// labels and four icons. The bars are created as components and then attached under
        /// rootClip so they follow the section's grip.
        /// </summary>
        internal void InitPlayersScoreClips(DisplayClip rootClip)
        {
            #region background stuff

            backgroundTitlePlayersScore_ = rootClip.CreateChild("background_title_players_score", false);
            backgroundWindowPlayersScore_ = rootClip.CreateChild("background_window_players_score", false);

            #region bars

            // Arguments follow the clip names handed to InitBar; the experience bars pass null for
            // their last name.
            scoreBar_ = new PushOverBar(this);
            scoreBar_.InitBar("cye_score_bar_hover", "chrome_score_bar_full", "cye_score_bar_full", "chrome_score_bar_hover");

            cyXpBar_ = new ExperienceBar(this);
            cyXpBar_.InitBar("cye_xp_bar_empty", "cye_xp_bar_hover", "cye_xp_bar_full", null);

            chromeXpBar_ = new ExperienceBar(this);
            chromeXpBar_.InitBar("chrome_xp_bar_empty", "chrome_xp_bar_hover", "chrome_xp_bar_full", null);

            // These AddChild calls attach the bars to the clip tree under rootClip.
            rootClip.AddChild(this.scoreBar_);
            rootClip.AddChild(this.cyXpBar_);
            rootClip.AddChild(this.chromeXpBar_);

            #endregion bars

            #endregion background stuff

            #region labels

            InitDlgLabel(out playersScoreTitleLabel_, rootClip, fontCategoryTitles_, "players_score_title_label", "debriefing_label_players_score_title", Color3.White);

            InitDlgLabel(out chromeScoreLabel_, rootClip, fontScoreNumbers_, "chrome_score_label", null, Color3.White);
            InitDlgLabel(out cyScoreLabel_, rootClip, fontScoreNumbers_, "cye_score_label", null, Color3.White);
            InitDlgLabel(out chromeXpLabel_, rootClip, fontScoreNumbers_, "chrome_xp_label", null, Color3.White);
            InitDlgLabel(out cyXpLabel_, rootClip, fontScoreNumbers_, "cye_xp_label", null, Color3.White);

            cyXpLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;
            chromeXpLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;
            cyScoreLabel_.TextAlignment = Engine.Graphics.TextAlignment.Center;
            // Every other number label here is centered; only this one is right aligned.
            chromeScoreLabel_.TextAlignment = Engine.Graphics.TextAlignment.Right;

            #endregion labels

            #region icons

            cyIconScore_ = rootClip.CreateChild("chrome_icon_score");
            chromeIconScore_ = rootClip.CreateChild("cye_icon_score");
            cyIconXp_ = rootClip.CreateChild("cye_icon_xp");
            chromeIconXp_ = rootClip.CreateChild("chrome_icon_xp");

            #endregion icons
        }

        /// <summary>
        /// Builds the three challenge slots (inactive and active frames, filled, empty and glowing
        /// stars) and their centered text labels, whose text comes from the map in SetResultData.
        /// </summary>
        internal void InitChallengeClips(DisplayClip rootClip)
        {
            #region background stuff

            backgroundTitleChallenge_ = rootClip.CreateChild("background_title_challenge", false);
            backgroundWindowChallenge_ = rootClip.CreateChild("background_window_challenge", false);
            challengesInactive_ = new List<DisplayClip>();
            challengesActive_ = new List<DisplayClip>();

            // As with the level stars, clip names are numbered from 1 while the lists are indexed
            // from 0.
            for (int i = 1; i <= challengesCnt_; ++i)
            {
                challengesInactive_.Add(rootClip.CreateChild("challenge_" + i + "_inactive", false));
                challengesActive_.Add(rootClip.CreateChild("challenge_" + i + "_active", false));
            }

            challengeStars_ = new List<DisplayClip>();
            challengeStarsEmpty_ = new List<DisplayClip>();
            challengeStarsGlow_ = new List<DisplayClip>();
            for (int i = 1; i <= challengesCnt_; ++i)
            {
                challengeStars_.Add(rootClip.CreateChild("challenge_star_" + i, false));
                challengeStarsEmpty_.Add(rootClip.CreateChild("challenge_star_" + i + "_empty", false));
                challengeStarsGlow_.Add(rootClip.CreateChild("challenge_star_" + i + "_glow", false));
            }

            #endregion background stuff

            #region labels

            challengeLabels_ = new List<TextClip>();
            // Each label is built through a local because an out argument cannot target a list
            // element; the locals are then added in slot order.
            TextClip lbl1 = null, lbl2 = null, lbl3 = null;
            InitDlgLabel(out lbl1, rootClip, fontChallengeTitles_, "challenge_label_1", null, Color3.White);
            lbl1.TextAlignment = Engine.Graphics.TextAlignment.Center;

            InitDlgLabel(out lbl2, rootClip, fontChallengeTitles_, "challenge_label_2", null, Color3.White);
            lbl2.TextAlignment = Engine.Graphics.TextAlignment.Center;

            InitDlgLabel(out lbl3, rootClip, fontChallengeTitles_, "challenge_label_3", null, Color3.White);
            lbl3.TextAlignment = Engine.Graphics.TextAlignment.Center;

            challengeLabels_.Add(lbl1);
            challengeLabels_.Add(lbl2);
            challengeLabels_.Add(lbl3);

            InitDlgLabel(out challengeTitleLabel_, rootClip, fontCategoryTitles_, "challenge_title_label", "debriefing_label_challenge_title", Color3.White);

            #endregion labels
        }

        /// <summary>
        /// Only the victory frame receives content. The defeat and tutorial frames are single named
        /// clips whose artwork is used as is.
        /// </summary>
        internal void InitBottomClips(DisplayClip rootClip)
        {
            #region Victory stuff

            bottomMainFrameVictory_ = rootClip.CreateChild("frame_bottom_victory", false);

            #region LevelScore Clips

            // Each unnamed child groups one section, so that section's clips can be positioned or
            // faded together under the victory frame.
            bottomLevelScoreGrip_ = bottomMainFrameVictory_.CreateChild(null, false);
            InitLevelScoreClips(bottomLevelScoreGrip_);

            #endregion LevelScore Clips

            #region PlayerScore Clips

            bottomPlayersScoreGrip_ = bottomMainFrameVictory_.CreateChild(null, false);
            InitPlayersScoreClips(bottomPlayersScoreGrip_);

            #endregion PlayerScore Clips

            #region Challenges Clips

            bottomChallengeGrip_ = bottomMainFrameVictory_.CreateChild(null, false);
            InitChallengeClips(bottomChallengeGrip_);

            #endregion Challenges Clips

            #endregion Victory stuff

            #region Defeat stuff

            // Created under the same root as the victory frame; SetDisplayState shows exactly one
            // of the two by opacity.
            bottomMainFrameDefeat_ = rootClip.CreateChild("frame_bottom_defeat", false);

            #endregion Defeat stuff

            #region Tutorial stuff

            bottomMainFrameTutorial_ = rootClip.CreateChild("frame_bottom_tutorial", false);

            #endregion Tutorial stuff
        }

        /// <summary>
        /// Both header backgrounds live under the top frame, and SetDisplayState shows one by
        /// status. The header label text is set there too.
        /// </summary>
        internal void InitTopClips(DisplayClip rootClip)
        {
            topMainFrame_ = rootClip.CreateChild("frame_top", false);

            topBackgroundVictory_ = topMainFrame_.CreateChild("background_victory", false);
            topBackgroundDefeat_ = topMainFrame_.CreateChild("background_defeat", false);

            InitDlgLabel(out infoLabel_, topMainFrame_, fontTitle_, "info_label", null, Color3.White);
        }

        /// <summary>
        /// Must run before SetResultData, which calls SetValueWithDelay and SetVelocity on these
        /// three counters; each restarts from 0.
        /// </summary>
        internal void InitDynamicValues()
        {
            cyScore_ = new DynamicFloat(0);
            cyScore_.InitializeLinear(floatsSpeed_, true);
            chromeScore_ = new DynamicFloat(0);
            chromeScore_.InitializeLinear(floatsSpeed_, true);
            sumScore_ = new DynamicFloat(0);
            sumScore_.InitializeLinear(floatsSpeed_, true);
        }

        /// <summary>
        /// Builds the stats overlay hidden at opacity 0, with a spring on its vertical position
        /// preset to 100. The close button returns the dialog to the main buttons through
        /// OnStatsClose.
        /// </summary>
        internal void InitStatsClips(DisplayClip rootClip)
        {
            statsScreenGrip_ = rootClip.CreateChild();
            statsScreenGfx_ = statsScreenGrip_.CreateChild("stats_screen_gfx");
            statsScreenLblNames_ = statsScreenGrip_.CreateTextChild("stats_screen_label_names", fontStats_);
            statsScreenLblNames_.TextAlignment = Engine.Graphics.TextAlignment.Center;
            statsScreenLblValues_ = statsScreenGrip_.CreateTextChild("stats_screen_label_values", fontStats_);
            statsScreenLblValues_.TextAlignment = Engine.Graphics.TextAlignment.Center;
            statsTitleLbl_ = statsScreenGrip_.CreateTextChild("title__stats_label", fontCategoryTitles_);
            statsTitleLbl_.TextAlignment = Engine.Graphics.TextAlignment.Left;
            statsTitleLbl_.Text = Helpers.GetStringtableText("debriefing_label_stats_title");

            // The grip starts transparent; OnClickButLeft sets opacity to 1 and PosY to 0 when the
            // player opens the stats on a victory.
            statsScreenGrip_.Opacity = 0.0f;
            statsScreenGrip_.DynaOpacity.InitializeLinear(3f);

            statsScreenGrip_.DynaPosY.InitializeSpring(300f, 10f, 3f);
            statsScreenGrip_.DynaPosY.SetValue(100f);

            statsCloseBtn_ = this.InitSlideButton(
                    statsScreenGrip_,
                    "close_stats_label",
                    "debriefing_but_stats_close",
                    false,
                    delegate(UiActionEventArgs e)
                    {
                        this.OnStatsClose();
                    });
            statsCloseBtn_.SetTextAlign(Engine.Graphics.TextAlignment.Left);
        }

        #endregion Create Clips

        #region overrides

        /// <summary>
        /// Calls are ordered so that both grips exist before any content is attached to them. The
        /// buttons go under bottomGrip_ so they slide with the bottom panel, and the stats screen
        /// goes directly under rootClip.
        /// </summary>
        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            topGrip_ = rootClip.CreateChild(null, false);
            bottomGrip_ = rootClip.CreateChild(null, false);

            // Both grips get the same spring on vertical position and linear opacity;
            // SetDisplayState moves them off-screen or back to 0.
            this.topGrip_.DynaPosY.InitializeSpring(100, 3.0f, 0.4f, true);
            this.topGrip_.DynaOpacity.InitializeLinear(5);

            this.bottomGrip_.DynaPosY.InitializeSpring(100, 3.0f, 0.4f, true);
            this.bottomGrip_.DynaOpacity.InitializeLinear(5);

            this.InitTopClips(this.topGrip_);

            this.InitBottomClips(this.bottomGrip_);

            this.InitButtons(this.bottomGrip_);

            this.InitDynamicValues();

            // Built last, on the root, so it is outside both grips and is not hidden when
            // OnClickButLeft fades the grips to 0.
            this.InitStatsClips(rootClip);
        }

        /// <summary>
        /// Runs after the clip tree exists. It sets button alignment, hides the dialog, links
        /// button focus, and configures the star and challenge animations before reading the map's
        /// thresholds.
        /// </summary>
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            this.buttonLeft_.SetTextAlign(Engine.Graphics.TextAlignment.Center);
            this.buttonMid_.SetTextAlign(Engine.Graphics.TextAlignment.Left);
            this.buttonRight_.SetTextAlign(Engine.Graphics.TextAlignment.Right);
            // Hiding here also resets the unlock timer and parks both grips off-screen by one
            // reference screen height.
            this.SetDisplayState(VisiblityState.Hidden);

            InputMgr.SetDefaultInteractiveItem(this.buttonRight_);

            // Focus links form a ring: moving right goes left, middle, right and back to left;
            // moving left goes the other way.
            this.buttonLeft_.FocusSiblingLeft = this.buttonRight_;
            this.buttonLeft_.FocusSiblingRight = this.buttonMid_;
            this.buttonMid_.FocusSiblingLeft = this.buttonLeft_;
            this.buttonMid_.FocusSiblingRight = this.buttonRight_;
            this.buttonRight_.FocusSiblingLeft = this.buttonMid_;
            this.buttonRight_.FocusSiblingRight = this.buttonLeft_;

            #region earned points

            // Each star starts transparent with a fast spring on its vertical position. The glow
            // pulses its opacity by ±0.25 at frequency 2, so a star revealed later bounces when
            // UpdateDebriefingData gives it a velocity of 1000.
            for (int i = 0; i < levelScoreStarsCnt_; ++i)
            {
                levelScoreStars_[i].DynaOpacity.InitializeLinear(2f, true);
                levelScoreStarsEmpty_[i].DynaOpacity.InitializeLinear(2f, true);
                levelScoreStarsGlow_[i].DynaOpacity.InitializeLinear(2f, true);
                levelScoreStars_[i].Opacity = 0;
                levelScoreStars_[i].DynaPosY.InitializeSpring(1f, 300f, 0.5f, true);
                levelScoreStars_[i].DynaOpacity.Reset();
                levelScoreStarsGlow_[i].DynaPosY.InitializeSpring(1f, 300f, 0.5f, true);
                levelScoreStarsGlow_[i].Opacity = 0;
                levelScoreStarsGlow_[i].EnableOpacityPulsing = true;
                levelScoreStarsGlow_[i].OpacityPulsingPhaseOffset = 0.75f;
                levelScoreStarsGlow_[i].OpacityPulsingFrequency = 2f;
                levelScoreStarsGlow_[i].OpacityPulsingAmplitude = 0.25f;

            }

            #endregion earned points

            #region challenges

            // Same setup as the level stars, plus the active challenge frame starting at opacity 0
            // so that only the inactive frame shows.
            for (int i = 0; i < challengesCnt_; ++i)
            {
                challengeStars_[i].DynaOpacity.InitializeLinear(2f, true);
                challengeStarsEmpty_[i].DynaOpacity.InitializeLinear(2f, true);
                challengeStarsGlow_[i].DynaOpacity.InitializeLinear(2f, true);
                challengeStars_[i].Opacity = 0;
                challengeStars_[i].DynaPosY.InitializeSpring(1f, 300f, 0.5f, true);
                challengeStars_[i].DynaOpacity.Reset();
                challengesActive_[i].DynaOpacity.InitializeLinear(2f, true);
                challengesActive_[i].Opacity = 0;
                challengeStarsGlow_[i].DynaPosY.InitializeSpring(1f, 300f, 0.5f, true);
                challengeStarsGlow_[i].Opacity = 0;
                challengeStarsGlow_[i].EnableOpacityPulsing = true;
                challengeStarsGlow_[i].OpacityPulsingPhaseOffset = 0.75f;
                challengeStarsGlow_[i].OpacityPulsingFrequency = 2f;
                challengeStarsGlow_[i].OpacityPulsingAmplitude = 0.25f;

            }

            #endregion challenges

            // With no current map the method returns here, skipping the threshold load, the
            // initial half button opacity and the hiding of the tutorial frame.
            MapDefinition map = Helpers.GetCurrentMapDefinition();
            if (map == null)
                return;

            scoreStarLvl1_ = map.ScoreStarLevel1;
            scoreStarLvl2_ = map.ScoreStarLevel2;
            scoreStarLvl3_ = map.ScoreStarLevel3;

            // Half opacity marks the buttons as still locked; OnUpdate raises them to 1 once the
            // unlock timer passes or the level is lost.
            this.buttonLeft_.Opacity = 0.5f;
            this.buttonMid_.Opacity = 0.5f;
            this.buttonRight_.Opacity = 0.5f;

            bottomMainFrameTutorial_.Opacity = 0f;
        }

        /// <summary>
        /// The left button shows the stats on a victory and goes back to the menu on a loss. Before
        /// the unlock time passes, a click only skips the count-up.
        /// </summary>
        private void OnClickButLeft()
        {
            // This check does not look at level status, so on a loss the first click within two
            // seconds is also consumed even though OnUpdate already shows the button at full
            // opacity.
            if (holdBtnInterval_ < timeOfBtnUnlock_)
            {
                SetPointsImmediately();
                this.buttonLeft_.Opacity = 0.5f;
                return;
            }

            // On a loss the button was relabeled "back", so it sets the LevelManager's request
            // flag and the game loop handles the transition.
            if (LevelMgr.IsLevelStatusLoss())
            {
                LevelMgr.RequestBackToMenu = true;
            }
            else
            {
                // Opening the stats disables all three main buttons, hides both grips and moves
                // focus to the stats close button. OnStatsClose reverses each of these steps.
                this.buttonLeft_.SetEnable(false);
                this.buttonMid_.SetEnable(false);
                this.buttonRight_.SetEnable(false);
                this.statsScreenGrip_.Opacity = 1f;
                this.statsScreenGrip_.PosY = 0.0f;
                topGrip_.Opacity = 0f;
                bottomGrip_.Opacity = 0f;
                InputMgr.SetFocusedItem(statsCloseBtn_);
            }
        }

        /// <summary>
        /// The middle button is "try again" on a victory; on a loss it is disabled and hidden, and
        /// this handler would also do nothing there.
        /// </summary>
        private void OnClickButMid()
        {
            if (holdBtnInterval_ < timeOfBtnUnlock_)
            {
                SetPointsImmediately();
                this.buttonMid_.Opacity = 0.5f;
                return;
            }

            if (LevelMgr.GetLevelStatus() == LevelManager.LevelStatus.Victory)
            {
                LevelMgr.RequestTryAgain = true;
            }
        }

        /// <summary>
        /// Restores the main buttons and both grips, hides the stats overlay, and focuses the left
        /// button, the one that opened the stats.
        /// </summary>
        private void OnStatsClose()
        {
            this.buttonLeft_.SetEnable(true);
            this.buttonMid_.SetEnable(true);
            this.buttonRight_.SetEnable(true);
            this.statsScreenGrip_.Opacity = 0f;
            this.statsScreenGrip_.PosY = 0.0f;
            topGrip_.Opacity = 1f;
            bottomGrip_.Opacity = 1f;
            InputMgr.SetFocusedItem(buttonLeft_);
        }

        /// <summary>
        /// On victory the right button requests the next level; on a loss it was relabeled "try
        /// again" and requests a retry instead.
        /// </summary>
        private void OnClickButRight()
        {
            if (holdBtnInterval_ < timeOfBtnUnlock_)
            {
                SetPointsImmediately();
                this.buttonRight_.Opacity = 0.5f;
                return;
            }

            if (LevelMgr.GetLevelStatus() == LevelManager.LevelStatus.Victory)
            {
                LevelMgr.RequestNextLevel = true;
            }
            else if (LevelMgr.IsLevelStatusLoss())
            {
                LevelMgr.RequestTryAgain = true;
            }
        }

        #endregion overrides

        /// <summary>
        /// Called from every button before the unlock time. It resets the running total's animation
        /// and pushes the timer to 3, one second past the unlock threshold, so the next OnUpdate
        /// shows the buttons at full opacity and the next click acts.
        /// </summary>
        internal void SetPointsImmediately()
        {
            sumScore_.Reset();
            holdBtnInterval_ = timeOfBtnUnlock_ + 1f;
        }

        /// <summary>
        /// Per-frame animation step, called from OnUpdate only on victory. It advances the running
        /// total, reveals score stars as thresholds are crossed, starts the per-player counters
        /// near the end, bounces challenge stars mid-fade, and refreshes the number labels and
        /// bars.
        /// </summary>
        internal void UpdateDebriefingData(float deltaTime)
        {
            // Tutorial levels show only the tutorial frame, so none of the score clips are driven.
            if (LevelMgr.TutorialLevel)
                return;

            sumScore_.Update(deltaTime);
            scoreCounterLabel_.Text = ((int)sumScore_.GetValue()).ToString();

            // A star is revealed only while its filled clip is still below 0.1 opacity, so each
            // star fires once, and stars already set to 1 by SetResultData for earlier plays get
            // no glow. Example: thresholds 500, 800 and 1200 with a total of 1000 reveal the first
            // two stars as the counter passes 500 and 800.
            if (sumScore_.GetValue() > scoreStarLvl1_ &&
                levelScoreStars_[0].Opacity < 0.1f)
            {
                levelScoreStarsGlow_[0].Opacity = 1.0f;
                levelScoreStarsGlow_[0].DynaPosY.SetVelocity(1000f);
                levelScoreStars_[0].Opacity = 1f;
                levelScoreStarsEmpty_[0].Opacity = 0f;
                levelScoreStarsEmpty_[0].DynaOpacity.Reset();
                levelScoreStars_[0].DynaPosY.SetVelocity(1000f);
            }
            if (sumScore_.GetValue() > scoreStarLvl2_ &&
                levelScoreStars_[1].Opacity < 0.1f)
            {
                levelScoreStarsGlow_[1].Opacity = 1.0f;
                levelScoreStarsGlow_[1].DynaPosY.SetVelocity(1000f);
                levelScoreStars_[1].Opacity = 1f;
                levelScoreStarsEmpty_[1].Opacity = 0f;
                levelScoreStarsEmpty_[1].DynaOpacity.Reset();
                levelScoreStars_[1].DynaPosY.SetVelocity(1000f);
            }
            if (sumScore_.GetValue() > scoreStarLvl3_ &&
                levelScoreStars_[2].Opacity < 0.1f)
            {
                levelScoreStarsGlow_[2].Opacity = 1.0f;
                levelScoreStarsGlow_[2].DynaPosY.SetVelocity(1000f);
                levelScoreStars_[2].Opacity = 1f;
                levelScoreStarsEmpty_[2].Opacity = 0f;
                levelScoreStarsEmpty_[2].DynaOpacity.Reset();
                levelScoreStars_[2].DynaPosY.SetVelocity(1000f);
            }

            // The per-player counters wait until the running total reaches 90% of the sum; with a
            // total of 1000 they start advancing once it reaches 900.
            if (sumScore_.GetValue() >= totalScore_ * 0.9f)
            {
                cyScore_.Update(deltaTime);
                chromeScore_.Update(deltaTime);
            }
            // Challenge stars fade in through their own delayed opacity animation. The 0.5–0.6
            // window catches the middle of that fade and kicks the star and its glow upward,
            // repeating on each frame the opacity stays inside the window.
            if (challengeStars_[0].Opacity > 0.5f &&
                challengeStars_[0].Opacity < 0.6f)
            {
                challengeStars_[0].DynaPosY.SetVelocity(1000f);
                challengeStarsGlow_[0].DynaPosY.SetVelocity(1000f);
            }
            if (challengeStars_[1].Opacity > 0.5f &&
                challengeStars_[1].Opacity < 0.6f)
            {
                challengeStars_[1].DynaPosY.SetVelocity(1000f);
                challengeStarsGlow_[1].DynaPosY.SetVelocity(1000f);
            }
            if (challengeStars_[2].Opacity > 0.5f &&
                challengeStars_[2].Opacity < 0.6f)
            {
                challengeStars_[2].DynaPosY.SetVelocity(1000f);
                challengeStarsGlow_[2].DynaPosY.SetVelocity(1000f);
            }

            chromeScoreLabel_.Text = ((int)chromeScore_.GetValue()).ToString();
            cyScoreLabel_.Text = ((int)cyScore_.GetValue()).ToString();
            // Player1's share of the combined score drives the push-over bar; for example, 600 of
            // 1000 gives 0.6.
            float value = cyScore_.GetValue() / totalScore_;
            scoreBar_.SetValue(value);

            // Once a bar reports it has crossed into a new level, the label switches from the
            // pre-mission level to the profile's current one stored by SetResultData.
            if (cyXpBar_.IsNewLevel)
                cyXpLabel_.Text = Helpers.GetStringtableText("debriefing_player_level", cyeNewXpLevel_.ToString());

            if (chromeXpBar_.IsNewLevel)
                chromeXpLabel_.Text = Helpers.GetStringtableText("debriefing_player_level", chromeNewXpLevel_.ToString());
        }

        /// <summary>
        /// The unlock timer runs for any status, but score animation runs only on victory. The
        /// button opacity is rewritten every frame, which is why clicks can only set it briefly.
        /// </summary>
        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (LevelMgr.GetLevelStatus() == LevelManager.LevelStatus.Victory)
                UpdateDebriefingData(e.TimeStep);

            // Buttons switch to full opacity strictly after two seconds, or at once on a loss.
            holdBtnInterval_ += e.TimeStep;
            if (holdBtnInterval_ > timeOfBtnUnlock_ || LevelMgr.IsLevelStatusLoss())
            {
                this.buttonLeft_.Opacity = 1f;
                this.buttonMid_.Opacity = 1f;
                this.buttonRight_.Opacity = 1f;
            }
            else
            {
                this.buttonLeft_.Opacity = 0.5f;
                this.buttonMid_.Opacity = 0.5f;
                this.buttonRight_.Opacity = 0.5f;
            }
            // Applied after the general opacity rule, so on a loss the middle button is hidden
            // every frame.
            if (LevelMgr.IsLevelStatusLoss())
            {
                this.buttonMid_.Opacity = 0f;
            }
        }

        /// <summary>
        /// Loads the victory screen's targets and resets its clips. It is called from
        /// SetDisplayState after ChallengesAlreadyUnlocked and ScoreStarsAlreadyUnlocked are set,
        /// and after InitDynamicValues has created the counters. It does nothing on tutorial
        /// levels.
        /// </summary>
        internal void SetResultData()
        {
            if (LevelMgr.TutorialLevel)
                return;

            // Both experience bars restart from empty before their targets are set further down.
            chromeXpBar_.ResetBarAt(0);
            cyXpBar_.ResetBarAt(0);

            // Stars earned in earlier plays show filled with no glow from the start, so only stars
            // above ScoreStarsAlreadyUnlocked are revealed by UpdateDebriefingData. Example: with
            // 1 already unlocked, star 0 is filled and stars 1 and 2 show empty.
            for (int i = 0; i < levelScoreStarsCnt_; ++i)
            {
                levelScoreStars_[i].Opacity = i < ScoreStarsAlreadyUnlocked ? 1.0f : 0.0f;
                levelScoreStars_[i].DynaOpacity.Reset();
                levelScoreStarsEmpty_[i].Opacity = i < ScoreStarsAlreadyUnlocked ? 0.0f : 1.0f;
                levelScoreStarsEmpty_[i].DynaOpacity.Reset();
                levelScoreStarsGlow_[i].Opacity = 0.0f;
                levelScoreStarsGlow_[i].DynaOpacity.Reset();
            }

            // The same split for challenges: slots already earned before start with the active
            // frame and filled star shown, and the rest show the empty star.
            for (int i = 0; i < challengesCnt_; ++i)
            {
                challengeStars_[i].Opacity = ChallengesAlreadyUnlocked[i] == true ? 1.0f : 0.0f;
                challengeStars_[i].DynaOpacity.Reset();
                challengeStarsEmpty_[i].Opacity = ChallengesAlreadyUnlocked[i] == true ? 0.0f : 1.0f;
                challengeStarsEmpty_[i].DynaOpacity.Reset();
                challengesActive_[i].Opacity = ChallengesAlreadyUnlocked[i] == true ? 1.0f : 0.0f;
                challengesActive_[i].DynaOpacity.Reset();
                challengeStarsGlow_[i].Opacity = 0.0f;
                challengeStarsGlow_[i].DynaOpacity.Reset();
            }

            // Player1 feeds the cy counters and Player2 the chrome counters here and in the bonus
            // lookup below.
            totalScore_ = LevelMgr.Player1.Score + LevelMgr.Player2.Score;

            // Each counter waits updateInterval_ and then moves with a velocity proportional to
            // its own target, so all three reach their values at a similar pace.
            cyScore_.SetValueWithDelay(LevelMgr.Player1.Score, updateInterval_);
            cyScore_.SetVelocity(LevelMgr.Player1.Score * floatsSpeed_);
            chromeScore_.SetValueWithDelay(LevelMgr.Player2.Score, updateInterval_);
            chromeScore_.SetVelocity(LevelMgr.Player2.Score * floatsSpeed_);
            sumScore_.SetValueWithDelay(totalScore_, updateInterval_);
            sumScore_.SetVelocity(totalScore_ * floatsSpeed_);

            // Captions and play time are written once here; the score number itself is refreshed
            // every frame from the running total.
            scoreLabel_.Text = Helpers.GetStringtableText("debriefing_stats_score");
            timeLabel_.Text = Helpers.GetStringtableText("debriefing_stats_play_time");
            timeCounterLabel_.Text = Helpers.TimeToString(LevelMgr.PlayResults.PlayTime);

            MapDefinition map = Helpers.GetCurrentMapDefinition();
            // Challenge texts are filled only when the map defines exactly the expected count. The
            // string table entry is picked by challenge name, and up to two auxiliary values are
            // passed as format arguments.
            if (map != null && map.Challenges.Count == GlobalConfig.PROPER_CHALLENGES_CNT)
            {
                for (int i = 0; i < challengesCnt_; ++i)
                {
                    string[] tab = map.Challenges[i].AuxilliaryDescription();

                    // A null or empty auxiliary list uses the text without arguments; lists longer
                    // than two leave the label unchanged.
                    if (tab == null || tab.Length == 0)
                        challengeLabels_[i].Text = Helpers.GetStringtableText("challenge_" + map.Challenges[i].Name);
                    else if (tab != null && tab.Length == 1)
                        challengeLabels_[i].Text = Helpers.GetStringtableText("challenge_" + map.Challenges[i].Name, tab[0]);
                    else if (tab != null && tab.Length == 2)
                        challengeLabels_[i].Text = Helpers.GetStringtableText("challenge_" + map.Challenges[i].Name, tab[0], tab[1]);
                }
            }
            // Walks the unlocked flags but stops at the three displayed slots, so extra flags are
            // ignored.
            for (int i = 0; i < LevelMgr.ChallengesUnlocked.Length; ++i)
            {
                if (i >= challengesCnt_)
                    break;

                if (LevelMgr.ChallengesUnlocked[i])
                {
                    // Each unlocked challenge swaps its empty star for the filled star and active
                    // frame after 0.6 × (5 + i), staggering the slots after the score counters
                    // have run.
                    challengeStarsEmpty_[i].DynaOpacity.SetValueWithDelay(0, updateInterval_ * (5 + i));
                    challengeStars_[i].DynaOpacity.SetValueWithDelay(1, updateInterval_ * (5 + i));
                    challengesActive_[i].DynaOpacity.SetValueWithDelay(1, updateInterval_ * (5 + i));
                    // The glow target is 1 only for challenges unlocked in this play for the first
                    // time; challenges already earned fade in without a glow.
                    challengeStarsGlow_[i].DynaOpacity.SetValueWithDelay(ChallengesAlreadyUnlocked[i] == true ? 0 : 1, updateInterval_ * (5 + i));
                }
            }

            // Without a player profile the experience bars keep the empty state set above, and
            // their level labels keep their previous text.
            PlayerProfile profile = Helpers.GetCurrentPlayerProfile();
            if (profile == null)
                return;

            // Profile experience already includes this mission's bonus. Subtracting the bonus
            // recovers the pre-mission value, so the bar can animate from before the mission to
            // after it.
            int chromeCurrentExp = profile.ChromeExpPoints;
            int cyeCurrentExp = profile.CyeExpPoints;
            int chromeBonusForMission = LevelMgr.Player2.BonusScore;
            int cyeBonusForMission = LevelMgr.Player1.BonusScore;

            int chromeCurrentExpLessBonus = chromeCurrentExp - chromeBonusForMission;
            int cyeCurrentExpLessBonus = cyeCurrentExp - cyeBonusForMission;

            // The pre-mission level is clamped to at least 1, so the level-start lookup below
            // never uses level 0.
            int chromeCurrentLvlWithoutBonus = ExperienceSystemManager.CalculateLevelFromExp(chromeCurrentExpLessBonus);
            int cyeCurrentLvlWithoutBonus = ExperienceSystemManager.CalculateLevelFromExp(cyeCurrentExpLessBonus);

            if (chromeCurrentLvlWithoutBonus <= 0)
                chromeCurrentLvlWithoutBonus = 1;

            if (cyeCurrentLvlWithoutBonus <= 0)
                cyeCurrentLvlWithoutBonus = 1;

            // After the subtraction below, the next-level value is the width of the current level
            // in experience points, used as the divisor for the bar fractions.
            float chromeNextLvlExp = ExperienceSystemManager.CalculateExpFromLevel(chromeCurrentLvlWithoutBonus + 1);
            float cyeNextLvlExp = ExperienceSystemManager.CalculateExpFromLevel(cyeCurrentLvlWithoutBonus + 1);
            float chromeCurrentLvlExp = ExperienceSystemManager.CalculateExpFromLevel(chromeCurrentLvlWithoutBonus);
            float cyeCurrentLvlExp = ExperienceSystemManager.CalculateExpFromLevel(cyeCurrentLvlWithoutBonus);

            chromeNextLvlExp -= chromeCurrentLvlExp;
            cyeNextLvlExp -= cyeCurrentLvlExp;

            // Bar fractions are positions inside the current level. Example: if level 3 starts at
            // 200 and level 4 at 350, with 320 experience and a 60 bonus, the start is (260 − 200)
            // / 150 = 0.4 and the target is (320 − 200) / 150 = 0.8. A bonus that crosses the next
            // level gives a target above 1.
            float chromeCurrentExpInBar = (1f * chromeCurrentExpLessBonus - chromeCurrentLvlExp) / chromeNextLvlExp;
            float chromeTargetExpInBar = (1f * chromeCurrentExp - chromeCurrentLvlExp) / chromeNextLvlExp;

            float cyeCurrentExpInBar = (1f * cyeCurrentExpLessBonus - cyeCurrentLvlExp) / cyeNextLvlExp;
            float cyeTargetExpInBar = (1f * cyeCurrentExp - cyeCurrentLvlExp) / cyeNextLvlExp;

            // Stored for UpdateDebriefingData, which shows these levels once the bars report a new
            // level.
            cyeNewXpLevel_ = profile.CyeExpLevel;
            chromeNewXpLevel_ = profile.ChromeExpLevel;

            // The labels first show the pre-mission level, so the level-up appears as the bar
            // crosses over.
            chromeXpLabel_.Text = Helpers.GetStringtableText("debriefing_player_level",
                chromeCurrentLvlWithoutBonus.ToString());
            cyXpLabel_.Text = Helpers.GetStringtableText("debriefing_player_level",
               cyeCurrentLvlWithoutBonus.ToString());

            // At or above the configured maximum level, the bar gets no animation and is parked at
            // 0.99, shown as nearly full.
            if (chromeCurrentLvlWithoutBonus >= GameModel.ConfigRaw.GetExperienceSystemSettings().MaxExperienceLevel)
            {
                chromeXpBar_.SetValuesWithDelay(0, 0, 0);
                chromeXpBar_.ResetBarAt(0.99f);
            }
            else
            {
                chromeXpBar_.SetValuesWithDelay(chromeCurrentExpInBar, chromeTargetExpInBar, updateInterval_);
            }

            if (cyeCurrentLvlWithoutBonus >= GameModel.ConfigRaw.GetExperienceSystemSettings().MaxExperienceLevel)
            {
                cyXpBar_.SetValuesWithDelay(0, 0, 0);
                cyXpBar_.ResetBarAt(0.99f);
            }
            else
            {
                cyXpBar_.SetValuesWithDelay(cyeCurrentExpInBar, cyeTargetExpInBar, updateInterval_);
            }
        }

        /// <summary>
        /// Switches between shown and hidden and then lays out the dialog by level status. The
        /// unlock timer restarts on every call, including hides, so the two-second lock applies
        /// again each time the dialog appears.
        /// </summary>
        public void SetDisplayState(VisiblityState state)
        {
            this.Show(state != VisiblityState.Hidden);

            float infoDelay = 0.4f;
            float btnDelay = 0.8f;
            holdBtnInterval_ = 0;

            // Hiding moves the top grip one reference screen height up and the bottom grip one
            // height down, fades both out, zeroes the header and button opacity, and empties all
            // three bars.
            if (state == VisiblityState.Hidden)
            {
                this.topGrip_.PosY = -GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
                this.bottomGrip_.PosY = GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
                this.topGrip_.Opacity = 0f;
                this.bottomGrip_.Opacity = 0f;
                this.buttonLeft_.DynaOpacity.SetValue(0);
                this.buttonMid_.DynaOpacity.SetValue(0);
                this.buttonRight_.DynaOpacity.SetValue(0);
                this.infoLabel_.DynaOpacity.SetValue(0);
                scoreBar_.ResetBarAt(0);
                cyXpBar_.ResetBarAt(0);
                chromeXpBar_.ResetBarAt(0);
            }
            else
            {
                // Showing places both grips at 0. The header then fades in after 0.4 and the
                // buttons after 0.8, and focus goes to the right button, which is also the default
                // interactive item.
                this.topGrip_.PosY = 0;
                this.bottomGrip_.PosY = 0;
                this.topGrip_.Opacity = 1f;
                this.bottomGrip_.Opacity = 1f;
                this.infoLabel_.DynaOpacity.SetValueWithDelay(1, infoDelay);
                this.buttonLeft_.DynaOpacity.SetValueWithDelay(1, btnDelay);
                this.buttonMid_.DynaOpacity.SetValueWithDelay(1, btnDelay);
                this.buttonRight_.DynaOpacity.SetValueWithDelay(1, btnDelay);
                InputMgr.SetFocusedItem(buttonRight_);
            }

            // Victory layout: the victory frame and background are shown, the left and middle
            // buttons are re-enabled (both may have been disabled by a previous loss or tutorial),
            // and captions are set for stats, try again and continue.
            if (LevelMgr.GetLevelStatus() == LevelManager.LevelStatus.Victory)
            {
                this.bottomMainFrameVictory_.Opacity = 1;
                this.bottomMainFrameDefeat_.Opacity = 0;
                this.topBackgroundVictory_.Opacity = 1f;
                this.topBackgroundDefeat_.Opacity = 0f;
                this.buttonLeft_.SetEnable(true);
                this.buttonMid_.SetEnable(true);
                this.buttonLeft_.Text = Helpers.GetStringtableText("debriefing_but_stats");
                this.buttonMid_.Text = Helpers.GetStringtableText("debriefing_but_try_again");
                this.buttonRight_.Text = Helpers.GetStringtableText("debriefing_but_continue");
                this.infoLabel_.Text = Helpers.GetStringtableText("debriefing_header_victory");

                // Results are loaded on every victory display, including tutorials, where
                // SetResultData returns immediately.
                SetResultData();

                // A tutorial victory replaces both bottom frames with the tutorial frame and
                // disables the stats button, leaving try again and continue.
                if (LevelMgr.TutorialLevel)
                {
                    bottomMainFrameVictory_.Opacity = 0;
                    bottomMainFrameDefeat_.Opacity = 0;
                    bottomMainFrameTutorial_.Opacity = 1.0f;
                    this.buttonLeft_.SetEnable(false);
                    return;
                }
            }
            else if (LevelMgr.IsLevelStatusLoss())
            {
                // Loss layout: the defeat frame and background are shown, the middle button is
                // disabled (OnUpdate also hides it), and the left and right buttons become back
                // and try again.
                this.bottomMainFrameVictory_.Opacity = 0;
                this.bottomMainFrameDefeat_.Opacity = 1;
                this.topBackgroundVictory_.Opacity = 0f;
                this.topBackgroundDefeat_.Opacity = 1f;
                this.buttonMid_.SetEnable(false);
                this.buttonLeft_.SetEnable(true);
                this.buttonLeft_.Text = Helpers.GetStringtableText("debriefing_but_back");
                this.buttonRight_.Text = Helpers.GetStringtableText("debriefing_but_try_again");
                this.infoLabel_.Text = Helpers.GetStringtableText("debriefing_header_loss");
            }
        }

        /// <summary>
        /// Sets every clip in the level score group to 1 or 0 in one step, filled, empty and
        /// glowing stars alike.
        /// </summary>
        private void SetScoreClipsOpacity(bool visible)
        {
            for (int i = 0; i < levelScoreStarsCnt_; ++i)
            {
                levelScoreStars_[i].Opacity = visible ? 1 : 0;
                levelScoreStarsEmpty_[i].Opacity = visible ? 1 : 0;
                levelScoreStarsGlow_[i].Opacity = visible ? 1 : 0;
            }

            scoreLabel_.Opacity = visible ? 1 : 0;
            timeLabel_.Opacity = visible ? 1 : 0;
            scoreCounterLabel_.Opacity = visible ? 1 : 0;
            timeCounterLabel_.Opacity = visible ? 1 : 0;
            levelScoreTitleLabel_.Opacity = visible ? 1 : 0;
        }

        /// <summary>
        /// Sets every clip in the players' score group, including the bars and icons, to 1 or 0 in
        /// one step.
        /// </summary>
        private void SetPlayerScoreClipsOpacity(bool visible)
        {
            scoreBar_.Opacity = visible ? 1 : 0;
            cyXpBar_.Opacity = visible ? 1 : 0;
            chromeXpBar_.Opacity = visible ? 1 : 0;
            playersScoreTitleLabel_.Opacity = visible ? 1 : 0;
            chromeScoreLabel_.Opacity = visible ? 1 : 0;
            cyScoreLabel_.Opacity = visible ? 1 : 0;
            chromeXpLabel_.Opacity = visible ? 1 : 0;
            cyXpLabel_.Opacity = visible ? 1 : 0;
            cyIconScore_.Opacity = visible ? 1 : 0;
            chromeIconScore_.Opacity = visible ? 1 : 0;
            cyIconXp_.Opacity = visible ? 1 : 0;
            chromeIconXp_.Opacity = visible ? 1 : 0;
        }

        /// <summary>
        /// Sets every clip in the three challenge slots and the section title to 1 or 0 in one
        /// step.
        /// </summary>
        private void SetChallengeClipsOpacity(bool visible)
        {
            for (int i = 0; i < challengesCnt_; ++i)
            {
                challengesInactive_[i].Opacity = visible ? 1 : 0;
                challengesActive_[i].Opacity = visible ? 1 : 0;
                challengeStars_[i].Opacity = visible ? 1 : 0;
                challengeStarsEmpty_[i].Opacity = visible ? 1 : 0;
                challengeStarsGlow_[i].Opacity = visible ? 1 : 0;
                challengeLabels_[i].Opacity = visible ? 1 : 0;
            }

            challengeTitleLabel_.Opacity = visible ? 1 : 0;
        }

        /// <summary>
        /// Appends one row to the stats screen. The name and value go to two separate labels, each
        /// followed by a line break, so the rows line up only while each call passes single-line
        /// strings.
        /// </summary>
        public void AddStatsData(string name, string values)
        {
            StatsStringNames = StatsStringNames + name + "\n";
            StatsStringValues = StatsStringValues + values + "\n";
        }

        #endregion methods
    }
}
