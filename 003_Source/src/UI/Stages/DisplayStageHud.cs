/*
 * Builds and runs the in-game heads-up display for a two-player level. The constructor loads the
 * fonts. The InitDisplayClips override builds the clips, most of them under a central mainGrip_,
 * and OnCreationCompleted sets up their animated opacity and spring motion. OnUpdate refreshes the
 * counters, the enemy list and the save and hack prompts on every frame while the level status is
 * Playing. Game code pushes events in through the Show*, Update* and Refresh* methods. These check
 * which HudMessage is visible, so save, under-attack, wave and hack messages give way to one
 * another. Per-player messages go to one of two PlayerHudSet instances, chosen by whether Player1
 * is dying or dead.
 */
using System;
using System.Collections.Generic;
using Engine.Math;
using Engine.Graphics;
using Engine.Imaging;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using Engine;
using Engine.Framework;

namespace GartaLix.ObjectSystem.UI.Stages
{
    /// <summary>
    /// Keeps the LevelManager passed to its constructor and reads players, cocons, enemy waves,
    /// money and frenzy state from it whenever an event method or a frame update runs.
    /// </summary>
    public class DisplayStageHud : DisplayStage
    {
        /// <summary>
        /// Displacement of the complete hud
        /// 200 = min. displacement in visible state
        /// </summary>
        private static readonly float HUD_CENTER_OFFSET_Y_VISIBLE = 200;
        /// <summary>
        /// Y target used by Show(false), 100 past the visible value, so hiding slides the grouped
        /// clips while the root fades out.
        /// </summary>
        private static readonly float HUD_CENTER_OFFSET_Y_HIDDEN = 300;
        /// <summary>
        /// Warning messages on overview: 1.0
        /// </summary>
        private static readonly float HUD_WARNING_MESSAGE_TIME = 1;
        /// <summary>
        /// Info messages on overview: 2.0
        /// </summary>
        private static readonly float HUD_MESSAGE_TIME = 2;

        protected override string ImagePath
        {
            get { return GlobalConfig.UI_FILE_HUD_MAIN; }
        }

        protected override RenderLayers RenderLayer
        {
            get { return GlobalConfig.RENDER_LAYER_FOR_UI; }
        }

        /// <summary>
        /// One marker per cocon and one per enemy spawner, keyed by the object itself;
        /// Dictionary.Add throws if the same object is registered twice.
        /// </summary>
        private Dictionary<InventoryOwner, BorderMarker> dangerMarkers_
            = new Dictionary<InventoryOwner, BorderMarker>();

        /// <summary>
        /// Hack markers (pointer_3), one per cocon returned by GetAllCocons when the clips are
        /// built.
        /// </summary>
        private Dictionary<Cocon, BorderMarker> hackMarkers_ = new Dictionary<Cocon, BorderMarker>();
        /// <summary>
        /// Save markers (pointer_2), built the same way as the hack markers.
        /// </summary>
        private Dictionary<Cocon, BorderMarker> saveMarkers_ = new Dictionary<Cocon, BorderMarker>();

        private LevelManager levelMgr_;

        protected LevelManager LevelMgr
        {
            get { return levelMgr_; }
        }

        /// <summary>
        /// All five fonts are built in the constructor, so they exist before any Init* method hands
        /// them to text clips.
        /// </summary>
        private RenderableFont fontNumbers_, fontNumbersSmall_, fontNumbersGlow_, fontLargeMessage_, fontTutorialMessage_;

        /// <summary>
        /// Parent of the markers, messages, credits, enemy icons, bases counter, combo and hint
        /// clips, so animating its Y in Show moves them together.
        /// </summary>
        private DisplayClip mainGrip_;

        private TextClip labelCredits_;
        /// <summary>
        /// Second label in the same score_label slot drawn with the red glow font; its text mirrors
        /// labelCredits_. Only ShowMaxMoneyWarning raises it to 1, and OnUpdate sets it back to 0
        /// on every playing frame.
        /// </summary>
        private TextClip labelCreditsGlow_;
        private DisplayClip backgroundCredits_;
        private BlinkingIcon blinkIconCredits_;

        private TextClip labelKillFrenzy_;
        private KillFrenzyBar killFrenzyBar_;

        private BorderMarker dangerMarker_;
        private RespawnMarker respawnMarker_;
        private TurretInfoMarker turretInfoMarker_;

        /// <summary>
        /// Three tiers picked by ShowPwnage from the configured simultaneous-kill counts.
        /// </summary>
        private HudMessage msgPwnageLow_;
        private HudMessage msgPwnageMid_;
        private HudMessage msgPwnageHigh_;

        /// <summary>
        /// msgLarge_ carries wave and base announcements, msgSmall_ the enemy-list caption,
        /// msgCounter_ the countdown to the next wave with msgCounterBar_ passed into it, and
        /// msgFinalWave_ the final-wave notice.
        /// </summary>
        private HudMessage msgLarge_;
        private HudMessage msgSmall_;
        private HudMessage msgCounter_;
        private HudMessage msgFinalWave_;
        private PushOverBar msgCounterBar_;

        /// <summary>
        /// Created only on tutorial levels and null otherwise; ShowTutorialMsg checks for that.
        /// </summary>
        private RichTextClip tutorialMsgLabel_;
        private TextClip enemiesMsgLabel_;

        /// <summary>
        /// Built for Player1 and Player2 respectively in InitHudSets; MsgSave, MsgHack,
        /// MsgUnderAttack and SetLevelUp choose between them.
        /// </summary>
        private PlayerHudSet cyeHudSet_;
        private PlayerHudSet chromeHudSet_;

        private InfoNumberManager infoNumMan_;
        private SegmentBarManager segmentBarMan_;
        private SegmentBarManager weaponBarMan_;

        /// <summary>
        /// Background clip per enemy pattern name, with the pattern icon as its child. An opacity
        /// of exactly 0 or 1 serves as the hidden/shown flag read by ShowEnemyIcon and
        /// CheckNextWaveContent.
        /// </summary>
        private Dictionary<string, DisplayClip> enemyIcons_;
        private DisplayClip enemyIconsGrip_;

        private DisplayClip basesCounterGrip_;
        private DisplayClip basesCounterEmptyIcon_;
        private DisplayClip basesCounterFullIcon_;
        private TextClip basesCounterLabel_;
        /// <summary>
        /// Remaining hacking time: set to HACKING_TIME_LIMIT by StartBaseHackInfo, zeroed by
        /// CancelBaseHackInfo and reduced on every playing frame.
        /// </summary>
        private float basesCounterTimer_;

        private DisplayClip hintDisplayGrip_;
        private DisplayClip hintDisplayBGGlow_;
        private DisplayClip hintDisplayBG_;
        private TextClip hintDisplayText_;

        /// <summary>
        /// Sizes for the numbers and title fonts; the small numbers font and the tutorial font use
        /// the literals 34 and 24 in the constructor instead.
        /// </summary>
        protected float MainFontSize    { get { return 45; } }
        protected float LargeFontSize   { get { return 45; } }
        protected float SmallFontSize   { get { return 35; } }

        public RenderableFont FontNumbers
        {
            get { return fontNumbers_; }
        }

        public RenderableFont FontNumbersSmall
        {
            get { return fontNumbersSmall_; }
        }

        public RenderableFont FontLargeMessage
        {
            get { return fontLargeMessage_; }
        }

        public BorderMarker DangerMarker
        {
            get { return dangerMarker_; }
        }

        public TurretInfoMarker TurretInfoMarker
        {
            get { return turretInfoMarker_; }
        }

        
        public Dictionary<InventoryOwner, BorderMarker> DangerMarkers
        {
            get { return dangerMarkers_; }
        }

        public Dictionary<Cocon, BorderMarker> HackMarkers
        {
            get { return hackMarkers_; }
        }

        public Dictionary<Cocon, BorderMarker> SaveMarkers
        {
            get { return saveMarkers_; }
        }

        public HudMessage MsgLarge
        {
            get { return msgLarge_; }
        }

        public HudMessage MsgCounter
        {
            get { return msgCounter_; }
        }

        public PushOverBar MsgCounterBar
        {
            get { return msgCounterBar_; }
        }

        public HudMessage MsgFinal
        {
            get { return msgFinalWave_; }
        }

        /// <summary>
        /// Returns Player1's set message when Player1 is dying or dead, otherwise Player2's.
        /// UpdateSaveMessage shows it only while a player is down, so with one player down it lands
        /// on that player's set.
        /// </summary>
        public HudMessage MsgSave
        {
            get 
            {
                if (LevelMgr.Player1.IsDyingOrDead)
                    return cyeHudSet_.MsgSave;
                else
                    return chromeHudSet_.MsgSave;
            }
        }

        /// <summary>
        /// Routes the opposite way to MsgSave: Player2's set when Player1 is dying or dead, else
        /// Player1's. With at most one player down, that is a player who is still standing.
        /// </summary>
        public HudMessage MsgHack
        {
            get 
            {
                if (LevelMgr.Player1.IsDyingOrDead)
                    return chromeHudSet_.MsgHack;
                else
                    return cyeHudSet_.MsgHack;
            }
        }

        /// <summary>
        /// Same routing as MsgHack, so the under-attack warning goes to the same set as the hack
        /// prompt.
        /// </summary>
        public HudMessage MsgUnderAttack
        {
            get
            {
                if (LevelMgr.Player1.IsDyingOrDead)
                    return chromeHudSet_.MsgUnderAttack;
                else
                    return cyeHudSet_.MsgUnderAttack;
            }
        }

        public InfoNumberManager InfoNumManager
        {
            get { return infoNumMan_; }
        }

        public SegmentBarManager SegmentBarManager
        {
            get { return segmentBarMan_; }
        }

        public SegmentBarManager WeaponBarManager
        {
            get { return weaponBarMan_; }
        }

        /// <summary>
        /// When false, CanShowEnemySet returns false, and the enemy icon list is hidden on the next
        /// playing frame.
        /// </summary>
        public bool ShouldShowEnemySet
        {
            get { return shouldShowEnemySet_; }
            set { shouldShowEnemySet_ = value; }
        }

        /// <summary>
        /// Only loads fonts; clips are built later in InitDisplayClips. All three font paths are
        /// resolved from the level's language code.
        /// </summary>
        public DisplayStageHud(LevelManager levelMgr)
        {            
            levelMgr_ = levelMgr;

            string tutoFontPath = FontsManager.GetFontPath(levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Messages);
            string numbersFontPath = FontsManager.GetFontPath(levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Numbers);
            string titlesFontPath = FontsManager.GetFontPath(levelMgr.GetLanguageCode(), FontsManager.FontsPathType.Titles);

            fontNumbers_        = new RenderableFont(numbersFontPath,       MainFontSize);
            SetFontOutline(fontNumbers_);

            fontNumbersSmall_   = new RenderableFont(numbersFontPath,       34);
            SetFontOutline(fontNumbersSmall_);

            fontLargeMessage_   = new RenderableFont(titlesFontPath,   LargeFontSize);
            SetFontOutlineWithShadow(fontLargeMessage_);

            fontTutorialMessage_ = new RenderableFont(tutoFontPath,     24);
            SetFontOutline(fontTutorialMessage_);

            //font used for number glowing

            fontNumbersGlow_        = new RenderableFont(numbersFontPath, MainFontSize);
            // Same setup as SetFontOutline but red, blurred by 2, half opaque and 4 wide instead
            // of 2; it is used only by labelCreditsGlow_.
            fontNumbersGlow_.SubpixelAccuracy = true;
            fontNumbersGlow_.CoordSystem = FontCoordSystem.Pixel;
            fontNumbersGlow_.FontEffects = FontEffects.Outline;
            fontNumbersGlow_.OutlineBlurRadius = 2;
            fontNumbersGlow_.OutlineColor = new Color3(1.0f, 0.0f, 0.0f);
            fontNumbersGlow_.OutlineOpacity = 0.5f;
            fontNumbersGlow_.OutlineWidth = 4;
        }

        /// <summary>
        /// Opaque black 2-pixel outline in pixel coordinates, shared by the numbers, small-numbers
        /// and tutorial fonts.
        /// </summary>
        private void SetFontOutline(RenderableFont font)
        {
            font.SubpixelAccuracy   = true;
            font.CoordSystem        = FontCoordSystem.Pixel;
            font.FontEffects        = FontEffects.Outline;
            font.OutlineColor       = Color3.Black;
            font.OutlineOpacity     = 1;
            font.OutlineWidth       = 2;
        }

        /// <summary>
        /// Adds an opaque black shadow offset by 5 on both axes to the same outline; it is used
        /// only for fontLargeMessage_.
        /// </summary>
        private void SetFontOutlineWithShadow(RenderableFont font)
        {
            font.SubpixelAccuracy   = true;
            font.CoordSystem        = FontCoordSystem.Pixel;
            font.FontEffects        = FontEffects.Outline | FontEffects.Shadow;
            font.OutlineColor       = Color3.Black;
            font.OutlineOpacity     = 1;
            font.OutlineWidth       = 2;
            font.ShadowOffsetX      = 5;
            font.ShadowOffsetY      = 5;
            font.ShadowColor        = Color3.Black;
            font.ShadowOpacity      = 1;
        }

        #region HUD Elements initialization
        /// <summary>
        /// Gap between neighbouring enemy icons; one layout step is the icon width plus this gap.
        /// </summary>
        float enemyIconXOffset_     = 10;
        /// <summary>
        /// Number of icons laid out for the current list; while it is above zero,
        /// CheckNextWaveContent skips relayout.
        /// </summary>
        int enemyIconsShown_        = 0;
        /// <summary>
        /// Starts true, so the first CheckNextWaveContent call zeroes the list timer; it is set
        /// again whenever a new wave is detected.
        /// </summary>
        bool enemyIconNewList_      = true;
        /// <summary>
        /// Wave whose entries the icons show, compared by reference with GetWaveForEnemyList to
        /// detect a change.
        /// </summary>
        SingleWave waveForContent_  = null;

        /// <summary>
        /// Seconds since the current list started, advanced in OnUpdate and compared with
        /// ENEMY_LIST_CENTER_TIMER.
        /// </summary>
        float enemyIconListCounter_ = 0; 
        /// <summary>
        /// Half-extents of the laid-out row, recomputed by ShowEnemyIcon for each icon it shows.
        /// </summary>
        float enemyIconListHeight_  = 0; 
        float enemyIconListWidth_   = 0; 

        /// <summary>
        /// Adds one icon per character pattern that is a PCharacter and uses an icon. Because
        /// entries are keyed by PatternName, two patterns with the same name would make
        /// Dictionary.Add throw. The closing CheckNextWaveContent(false) hides the list and resets
        /// its state. It reads msgCounter_ and msgSmall_, so InitHudMessages must run first.
        /// </summary>
        internal void InitEnemyIcons(DisplayClip rootClip)
        {
            enemyIcons_     = new Dictionary<string, DisplayClip>();
            enemyIconsGrip_ = rootClip.CreateChild(null, false);
            
            CharacterPatternsCollection clips = GameModel.GetAllCharacterPatterns();
            foreach (CharacterPattern patternClip in clips)
            {
                if (!(patternClip is Model.Patterns.PCharacter))
                    continue;
                if (!patternClip.IsUsingIcon)
                    continue;
                DisplayClip bgIcon   = enemyIconsGrip_.CreateChild("enemies_background", true);
                // The icon lives as a child of bgIcon, so moving or fading bgIcon carries it
                // along.
                DisplayClip icon     = bgIcon.CreateChild(patternClip.PatternName, true);

                enemyIcons_.Add(patternClip.PatternName, bgIcon);
            }

            CheckNextWaveContent(false);
        }

        /// <summary>
        /// UpdateBasesCounter clips the full icon by the hack timer, and RefreshBasesInfo fills the
        /// label.
        /// </summary>
        private void InitBasesCounter(DisplayClip rootClip)
        {
            basesCounterGrip_           = rootClip.CreateChild(null, false);
            basesCounterEmptyIcon_      = basesCounterGrip_.CreateChild("bases_empty",  false);
            basesCounterFullIcon_       = basesCounterGrip_.CreateChild("bases_full",   false);
            basesCounterLabel_          = basesCounterGrip_.CreateTextChild("bases_label",                  fontNumbers_, false);
        }

        /// <summary>
        /// One background per combo type, of which only the active one is opaque; the grip shakes
        /// around comboElementsPos_ while comboElementsTimer_ runs.
        /// </summary>
        Dictionary<ComboElementsDefinition.ComboType, DisplayClip> comboElementsBg_;
        TextClip comboElementsInfo_;

        DisplayClip comboElementsGrip_;
        float comboElementsTimer_;
        Vector2 comboElementsPos_ = Vector2.Zero;

        private void InitComboElementsInfo(DisplayClip rootClip)
        {
            comboElementsGrip_          = rootClip.CreateChild(null, false);
            comboElementsBg_            = new Dictionary<ComboElementsDefinition.ComboType, DisplayClip>();
            
            foreach (ComboElementsDefinition def in GameModel.ConfigRaw.ComboElementsDefinitions)
            {
                // Clip names are built from the combo type's name plus _icon; a type listed twice
                // in the definitions would make Add throw.
                DisplayClip comboElementBG  = 
                    comboElementsGrip_.CreateChild(def.Type + "_icon", false);
                comboElementsBg_.Add(def.Type, comboElementBG);

                // All backgrounds start transparent; ShowComboElementsInfo lights the one that
                // matches.
                comboElementBG.Opacity = 0;
            }
            comboElementsInfo_        = comboElementsGrip_.CreateTextChild("Combo_label",
                           fontLargeMessage_, true);

            comboElementsTimer_         = 0;
            comboElementsGrip_.Opacity  = 0;
        }

        /// <summary>
        /// Cocons and spawners use the same pointer art. Both lists are read once here, so an
        /// object that appears in them later gets no danger marker.
        /// </summary>
        private void InitDangerMarkers(DisplayClip rootClip)
        {

            List<Cocon> cocons = LevelMgr.GetAllCocons();
            foreach (Cocon c in cocons)
            {
                BorderMarker marker = new BorderMarker(this,
                    levelMgr_,
                    "pointer_1",
                    "pointer_1_hover");
                dangerMarkers_.Add(c, marker);
                rootClip.AddChild(marker);
            }

            List<EnemySpawner> spawners = LevelMgr.GetAllSpawners();
            foreach (EnemySpawner c in spawners)
            {
                BorderMarker marker = new BorderMarker(this,
                    levelMgr_,
                    "pointer_1",
                    "pointer_1_hover");
                dangerMarkers_.Add(c, marker);
                rootClip.AddChild(marker);
            }
        }

        private void InitHackMarkers(DisplayClip rootClip)
        {
            List<Cocon> cocons = LevelMgr.GetAllCocons();
            foreach (Cocon c in cocons)
            {
                BorderMarker marker = new BorderMarker(this,
                    levelMgr_,
                    "pointer_3",
                    "pointer_3_hover");

                hackMarkers_.Add(c, marker);
                rootClip.AddChild(marker);
            }
        }

        private void InitSaveMarkers(DisplayClip rootClip)
        {
            List<Cocon> cocons = LevelMgr.GetAllCocons();
            foreach (Cocon c in cocons)
            {
                BorderMarker marker = new BorderMarker(this,
                    levelMgr_,
                    "pointer_2",
                    "pointer_2_hover");

                saveMarkers_.Add(c, marker);
                rootClip.AddChild(marker);
            }
        }

        /// <summary>
        /// Builds the large, small, counter and final-wave messages under mainGrip_ and sets their
        /// static texts.
        /// </summary>
        private void InitHudMessages(DisplayClip rootClip)
        {
            msgLarge_ = new HudMessage(this);
            msgLarge_.InitializeMessage("communicator_background", "communicator_label", fontLargeMessage_);
            rootClip.AddChild(msgLarge_);

            msgSmall_ = new HudMessage(this);
            msgSmall_.InitializeMessage("communicator_next_wave", "communicator__next_wave", fontLargeMessage_);
            rootClip.AddChild(msgSmall_);

            
            // The bar is created first because msgCounter_'s InitializeMessage receives it;
            // UpdateCounterBar sets its fill every playing frame.
            msgCounterBar_ = new PushOverBar(this);
            msgCounterBar_.InitBar("", "communicator_counter_bar_empty", "communicator_counter_bar_full_2", null);

            msgCounter_ = new HudMessage(this);
            msgCounter_.InitializeMessage("communicator_counter_background", msgCounterBar_, "communicator_counter_label", FontLargeMessage);
            rootClip.AddChild(msgCounter_);

            // Static caption inside the counter message; its text is set once here.
            enemiesMsgLabel_ = msgCounter_.CreateTextChild("communicator_enemies_label", fontLargeMessage_, false);
            enemiesMsgLabel_.Text    = Helpers.GetStringtableText("msg_new_wave_counting");

            msgFinalWave_ = new HudMessage(this);
            msgFinalWave_.InitializeMessage("communicator_final_background", "communicator_final_label", FontLargeMessage);
            // The final-wave text is set here and is passed again on every ShowFinalWaveComing
            // call.
            msgFinalWave_.Label.Text = Helpers.GetStringtableText("msg_final_wave_coming");
            rootClip.AddChild(msgFinalWave_);
        }

        /// <summary>
        /// Each tier has its own kill icon and shares the same label slot name; the texts set here
        /// are passed again by ShowPwnage.
        /// </summary>
        private void InitPwnageMessages(DisplayClip rootClip)
        {
            msgPwnageLow_ = new HudMessage(this);
            //(icon1 = Y_icon_X_kill, icon2 = Pwnage_label)
            msgPwnageLow_.InitializeMessage("3kill_icon", " Pwnage_label", fontLargeMessage_);
            msgPwnageLow_.Label.Text = Helpers.GetStringtableText("pwnage_name_PwnageBasic");
            rootClip.AddChild(msgPwnageLow_);

            msgPwnageMid_ = new HudMessage(this);
            msgPwnageMid_.InitializeMessage("5kill_icon", " Pwnage_label", fontLargeMessage_);
            msgPwnageMid_.Label.Text = Helpers.GetStringtableText("pwnage_name_PwnageMassive");
            rootClip.AddChild(msgPwnageMid_);

            msgPwnageHigh_ = new HudMessage(this);
            msgPwnageHigh_.InitializeMessage("7kill_icon", " Pwnage_label", fontLargeMessage_);
            msgPwnageHigh_.Label.Text = Helpers.GetStringtableText("pwnage_name_PwnageTotal");
            rootClip.AddChild(msgPwnageHigh_);
        }

        /// <summary>
        /// Each set receives rootClip (mainGrip_) but is attached to RootClip. Player1 goes to
        /// cyeHudSet_ and Player2 to chromeHudSet_, a pairing that MsgSave, MsgHack, MsgUnderAttack
        /// and SetLevelUp rely on.
        /// </summary>
        private void InitHudSets(DisplayClip rootClip)
        {
            cyeHudSet_ = new PlayerHudSet(this, rootClip, LevelMgr.Player1, levelMgr_);
            RootClip.AddChild(cyeHudSet_);
            cyeHudSet_.InitClips(FontNumbers, FontNumbers, fontNumbersSmall_, FontLargeMessage);

            chromeHudSet_ = new PlayerHudSet(this, rootClip, LevelMgr.Player2, levelMgr_);
            RootClip.AddChild(chromeHudSet_);
            chromeHudSet_.InitClips(FontNumbers, FontNumbers, fontNumbersSmall_, FontLargeMessage);
        }

        /// <summary>
        /// Both labels use the score_label slot; the second draws the same text with the glow font.
        /// </summary>
        private void InitCreditsClip(DisplayClip rootClip)
        {
            backgroundCredits_      = rootClip.CreateChild("score_background", false);
            blinkIconCredits_       = new BlinkingIcon(this, "score_icon",  "score_icon_blink");
            rootClip.AddChild(blinkIconCredits_);
            labelCredits_           = rootClip.CreateTextChild("score_label",           FontNumbers, true);
            labelCreditsGlow_       = rootClip.CreateTextChild("score_label",           fontNumbersGlow_,  true);
        }

        /// <summary>
        /// dangerMarker_ goes under mainGrip_, while the respawn and turret markers are attached to
        /// RootClip.
        /// </summary>
        private void InitGlobalMarkers(DisplayClip rootClip)
        {
            dangerMarker_   = new BorderMarker(this, LevelMgr,
                "pointer",
                "pointer_hover");
            rootClip.AddChild(dangerMarker_);

            respawnMarker_  = new RespawnMarker(this, LevelMgr, FontNumbers);
            RootClip.AddChild(respawnMarker_);

            turretInfoMarker_ = new TurretInfoMarker(this, LevelMgr, FontNumbers);
            RootClip.AddChild(turretInfoMarker_);
        }

        private void InitKillFrenzyClips(DisplayClip rootClip)
        {
            // The container is created on RootClip rather than on the rootClip argument, so the
            // frenzy bar is not under mainGrip_. It sits at 80% of both reference screen
            // dimensions.
            DisplayClip safeZone        = RootClip.CreateChild(null, false);
            safeZone.PosX               = 0.8f * GlobalConfig.REFERENCE_SCREEN_SIZE_X;
            safeZone.PosY               = 0.8f * GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
            killFrenzyBar_              = new KillFrenzyBar(this);
            safeZone.AddChild(killFrenzyBar_);
            killFrenzyBar_.Initialize("combo_bar", 8);

            labelKillFrenzy_            = killFrenzyBar_.CreateTextChild("combo_bar_label", FontNumbers, false);
        }

        /// <summary>
        /// Order matters here. The base builds its clips first, and mainGrip_ must exist before any
        /// Init* call parents clips to it. InitHudMessages must also come before InitEnemyIcons.
        /// The three managers are attached directly to RootClip.
        /// </summary>
        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            mainGrip_           = rootClip.CreateChild(null, false);
            // Horizontally centred on the reference screen, starting at the visible Y offset.
            mainGrip_.PosX      = 0.5f*GlobalConfig.REFERENCE_SCREEN_SIZE_X;
            mainGrip_.PosY      = HUD_CENTER_OFFSET_Y_VISIBLE;

            infoNumMan_         = new InfoNumberManager(this, levelMgr_);
            RootClip.AddChild(infoNumMan_);

            segmentBarMan_      = new SegmentBarManager(this, levelMgr_.GameWorld, levelMgr_, GlobalConfig.MAX_NUM_OF_HP_BARS);
            RootClip.AddChild(segmentBarMan_);

            weaponBarMan_       = new SegmentBarManager(this, levelMgr_.GameWorld, levelMgr_, GlobalConfig.MAX_NUM_OF_WEAPON_BARS);
            weaponBarMan_.IsDetectingObjectType = false;
            RootClip.AddChild(weaponBarMan_);
            
            InitDangerMarkers(mainGrip_);
            InitHackMarkers(mainGrip_);
            InitSaveMarkers(mainGrip_);
            InitHudMessages(mainGrip_);
            InitPwnageMessages(mainGrip_);

            InitHudSets(mainGrip_);

            InitCreditsClip(mainGrip_);

            InitGlobalMarkers(mainGrip_);
            InitKillFrenzyClips(mainGrip_);
            InitEnemyIcons(mainGrip_);

            InitBasesCounter(mainGrip_);
            InitComboElementsInfo(mainGrip_);

            Helpers.InitEarlyAccessStamps(rootClip);

            // Only tutorial levels get the tutorial label; it starts transparent and
            // right-aligned.
            if (levelMgr_.TutorialLevel)
            {
                tutorialMsgLabel_ = mainGrip_.CreateRichTextChild("tutorial_message_label",
                    fontTutorialMessage_, false);

                tutorialMsgLabel_.Opacity = 0;
                tutorialMsgLabel_.TextAlignment = TextAlignment.MiddleRight;
                tutorialMsgLabel_.InitAllControlsSymbols(2);
            }

            // The hint box starts transparent; ShowHintInfo reveals it and kicks its springs.
            hintDisplayGrip_        = mainGrip_.CreateChild(null, false);
            hintDisplayBGGlow_      = hintDisplayGrip_.CreateChild("hint_bg_glow", false);

            hintDisplayBG_          = hintDisplayGrip_.CreateChild("hint_bg", false);
            hintDisplayText_        = hintDisplayGrip_.CreateTextChild("hint_label", fontNumbersSmall_, false);
            hintDisplayGrip_.Opacity = 0;
        }



        #endregion

        /// <summary>
        /// Runs once all clips exist and configures their animation drivers and message positions.
        /// </summary>
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // Hud initial animation
            RootClip.Opacity            = 0;          
            // RootClip starts at 0 with a linear opacity driver, so Show(true) fades the HUD in.
            RootClip.DynaOpacity.InitializeLinear(6.0f, true);

            // Spring on mainGrip_'s Y that carries the slide between the visible and hidden
            // offsets Show sets.
            mainGrip_.DynaPosY.InitializeSpring(100, 2, 0.3f, true);

            // The driver is configured, then opacity is set to 0 and the driver reset, so the glow
            // starts dark.
            labelCreditsGlow_.DynaOpacity.InitializeLinear(1.0f, false);
            labelCreditsGlow_.Opacity = 0.0f;
            labelCreditsGlow_.DynaOpacity.Reset();

            // The large and counter messages move between their resting spot and a quarter of the
            // reference height away. msgSmall_ has identical visible and hidden positions, so it
            // does not move between states.
            msgLarge_.Opacity                    = 0.0f;
            msgLarge_.VisiblePos                 = new Vector2(0.0f, 0.0f);
            msgLarge_.HiddenPos                  = new Vector2(0.0f, GlobalConfig.REFERENCE_SCREEN_SIZE_Y * 0.25f);

            msgCounter_.Opacity                  = 0.0f;
            msgCounter_.VisiblePos               = new Vector2(0.0f, 0.0f);
            msgCounter_.HiddenPos                = new Vector2(0.0f, GlobalConfig.REFERENCE_SCREEN_SIZE_Y * 0.25f);

            msgSmall_.Opacity                    = 0.0f;
            msgSmall_.VisiblePos                 = new Vector2(0.0f, 0.0f);
            msgSmall_.HiddenPos                  = new Vector2(0.0f, 0.0f);

            enemyIconsGrip_.DynaOpacity.InitializeLinear(3.0f, false);
            enemyIconsGrip_.DynaPosY.InitializeSpring(100, 2, 0.3f, true);

            // Clipping must be enabled for the ClippingStartY set in UpdateBasesCounter to affect
            // the full icon. RefreshBasesInfo fills the label now that it exists.
            basesCounterFullIcon_.EnableClipping = true;
            basesCounterGrip_.DynaPosY.InitializeSpring(100, 3, 0.3f, true);
            RefreshBasesInfo();

            // comboElementsPos_ records the grip's resting position, so the shake in
            // UpdateComboElementsInfo jitters around it and can restore it.
            comboElementsGrip_.DynaOpacity.InitializeLinear(6.0f, true);
            comboElementsGrip_.Opacity              = 0;
            comboElementsGrip_.DynaPosX.InitializeSpring(10, 300, 1.0f, true);
            comboElementsGrip_.DynaPosY.InitializeSpring(10, 15, 1.7f, true);
            comboElementsGrip_.DynaPosX.SetCutoff(true, 1, 0.2f);
            comboElementsGrip_.DynaPosY.SetCutoff(true, 1, 0.2f);
            comboElementsPos_ = new Vector2(comboElementsGrip_.PosX, comboElementsGrip_.PosY);

            // ShowHintInfo kicks these springs with random velocities; the glow background pulses
            // on its own.
            hintDisplayGrip_.DynaOpacity.InitializeLinear(5, false);
            hintDisplayGrip_.DynaPosX.InitializeSpring(10, 130, 0.4f, true);
            hintDisplayGrip_.DynaPosY.InitializeSpring(10, 100, 0.5f, true);
            hintDisplayBGGlow_.SetOpacityPulsing(0.8f, 1.0f, 0.0f );

            hintDisplayText_.TextAlignment          = TextAlignment.MiddleLeft;
        }

        #region Atomic stage functions

        /// <summary>
        /// Showing waits 0.2 s before moving opacity to 1 and Y to the visible offset. Hiding sets
        /// opacity 0 and the hidden offset with no delay.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                float delay = 0.2f;

                RootClip.DynaOpacity.SetValueWithDelay(1.0f, delay);
                mainGrip_.DynaPosY.SetValueWithDelay(HUD_CENTER_OFFSET_Y_VISIBLE, delay);
            }
            else
            {
                RootClip.DynaOpacity.SetValueWithDelay(0, 0);
                mainGrip_.DynaPosY.SetValueWithDelay(HUD_CENTER_OFFSET_Y_HIDDEN, 0);
            }
        }

        /// <summary>
        /// The glow copy gets the same text so both labels show the same number; the icon blinks
        /// only when asked, in the direction given by increase.
        /// </summary>
        internal void UpdateMoney(bool blink, bool increase)
        {
            labelCredits_.Text       = LevelMgr.GetMoney().ToString();
            labelCreditsGlow_.Text   = labelCredits_.Text;

            if (blink)
                blinkIconCredits_.Blink(increase);
        }

        /// <summary>
        /// Lights the glow at full opacity, resets its driver and blinks the icon as an increase.
        /// OnUpdate sets the glow back to 0 on the next playing frame.
        /// </summary>
        internal void ShowMaxMoneyWarning()
        {
            labelCreditsGlow_.Opacity = 1.0f;
            labelCreditsGlow_.DynaOpacity.Reset();

            blinkIconCredits_.Blink(true);
        }

        /// <summary>
        /// A counter of 0 or 1 hides the bar. From 2 up, the label shows the count and the fill is
        /// timer over maximum, e.g. 3 s left of a 6 s maximum gives 0.5. A call with increment also
        /// shakes the bar.
        /// </summary>
        internal void UpdateKillFrenzy(bool increment)
        {
            if (LevelMgr.KillFrenzyCounter <= 1)
                killFrenzyBar_.Opacity = 0;
            else
            {
                killFrenzyBar_.Opacity      = 1;
                labelKillFrenzy_.Text       = Helpers.GetStringtableText("kill_frenzy_suffix", LevelMgr.KillFrenzyCounter.ToString());
                killFrenzyBar_.SetFrenzyTimer(LevelMgr.KillFrenzyTimer / GlobalConfig.KILL_FRENZY_TIMER_MAX);

                if (increment)
                    killFrenzyBar_.DoShake();
            }
        }

        /// <summary>
        /// All work below is skipped unless the level status is Playing, so timers and messages
        /// freeze in other states.
        /// </summary>
        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            if (levelMgr_.GetLevelStatus() == LevelManager.LevelStatus.Playing)
            {
                // Advances the enemy-list timer compared against ENEMY_LIST_CENTER_TIMER in
                // CheckNextWaveContent.
                enemyIconListCounter_ += e.TimeStep;

                cyeHudSet_.Update(e.TimeStep);
                chromeHudSet_.Update(e.TimeStep);

                UpdateCounterBar();
                CheckNextWaveContent(CanShowEnemySet());

                // Set back to 0 every playing frame, so the glow from ShowMaxMoneyWarning does not
                // stay lit.
                labelCreditsGlow_.Opacity = 0;

                UpdateBasesCounter(e.TimeStep);
                UpdateComboElementsInfo(e.TimeStep);
                  
                // Every cocon's save and hack markers are cleared first, and the two update
                // methods then turn on those that qualify this frame. Without the reset, a marker
                // would stay on after its condition ended. The hack check also reads MsgSave's
                // visibility, and the save update runs before it.
                List<Cocon> cocons = LevelMgr.GetAllCocons();
                // reset save markers...
                foreach (Cocon c in cocons)
                {
                    c.ShowSaveMarker(false);
                    c.ShowHackMarker(false);
                }
                UpdateSaveMessage(cocons, e.TimeStep);

                // With HackMsgAllowed(false) this is skipped, leaving every hack marker off and
                // MsgHack untouched.
                if(hackMsgAllowed_)
                    UpdateHackMessage(cocons, e.TimeStep);
            }
        }

        bool hackMsgAllowed_                    = true;
        /// <summary>
        /// Starts true, so the hacking voice line can only play after UpdateHackMessage has taken
        /// its hide branch at least once.
        /// </summary>
        bool hackMsgSndPlayed_                  = true;

        /// <summary>
        /// False while the countdown, the large message or the enemy-list caption is visible.
        /// </summary>
        private bool IsScreenMessageFree()
        {
            //if new wave countdown, incoming message, final wave coming message or on screen warning are visible
            if (MsgCounter.IsVisible() || MsgLarge.IsVisible() || msgSmall_.IsVisible())
                return false;

            return true;
        }

        /// <summary>
        /// Shows hack markers and the hack prompt only while no other message is in the way and the
        /// current group of enemies is dead. Any other state hides the prompt and rearms its voice
        /// line.
        /// </summary>
        private void UpdateHackMessage(List<Cocon> cocons, float timeStep)
        {
            //display new messages only if wave is in progress and not defeated
            bool enemiesOfWaveAreDead = (LevelMgr.EnemiesMgr.GetCurrentState() == EnemiesManager.ManagerState.WaitForDie) &&
                                        LevelMgr.EnemiesMgr.CheckCurrentGroupAllEnemiesAreDead();

            bool readyToCheck = !MsgLarge.IsVisible() && 
                                !MsgSave.IsVisible() &&
                                !MsgUnderAttack.IsVisible() && enemiesOfWaveAreDead != false && IsScreenMessageFree();

            if (readyToCheck)
            {
                bool ready = false;
                foreach (Cocon c in cocons)
                {
                    // Only infected cocons with their shield down get a hack marker, and any one
                    // of them makes the prompt ready.
                    if (c.ObjType == Cocon.ObjectType.BaseInfected &&
                        !c.IsShieldEnabled())
                    {
                        ready = true;
                        c.ShowHackMarker(true);
                    }
                    else
                    {
                        c.ShowHackMarker(false);
                    }
                }
                
                // Boss levels still show the hack markers but never the prompt or the voice line.
                if (ready && !LevelMgr.BossLevel)
                {
                    MsgHack.ShowMessage(Helpers.GetStringtableText("msg_hack_generator"), HUD_WARNING_MESSAGE_TIME, HudMessage.HudMsgEffect.None);
                    // The voice line plays once per appearance: the flag is set here and cleared
                    // only in the hide branch.
                    if (MsgHack.IsVisible() && !hackMsgSndPlayed_)
                    {
                        PlayPlayerSound("reactor_ready_for_hacking");
                        hackMsgSndPlayed_ = true;
                        return;
                    }
                }
            }
            else
            {
                // Any blocking condition hides the prompt and rearms the voice line.
                MsgHack.HideMessage();
                hackMsgSndPlayed_ = false;
            }
        }

        /// <summary>
        /// Runs only while at least one player is dying or dead; otherwise it just hides the save
        /// message.
        /// </summary>
        private void UpdateSaveMessage(List<Cocon> cocons, float timeStep)
        {
            
            if (LevelMgr.Player1.IsDyingOrDead ||
                LevelMgr.Player2.IsDyingOrDead)
            {

                bool enemiesOfWaveAreDead = (LevelMgr.EnemiesMgr.GetCurrentState() == EnemiesManager.ManagerState.WaitForDie) &&
                                            LevelMgr.EnemiesMgr.CheckCurrentGroupAllEnemiesAreDead();
                bool anyCoconReadyForSave = false;
                foreach (Cocon c in cocons)
                {
                    // Intact bases with the shield down count as ready to save. Infected ones
                    // without a shield also get a save marker but do not count.
                    if (c.ObjType == Cocon.ObjectType.Base &&
                        !c.IsShieldEnabled())
                    {
                        c.ShowSaveMarker(true);
                        anyCoconReadyForSave = true;
                    }
                    else
                        if (c.ObjType == Cocon.ObjectType.BaseInfected &&
                        !c.IsShieldEnabled())
                    {
                        c.ShowSaveMarker(true);
                    }
                    else
                    {
                        c.ShowSaveMarker(false);
                    }
                }
                // While a player is down, the large message and both sets' hack and under-attack
                // messages are hidden every frame, leaving the save message in front.
                MsgLarge.HideMessage();
                cyeHudSet_.MsgHack.HideMessage();
                chromeHudSet_.MsgHack.HideMessage();

                cyeHudSet_.MsgUnderAttack.HideMessage();
                chromeHudSet_.MsgUnderAttack.HideMessage();

                // With enemies still alive and no base ready, it shows defeat_to_save; with
                // enemies dead but no base ready, hack_to_save; with any base ready, save_partner.
                if (!enemiesOfWaveAreDead && !anyCoconReadyForSave)
                    MsgSave.ShowMessage(Helpers.GetStringtableText("msg_defeat_to_save"), HUD_WARNING_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
                else
                if (!anyCoconReadyForSave)
                    MsgSave.ShowMessage(Helpers.GetStringtableText("msg_hack_to_save"), HUD_WARNING_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
                else
                    MsgSave.ShowMessage(Helpers.GetStringtableText("msg_save_partner"), HUD_WARNING_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
            }
            else
            {
                MsgSave.HideMessage();
            
            }

        }

        /// <summary>
        /// ClippingStartY is the share of hacking time left: with a 10 s limit, 4 s after
        /// StartBaseHackInfo the timer is 6 and the value 0.6. The timer is not clamped, so after
        /// expiry or CancelBaseHackInfo it keeps falling and the ratio goes negative.
        /// </summary>
        private void UpdateBasesCounter(float deltaTime)
        {
            basesCounterTimer_      -= deltaTime;
            float percent           = basesCounterTimer_ / GlobalConfig.HACKING_TIME_LIMIT;
            basesCounterFullIcon_.ClippingStartY    = percent;
        }

        /// <summary>
        /// The fill is the time left before the next spawn divided by the current wave's Delay,
        /// e.g. 3 s of a 12 s delay gives 0.25. It returns early if the level manager, the enemies
        /// manager or the current wave is missing.
        /// </summary>
        internal void UpdateCounterBar()
        {
            if (levelMgr_ == null)
                return;

            EnemiesManager mgr = levelMgr_.EnemiesMgr;
            if (mgr == null)
                return;

            if (mgr.GetCurrentWave() == null)
                return;

            float timeToSpawn   = mgr.GetTimeToSpawn();
            float timeTotal     = mgr.GetCurrentWave().Delay;

            float percent = timeToSpawn / timeTotal;

            msgCounterBar_.SetValue(percent);
        }

        /// <summary>
        /// Keeps the icon row of upcoming enemies and its caption in step with the wave from
        /// GetWaveForEnemyList. readyToCheck false hides everything and clears the count. A new
        /// wave, detected only while the countdown is hidden, restarts the list. Layout runs once
        /// per list: icons are shown in slots by ShowEnemyIcon and then shifted so the row is
        /// centred.
        /// </summary>
        internal void CheckNextWaveContent(bool readyToCheck)
        {
            // Consumes the new-list flag by restarting the timer for this list.
            if (enemyIconNewList_)
            {
                enemyIconListCounter_ = 0;
                enemyIconNewList_ = false;
            }

            // While the list is visible and the countdown is not, the caption is shown again on
            // every call.
            if (enemyIconsGrip_.Opacity > 0 && !msgCounter_.IsVisible() )
            {
                msgSmall_.ShowMessage(Helpers.GetStringtableText("msg_enemy_content"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.None);
            }

            // Once the list has been up longer than ENEMY_LIST_CENTER_TIMER, outside the countdown
            // and while allowed, the caption fades. Otherwise the grip is held at mainGrip_'s
            // origin.
            if (enemyIconListCounter_ > GlobalConfig.ENEMY_LIST_CENTER_TIMER && !msgCounter_.IsVisible() && readyToCheck != false)
                msgSmall_.HideMessageWithFade();
            else
            {
                enemyIconsGrip_.PosX = 0;
                enemyIconsGrip_.PosY = 0;
            }

            // Not allowed: clear the count so the next allowed call rebuilds the row, and hide the
            // list and its caption.
            if (!readyToCheck)
            {
                enemyIconsShown_ = 0;

                enemyIconsGrip_.Opacity = 0;
                msgSmall_.HideMessage();
                return;
            }

            SingleWave nextWave = levelMgr_.EnemiesMgr.GetWaveForEnemyList();
            // A different wave object restarts the list, and enemyIconNewList_ makes the next call
            // reset its timer.
            if (!msgCounter_.IsVisible() && waveForContent_ != nextWave)
            {
                enemyIconNewList_ = true;

                waveForContent_ = nextWave;
                enemyIconsShown_ = 0;
                enemyIconsGrip_.Opacity  = 0;
            }

            // The row is laid out once per list; later calls leave it as it is.
            if (enemyIconsShown_ > 0)
                return;

            if (waveForContent_ == null)
                return;

            WaveEntry[] entries = waveForContent_.WaveEntries;
            if (entries == null)
                return;

            // Hide every icon first, because ShowEnemyIcon only acts on icons that are fully
            // transparent.
            foreach (KeyValuePair<string, DisplayClip> item in enemyIcons_)
            {
                item.Value.Opacity = 0;
            }

            enemyIconListHeight_ = 0;
            enemyIconListWidth_  = 0;

            foreach (WaveEntry entry in entries)
            {
                ShowEnemyIcon(entry.PatternName);
            }

            // Centres the row by moving each shown icon left by half a step times (count - 1).
            // With three 50-wide icons and the 10 gap the step is 60, so the slots 0, 60, 120
            // become -60, 0, 60.
            foreach (KeyValuePair<string, DisplayClip> item in enemyIcons_)
            {
                if (item.Value.Opacity == 1)
                {
                    // Width falls back to 50 when there is no geometry, as in ShowEnemyIcon.
                    float width = item.Value.GeomLayer == null ? 50 : item.Value.GeomLayer.Width;

                    item.Value.PosX -= ((width + enemyIconXOffset_)*0.5f) * (enemyIconsShown_ - 1);
                }
            }
            enemyIconsGrip_.Opacity = 1;
        }

        /// <summary>
        /// Scans the dictionary for the pattern and shows it only if it is still transparent, so a
        /// pattern listed twice in a wave gets one icon and an unknown name shows nothing. The icon
        /// goes to slot enemyIconsShown_, that many steps of width plus gap from zero.
        /// </summary>
        internal void ShowEnemyIcon(string enemyPattern)
        {
            foreach (KeyValuePair<string, DisplayClip> item in enemyIcons_)
            {
                if (item.Key.Equals(enemyPattern) && item.Value.Opacity == 0)
                {
                    item.Value.PosX = 0;
                    item.Value.Opacity = 1;
                    float width = item.Value.GeomLayer == null ? 50 : item.Value.GeomLayer.Width;

                    float offset    = (width + enemyIconXOffset_) * enemyIconsShown_;
                    item.Value.PosX += offset;

                    // Half-width of the row after this icon: half an icon plus half a step for
                    // each extra icon, e.g. the third 50-wide icon gives 25 + 30 * 2 = 85.
                    enemyIconListWidth_  = width * 0.5f;

                    // The height half-extent comes from the last icon shown, with 50 as the
                    // fallback.
                    float height = item.Value.GeomLayer == null ? 50 : item.Value.GeomLayer.Height;
                    enemyIconListHeight_ = height * 0.5f;

                    enemyIconsShown_++;

                    enemyIconListWidth_ += ((width + enemyIconXOffset_) * 0.5f) * (enemyIconsShown_ - 1);
                }
            }
        }

        private bool shouldShowEnemySet_ = true;
        /// <summary>
        /// Decides whether the enemy list may show. The checks run in order, and the first that
        /// applies gives the result.
        /// </summary>
        internal bool CanShowEnemySet()
        {
            if (!ShouldShowEnemySet) // If we are above hud should hide this
                return false;

            if (levelMgr_.IsGameFinished())
                return false;

            // During the countdown the list is allowed. Otherwise it is allowed only once the
            // current wave's enemies are all dead, or when there is no current wave and the
            // manager is in WaitForDie.
            if (MsgCounter.IsVisible())
                return true;

            if(LevelMgr.EnemiesMgr.GetCurrentWave() != null)
            if (LevelMgr.EnemiesMgr.GetCurrentWave().AllEnemiesAreDead())
                return true;

            if (LevelMgr.EnemiesMgr.GetCurrentWave() == null &&
                LevelMgr.EnemiesMgr.GetCurrentState() == EnemiesManager.ManagerState.WaitForDie)
                return true;

            return false;
        }

        /// <summary>
        /// The label reads intact bases over bases plus infected ones, so two Base cocons and one
        /// BaseInfected give 2 and 3. Other object types are not counted. The velocity kick sets
        /// the counter's Y spring moving on every refresh.
        /// </summary>
        public void RefreshBasesInfo()
        {
            List<Cocon> cocons = LevelMgr.GetAllCocons();

            int baseIntactCounter       = 0;
            int reactorIntactCounter    = 0;
            foreach (Cocon c in cocons)
            {
                if(c.ObjType == Cocon.ObjectType.Base)
                    baseIntactCounter   ++;
                if (c.ObjType == Cocon.ObjectType.BaseInfected)
                    reactorIntactCounter++;
            }
            reactorIntactCounter += baseIntactCounter;
            basesCounterLabel_.Text = Helpers.GetStringtableText("val_over_val", baseIntactCounter.ToString(), reactorIntactCounter.ToString());
            basesCounterGrip_.DynaPosY.SetVelocity(1000);
        }

        /// <summary>
        /// Fills the hack timer, so the full icon's clipping ratio starts at 1.
        /// </summary>
        public void StartBaseHackInfo()
        {
            basesCounterTimer_ = GlobalConfig.HACKING_TIME_LIMIT;
        }

        /// <summary>
        /// Zeroes the hack timer; UpdateBasesCounter keeps reducing it from there.
        /// </summary>
        public void CancelBaseHackInfo()
        {
            basesCounterTimer_ = 0;
        }

        /// <summary>
        /// Does nothing once the timer has reached zero, so the grip stays hidden and at rest until
        /// ShowComboElementsInfo sets a new duration.
        /// </summary>
        private void UpdateComboElementsInfo(float deltaTime)
        {
            if (comboElementsTimer_ <= 0)
                return;
            comboElementsTimer_ -= deltaTime;
            // Shake: each frame the grip jumps to a random point within 5 units of its resting
            // position on each axis.
            comboElementsGrip_.PosX = comboElementsPos_.X + 5 * Functions.Random(-1f, 1f);
            comboElementsGrip_.PosY = comboElementsPos_.Y + 5 * Functions.Random(-1f, 1f);
            // When the time runs out, hide the grip and restore the exact resting position.
            if (comboElementsTimer_ <= 0)
            {
                comboElementsGrip_.Opacity  = 0;
                comboElementsGrip_.PosX     = comboElementsPos_.X;
                comboElementsGrip_.PosY     = comboElementsPos_.Y;
            }
        }

        /// <summary>
        /// Lights only the background of the given type, and the text key is combo_name_ex_ plus
        /// the type's name. A duration of 0 or less leaves the grip visible with nothing to hide
        /// it, because UpdateComboElementsInfo returns at once.
        /// </summary>
        public void ShowComboElementsInfo(ComboElementsDefinition.ComboType type, float timeDuration)
        {
            foreach (KeyValuePair<ComboElementsDefinition.ComboType, DisplayClip> item in comboElementsBg_)
            {
                item.Value.Opacity  = type == item.Key ? 1 : 0;
            }
            comboElementsTimer_         = timeDuration;
            comboElementsInfo_.Text     = Helpers.GetStringtableText("combo_name_ex_" + type);
            comboElementsGrip_.Opacity  = 1;
        }

        /// <summary>
        /// Does nothing on non-tutorial levels. A null id hides the label with linear setting 3.0;
        /// any other id loads the text and shows it with 6.0.
        /// </summary>
        public void ShowTutorialMsg(string textId)
        {
            if (tutorialMsgLabel_ == null)
                return;

            if (textId == null)
            {
                tutorialMsgLabel_.DynaOpacity.InitializeLinear(3.0f, false);
                tutorialMsgLabel_.Opacity = 0;
            }
            else
            {
                tutorialMsgLabel_.Text = Helpers.GetStringtableText(textId);

                tutorialMsgLabel_.DynaOpacity.InitializeLinear(6.0f, false);
                tutorialMsgLabel_.Opacity = 1;
            }
        }

        /// <summary>
        /// Same as the single-argument form, but passes appendedStr to the string lookup along with
        /// the id.
        /// </summary>
        public void ShowTutorialMsg(string textId, string appendedStr)
        {
            if (tutorialMsgLabel_ == null)
                return;

            if (textId == null)
            {
                tutorialMsgLabel_.DynaOpacity.InitializeLinear(3.0f, false);
                tutorialMsgLabel_.Opacity = 0;
            }
            else
            {
                tutorialMsgLabel_.Text = Helpers.GetStringtableText(textId, appendedStr);

                tutorialMsgLabel_.DynaOpacity.InitializeLinear(6.0f, false);
                tutorialMsgLabel_.Opacity = 1;
            }
        }


        internal void HackMsgAllowed(bool allowed)
        {
            // When false, OnUpdate skips UpdateHackMessage, so hack markers stay cleared.
            hackMsgAllowed_ = allowed;
        }

        /// <summary>
        /// Tiers are tested from high to low, so only one message shows. With counts of Low 3, Mid
        /// 5 and High 7, six kills show only the mid message, and anything below Low shows nothing.
        /// </summary>
        internal void ShowPwnage(int simultaneousKills)
        {
            if (simultaneousKills >= GameModel.ConfigRaw.GetScoreSystemSettings().PwnageHighCount)
                msgPwnageHigh_.ShowMessage(Helpers.GetStringtableText("pwnage_name_PwnageTotal"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
            else if (simultaneousKills >= GameModel.ConfigRaw.GetScoreSystemSettings().PwnageMidCount)
                msgPwnageMid_.ShowMessage(Helpers.GetStringtableText("pwnage_name_PwnageMassive"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
            else if (simultaneousKills >= GameModel.ConfigRaw.GetScoreSystemSettings().PwnageLowCount)
                msgPwnageLow_.ShowMessage(Helpers.GetStringtableText("pwnage_name_PwnageBasic"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
        }


        internal void SetLevelUp(bool isEngineer)
        {
            // Engineer level-ups go to Player2's set (chromeHudSet_), all others to Player1's.
            if (isEngineer == true)
                chromeHudSet_.SetLevelUp();
            else
                cyeHudSet_.SetLevelUp();

        }

        /// <summary>
        /// Message on HUD when EnemyWave is defeated.
        /// </summary>
        internal void ShowMsgWaveDefeated()
        {
            // Save and under-attack messages take priority and suppress this one, including its
            // sound.
            if (MsgSave.IsVisible())
                return;

            if (MsgUnderAttack.IsVisible())
                return;

            // The voice line plays only when the large slot is free and the level is playing; if
            // the slot is busy, the method then returns without showing.
            if (!MsgLarge.IsVisible() && LevelMgr.GetLevelStatus() == LevelManager.LevelStatus.Playing)
                PlayPlayerSound("enemy_wave_defeated");

            if (MsgLarge.IsVisible())
                return;

            MsgLarge.ShowMessage(Helpers.GetStringtableText("msg_new_wave_defeated"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.None, true);
        }

        /// <summary>
        /// Message on HUD when player's BaseCocon is destroyed.
        /// </summary>
        internal void ShowBaseDestroyed()
        {
            // Save and under-attack messages take priority and suppress this one.
            if (MsgSave.IsVisible())
                return;

            if (MsgUnderAttack.IsVisible())
                return;

            // Unlike the wave messages, this one calls ShowMessage even when the large slot is
            // already visible; only the sound is skipped then.
            if(!MsgLarge.IsVisible())
                PlayPlayerSound("reactor_destroyed");

            // message is showed
            MsgLarge.ShowMessage(Helpers.GetStringtableText("msg_friend_infected"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.None, true);
        }

        /// <summary>
        /// On HUD when new wave is following defeated wave.
        /// </summary>
        internal void ShowNewWaveComing()
        {
            // Gives way to the save, under-attack, final-wave and any visible large message.
            if (MsgSave.IsVisible())
                return;

            if (MsgUnderAttack.IsVisible())
                return;

            if (MsgFinal.IsVisible())
                return;

            if (MsgLarge.IsVisible())
                return;

            if(!MsgLarge.IsVisible())
                PlayPlayerSound("enemy_wave_incoming");

            MsgLarge.ShowMessage(Helpers.GetStringtableText("msg_new_wave_defend"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.None, true);
        }

        internal void PlayPlayerSound(string voiceKey)
        {
            // Player1 speaks unless dying or dead; otherwise Player2 speaks, whatever Player2's
            // state.
            if(!LevelMgr.Player1.IsDyingOrDead)
                LevelMgr.Player1.PlaySound(voiceKey);
            else
                LevelMgr.Player2.PlaySound(voiceKey);
        }

        /// <summary>
        /// On HUD when player's BaseCocon is under attack.
        /// </summary>
        internal void ShowBaseUnderAttack()
        {
            // While the save message is up, the under-attack messages on both sets are hidden
            // instead of shown.
            if (MsgSave.IsVisible())
            {
                cyeHudSet_.MsgUnderAttack.HideMessage();
                chromeHudSet_.MsgUnderAttack.HideMessage();
                return;
            }
            // The sound plays only if the message was not already visible; repeated calls while it
            // is visible show it again without the sound.
            if(!MsgUnderAttack.IsVisible())
                PlayPlayerSound("reactor_under_attack");

            MsgUnderAttack.ShowMessage(Helpers.GetStringtableText("msg_friend_under_attack"), HUD_MESSAGE_TIME, HudMessage.HudMsgEffect.Wiggle);
        }

        /// <summary>
        /// On HUD when filal EnemyWave is following the defeated wave.
        /// </summary>
        internal void ShowFinalWaveComing()
        {
            // The sound plays only on the first call; the message is shown again on every call.
            if(!MsgFinal.IsVisible())
                PlayPlayerSound("enemy_wave_final_coming");

            MsgFinal.ShowMessage(Helpers.GetStringtableText("msg_final_wave_coming"), HUD_WARNING_MESSAGE_TIME, HudMessage.HudMsgEffect.None);
        }




        /// <summary>
        /// Reveals the box and kicks both springs with a velocity of 1000 or -1000 chosen by
        /// Functions.Random(0, 1). Counts above 1 use the plural format with the number; 1 or less
        /// uses the singular text.
        /// </summary>
        internal void ShowHintInfo(int hints)
        {
            hintDisplayGrip_.Opacity = 1;
            hintDisplayGrip_.DynaPosY.SetVelocity(Functions.Random(0, 1) == 0 ? 1000 : -1000);
            hintDisplayGrip_.DynaPosX.SetVelocity(Functions.Random(0, 1) == 0 ? 1000 : -1000);
            if (hints > 1)
                hintDisplayText_.Text = Helpers.GetStringtableTextFormatByReplace("hints_info", hints.ToString());
            else
                hintDisplayText_.Text = Helpers.GetStringtableText("hint_info");
        }

        internal void HideHintInfo()
        {
            // Sets the hint box's opacity to 0; ShowHintInfo makes it visible again.
            hintDisplayGrip_.Opacity = 0;
        }

        #endregion

    }
}
