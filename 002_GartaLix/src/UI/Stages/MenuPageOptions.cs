/*
 * Builds and runs the options menu page: four group buttons on the left each show a panel of
 * option rows (video, audio, gameplay, credits), plus back and apply buttons along the bottom.
 * Build order runs from InitDisplayClips through the Init* helpers into the panels_ dictionary,
 * and every later lookup goes through that dictionary. Each time the page is shown it loads the
 * saved config into the rows and resets focus to the video group. Row change handlers write
 * straight into the shared options instance, which is saved on apply and on leaving. A resolution
 * change on apply starts a timed confirmation popup that OnUpdate counts down and reverts if it
 * runs out.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.Imaging;
using Engine.Input;
using Engine.Math;
using Engine.Graphics;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Components;
using static GartaLix.ObjectSystem.UI.Generic.InputHandlerUi;
using GartaLix.ObjectSystem.UI;
using GartaLix.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.UI.Stages
{
    /// <summary>
    /// Focus has two levels: first on the left group buttons, then, after a group is clicked,
    /// inside that group's panel. isFocusedOnPanel_ and lastFocusedBtn_ record which level is
    /// current so back can step out one level at a time.
    /// </summary>
    public class MenuPageOptions : MenuPageCommon
    {
        // Objects:
        // ========
        protected override string ImagePath { get { return GlobalConfig.UI_FILE_OPTIONS; } }
        public override string CameraStateName { get { return "camera_3"; } }

        /// <summary>
        /// Sound played on group clicks, apply and back; an empty value turns these sounds off,
        /// because each play call first checks IsNullOrEmpty.
        /// </summary>
        public string SoundIdHover { get { return soundIdHover_; } set { soundIdHover_ = value; } }

        /// <summary>
        /// Starting value of the resolution confirmation countdown; OnUpdate subtracts each frame's
        /// time step from it.
        /// </summary>
        private static readonly float RESOLUTION_CHANGE_WAIT_TIME = 10;

        /// <summary>
        /// Screen size saved just before a new resolution is tried, so ChangeToDefaultResolution
        /// can put it back.
        /// </summary>
        private Vector2 prevResolution_ = Vector2.Zero;
        /// <summary>
        /// Remaining countdown for the resolution confirmation popup. Any negative value means no
        /// countdown is running, and -1 is the value every reset writes.
        /// </summary>
        private float backToPrevResolutionCnt_ = -1f;
        /// <summary>
        /// Starts empty, so no sound plays until OnCreationCompleted sets the hover sound id.
        /// </summary>
        private string soundIdHover_ = "";

        // Fields:
        // ========
        private DisplayClip mainGrip_;

        private TextClip titleLabel_;
        private TextClip infoLabel_;

        private SlideButton applyBtn_;
        private SlideButton backBtn_;
        private PushButton creditsBtn_;
        private PushButton gameBtn_;
        private PushButton audioBtn_;
        private PushButton videoBtn_;
        /// <summary>
        /// True after a group button is clicked and its panel has taken focus; OnClickBack reads it
        /// to decide between leaving the panel and leaving the page.
        /// </summary>
        private bool isFocusedOnPanel_ = false;
        /// <summary>
        /// Group button that had focus when a panel was entered. It is null if the focused item was
        /// not a PushButton, and OnClickBack then falls back to videoBtn_.
        /// </summary>
        private PushButton lastFocusedBtn_;
        /// <summary>
        /// One panel per OptionGroup, filled once in InitPanels; Dictionary.Add throws if a group
        /// is registered twice.
        /// </summary>
        private Dictionary<OptionGroup, OptionPanel> panels_ = new Dictionary<OptionGroup, OptionPanel>();

        /// <summary>
        /// Shared font passed to every option row as its second font, built in InitDisplayClips
        /// from the "ru" messages font path before any panel is created.
        /// </summary>
        private RenderableFont fontSelectionRu_;

        public enum OptionGroup
        {
            Game,
            Audio,
            Video,
            Credits
        }

        public enum OptionName
        {
            None,
            video_resolution,
            video_gamma,
            video_antialiasing,
            video_shadows,
            video_vsync,
            audio_sfx,
            audio_music,
            language,
            controls
        }

        /// <summary>
        /// Holds one group's option rows together with a background chosen by panel type. Rows must
        /// be added to both the child tree (AddChild) and Options: the first draws them, the second
        /// drives lookup, enabling and focus navigation.
        /// </summary>
        public class OptionPanel : DisplayClip
        {
            public enum PanelType
            {
                Small,
                Big
            }

            private DisplayClip grip_;

            private DisplayClip panelBgSmall_;
            private DisplayClip panelBgBig_;

            /// <summary>
            /// Rows in display order; SetupSelectionGrid and ChangeActiveState depend on this
            /// order.
            /// </summary>
            private List<OptionClip> options_ = new List<OptionClip>();

            /// <summary>
            /// Set only by the page (ActivateOptionPanel, LeaveOptionPanels); the panel never reads
            /// it itself.
            /// </summary>
            private bool isActive_ = false;

            public List<OptionClip> Options { get { return options_; } }

            public bool IsActive { get { return isActive_; } set { isActive_ = value; } }

            /// <summary>
            /// Both backgrounds are always created, and the type only decides which one is visible:
            /// Small shows "background_sounds", Big shows "background_video".
            /// </summary>
            public OptionPanel(DisplayStage stage, PanelType type)
                : base(stage)
            {
                grip_ = CreateChild();

                panelBgSmall_ = grip_.CreateChild("background_sounds", true);
                panelBgBig_ = grip_.CreateChild("background_video", true);

                if (type == PanelType.Small)
                {
                    panelBgBig_.Opacity = 0;
                    panelBgSmall_.Opacity = 1;
                }
                else
                {
                    panelBgBig_.Opacity = 1;
                    panelBgSmall_.Opacity = 0;
                }
            }

            /// <summary>
            /// Linear search returning the first row whose Name matches, or null when none does,
            /// for example on the credits panel, which has no rows.
            /// </summary>
            public OptionClip GetOptionByName(OptionName name)
            {
                foreach (OptionClip option in options_)
                {
                    if (option.Name == name)
                        return option;
                }
                return null;
            }

            /// <summary>
            /// Turns every row on or off together; panels that are hidden should be disabled so
            /// their rows take no input.
            /// </summary>
            public void EnablePanelClips(bool enable)
            {
                foreach (var option in options_)
                {
                    option.SetEnable(enable);
                }
            }

            /// <summary>
            /// Enables or disables the rows. When active, the first row becomes both the default
            /// and the focused item; a panel with no rows instead hands focus back to lastFocused
            /// so the input manager is never left pointing at a hidden item. When inactive, focus
            /// is left untouched.
            /// </summary>
            public void ChangeActiveState(bool active, InteractiveClip lastFocused)
            {
                EnablePanelClips(active);

                if (active && options_.Count > 0)
                {
                    Stage.InputMgr.SetDefaultInteractiveItem(options_[0]);
                    Stage.InputMgr.SetFocusedItem(options_[0]);
                }
                else if (active)
                {
                    // Reached only by an active panel with zero rows, such as credits.
                    Stage.InputMgr.SetDefaultInteractiveItem(lastFocused);
                    Stage.InputMgr.SetFocusedItem(lastFocused);
                }
            }

            /// <summary>
            /// Links rows into a vertical ring so that up and down wrap around. With three rows:
            /// row 0 goes down to 1 and up to 2, row 1 goes down to 2 and up to 0, row 2 goes down
            /// to 0 and up to 1.
            /// </summary>
            public void SetupSelectionGrid()
            {
                // A single row would link to itself, so no links are set. With zero rows the loop
                // below never runs, so an empty panel is also left unlinked.
                if (Options.Count == 1)
                    return;

                for (int idx = 0; idx < Options.Count; idx++)
                {
                    if (idx == 0)
                    {
                        Options[idx].FocusSiblingDown = Options[idx + 1];
                        Options[idx].FocusSiblingUp = Options[Options.Count - 1];
                    }
                    else if (idx == Options.Count - 1)
                    {
                        Options[idx].FocusSiblingDown = Options[0];
                        Options[idx].FocusSiblingUp = Options[idx - 1];
                    }
                    else
                    {
                        Options[idx].FocusSiblingDown = Options[idx + 1];
                        Options[idx].FocusSiblingUp = Options[idx - 1];
                    }
                }
            }
        }

        // Methods:
        // ========
        private void InitStaticClips(DisplayClip rootClip)
        {
            var bgClip = rootClip.CreateChild("background", false);
        }

        /// <summary>
        /// The info label starts hidden (see OnCreationCompleted) and is shown by
        /// CheckIfNeedsRestart when a change to antialiasing or language is picked.
        /// </summary>
        private void InitTextClips(DisplayClip rootClip)
        {
            titleLabel_ = rootClip.CreateTextChild("title_label", MenuWrapper.GetFont(FontType.PageTitle), false);
            titleLabel_.Text = Helpers.GetStringtableText("page_main_options");

            infoLabel_ = rootClip.CreateTextChild("info_label", MenuWrapper.GetFont(FontType.DescriptionSmall), true);
            infoLabel_.Text = Helpers.GetStringtableText("options_restart");
        }

        private void InitVideoPanel(OptionPanel videoOptionsPanel)
        {
            // Running row position passed to each row's constructor, starting at 1 and increased
            // after every row except the last.
            Int32 indexer = 1;
            {// video options
                // RESOLUTION
                {
                    ArrowOptionClip resolutionOption = new ArrowOptionClip(this, OptionName.video_resolution, indexer,
                        MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_);
   
                    // The first selection carries Vector2.Zero under the "default" text key, ahead
                    // of the listed screen sizes.
                    resolutionOption.Selections.Add(new ArrowOptionClip.OptionSelection("options_video_resolution_default", Vector2.Zero));

                    // No change handler is attached here; a new resolution takes effect only
                    // through OnClickApply, which opens the confirmation popup.
                    foreach (var availableSize in ZombiePlanetOptions.AvailableScreenSizes)
                    {
                        resolutionOption.Selections.Add(new ArrowOptionClip.OptionSelection("options_video_resolution_value", availableSize));
                    }

                    videoOptionsPanel.AddChild(resolutionOption);
                    videoOptionsPanel.Options.Add(resolutionOption);

                    ++indexer;
                }

                // GAMMA
                {
                    // Gamma slider limited to 0.1..3.5; audio sliders use 0..1.
                    SlideBarOptionClip gammaOption = new SlideBarOptionClip(this, OptionName.video_gamma, indexer,
                        MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_, 0.1f, 3.5f);

                    // Each slider move writes the value to the options instance at once, so gamma
                    // changes before apply is pressed.
                    gammaOption.Slidebar.HandlerValueChanged += (e) =>
                    {
                        ZombiePlanetOptions.Instance.GammaCorrection = gammaOption.GetCurrentSlideBarValue();
                    };

                    videoOptionsPanel.AddChild(gammaOption);
                    videoOptionsPanel.Options.Add(gammaOption);

                    ++indexer;
                }

                // ANTIALIASING
                {
                    ArrowOptionClip antiAliasingOption = new ArrowOptionClip(this, OptionName.video_antialiasing, indexer,
                        MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_);

                    // Adds one selection for every AntialiasingMode enum value, in declaration
                    // order.
                    foreach (AntialiasingMode aamode in Enum.GetValues(typeof(AntialiasingMode)))
                    {
                        antiAliasingOption.Selections.Add(new ArrowOptionClip.OptionSelection("options_video_antialiasing", aamode));
                        antiAliasingOption.HandlerValueChanged += (e) =>
                                                                      {
                                                                          // The restart check must run before the assignment
                                                                          // on the next line: it compares the picked mode with
                                                                          // the value still stored, and after the assignment
                                                                          // the two would always match.
                                                                          CheckIfNeedsRestart(antiAliasingOption.GetCurrentSelection().AAMode);
                                                                          ZombiePlanetOptions.Instance.AntialiasingMode = antiAliasingOption.GetCurrentSelection().AAMode;
                                                                      };
                    }

                    videoOptionsPanel.AddChild(antiAliasingOption);
                    videoOptionsPanel.Options.Add(antiAliasingOption);

                    ++indexer;
                }

                // SHADOWS
                {
                    ArrowOptionClip shadowsOption = new ArrowOptionClip(this, OptionName.video_shadows, indexer,
                        MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_);

                    // Two selections, off then on; the handler reads the Enabled flag of the
                    // chosen one.
                    shadowsOption.Selections.Add(new ArrowOptionClip.OptionSelection("options_video_shadows", false));
                    shadowsOption.Selections.Add(new ArrowOptionClip.OptionSelection("options_video_shadows", true));

                    shadowsOption.HandlerValueChanged +=
                        (e) =>
                        {
                            ZombiePlanetOptions.Instance.ShadowsEnabled = shadowsOption.GetCurrentSelection().Enabled;
                        };

                    videoOptionsPanel.AddChild(shadowsOption);
                    videoOptionsPanel.Options.Add(shadowsOption);

                    ++indexer;
                }

                // VSYNC
                {
                    // One selection for each DisplaySynchronization enum value. The handler stores
                    // the chosen VSync value without a restart check.
                    ArrowOptionClip vsyncOption = new ArrowOptionClip(this, OptionName.video_vsync, indexer,
                        MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_);

                    foreach (DisplaySynchronization vSync in Enum.GetValues(typeof(DisplaySynchronization)))
                    {
                        vsyncOption.Selections.Add(new ArrowOptionClip.OptionSelection("options_video_vsync", vSync));
                        vsyncOption.HandlerValueChanged += (e) =>
                                                               {
                                                                   ZombiePlanetOptions.Instance.DisplaySynchronization = vsyncOption.GetCurrentSelection().VSync;
                                                               };
                    }

                    videoOptionsPanel.AddChild(vsyncOption);
                    videoOptionsPanel.Options.Add(vsyncOption);
                }
            }

            // Five rows, so the ring runs resolution, gamma, antialiasing, shadows, vsync and then
            // wraps back to resolution.
            videoOptionsPanel.SetupSelectionGrid();
        }

        private void InitAudioPanel(OptionPanel audioOptionsPanel)
        {
            {// audio options
                // sfx:
                SlideBarOptionClip sfxOption = new SlideBarOptionClip(this, OptionName.audio_sfx, 2,
                    MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_, 0.0f, 1.0f);

                // Slider moves write the sound and music gains to the options instance as they
                // happen.
                sfxOption.Slidebar.HandlerValueChanged += (e) =>
                {
                    ZombiePlanetOptions.Instance.SoundGain = sfxOption.GetCurrentSlideBarValue();
                };

                audioOptionsPanel.AddChild(sfxOption);
                audioOptionsPanel.Options.Add(sfxOption);

                // music:
                SlideBarOptionClip musicOption = new SlideBarOptionClip(this, OptionName.audio_music, 3,
                    MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_, 0.0f, 1.0f);

                musicOption.Slidebar.HandlerValueChanged += (e) =>
                {
                    ZombiePlanetOptions.Instance.MusicGain = musicOption.GetCurrentSlideBarValue();
                };

                audioOptionsPanel.AddChild(musicOption);
                audioOptionsPanel.Options.Add(musicOption);
            }

            audioOptionsPanel.SetupSelectionGrid();
        }

        /// <summary>
        /// The language row lists every configured language code. Each label comes from that
        /// language's own string table, so every language name is shown in its own language.
        /// </summary>
        private void InitGameplayPanel(OptionPanel gameplayOptionsPanel)
        {
            {
                // language
                ArrowOptionClip languageOption = new ArrowOptionClip(this, OptionName.language, 2,
                    MenuWrapper.GetFont(FontType.DescriptionSmall), fontSelectionRu_);

                gameplayOptionsPanel.AddChild(languageOption);
                gameplayOptionsPanel.Options.Add(languageOption);

                // Loads one string table per configured language while the panel is built, reading
                // only its "language" entry.
                foreach (var langCode in Project.Configuration.LanguageCodes)
                {
                    // Load StringTable for the language only
                    StringTable table = StringTable.Load(Project.AppendLanguageCodeSuffix(StringTable.DefaultFileName, langCode));

                    // Get language string
                    string languageName = table.GetValue("language");

                    languageOption.Selections.Add(new ArrowOptionClip.OptionSelection(languageName, langCode));
                    // As with antialiasing, the restart check runs before the new code is stored
                    // so it can compare against the previous language.
                    languageOption.HandlerValueChanged += (e) =>
                                                              {
                                                                  CheckIfNeedsRestart(languageOption.GetCurrentSelection().Language);
                                                                  ZombiePlanetOptions.Instance.LanguageCode = languageOption.GetCurrentSelection().Language;
                                                              };
                }
            }

            gameplayOptionsPanel.SetupSelectionGrid();
        }

        /// <summary>
        /// Static credits text with no selectable rows, so SetupSelectionGrid does nothing here,
        /// and when the panel is activated focus stays on the credits button.
        /// </summary>
        private void InitCreditsPanel(OptionPanel creditsOptionPanel)
        {
            const UInt32 sizeForHeader = 33;
            const UInt32 sizeForContent = 25;
            const UInt32 sizeForContentRu = 23;

            const UInt32 sizeForHeaderRu = 30;

            // The font sizes depend on the current language: "ru" uses 30 for headers and 23 for
            // content, every other code uses 33 and 25. The font paths also follow the current
            // language code.
            bool isRussian = ZombiePlanetOptions.Instance.LanguageCode == "ru";
            String contentFontPath = FontsManager.GetFontPath(ZombiePlanetOptions.Instance.LanguageCode, FontsManager.FontsPathType.Messages);
            String headerFontPath = FontsManager.GetFontPath(ZombiePlanetOptions.Instance.LanguageCode, FontsManager.FontsPathType.Titles);

            RenderableFont fontCreditsHeader = new RenderableFont(headerFontPath, isRussian ? sizeForHeaderRu : sizeForHeader);
            fontCreditsHeader.SubpixelAccuracy = true;
            fontCreditsHeader.CoordSystem = FontCoordSystem.Window;
            fontCreditsHeader.FontEffects = FontEffects.Outline;
            fontCreditsHeader.OutlineColor = Color3.Black;
            fontCreditsHeader.OutlineOpacity = 1f;
            fontCreditsHeader.OutlineWidth = 2;

            RenderableFont fontCreditsContent = new RenderableFont(contentFontPath, isRussian ? sizeForContentRu : sizeForContent);
            fontCreditsContent.SubpixelAccuracy = true;
            fontCreditsContent.CoordSystem = FontCoordSystem.Window;
            fontCreditsContent.FontEffects = FontEffects.Shadow;
            fontCreditsContent.ShadowOffsetX = 2;
            fontCreditsContent.ShadowOffsetY = 2;
            fontCreditsContent.ShadowColor = Color3.Black;
            fontCreditsContent.ShadowOpacity = 1;

            TextAlignment alignment = TextAlignment.HCenter | TextAlignment.VCenter;

            TextClip labelTeamHeader = creditsOptionPanel.CreateTextChild("label_team_header", fontCreditsHeader, false);
            TextClip labelTeamList = creditsOptionPanel.CreateTextChild("label_team_content", fontCreditsContent, false);
            TextClip labelSoundHeader = creditsOptionPanel.CreateTextChild("label_sound_header", fontCreditsHeader, false);
            TextClip labelSoundList = creditsOptionPanel.CreateTextChild("label_sound_content", fontCreditsContent, false);
            TextClip labelSupportHeader = creditsOptionPanel.CreateTextChild("label_support_header", fontCreditsHeader, false);
            TextClip labelSupportList = creditsOptionPanel.CreateTextChild("label_support_content", fontCreditsContent, false);
            TextClip labelTestersHeader = creditsOptionPanel.CreateTextChild("label_testers_header", fontCreditsHeader, false);
            TextClip labelTestersList = creditsOptionPanel.CreateTextChild("label_testers_content", fontCreditsContent, false);
            TextClip labelThanks = creditsOptionPanel.CreateTextChild("label_thanks", fontCreditsHeader, false);

            labelTeamHeader.TextAlignment = alignment;
            labelTeamList.TextAlignment = alignment;
            labelSoundHeader.TextAlignment = alignment;
            labelSoundList.TextAlignment = alignment;
            labelSupportHeader.TextAlignment = alignment;
            labelSupportList.TextAlignment = alignment;
            labelTestersHeader.TextAlignment = alignment;
            labelTestersList.TextAlignment = alignment;
            labelThanks.TextAlignment = alignment;

            labelTeamHeader.Text = "RendaTo Team:";
            labelSoundHeader.Text = "Voices, Sound & Music:";
            labelSupportHeader.Text = "Support:";
            labelTestersHeader.Text = "Gameplay Testers:";
            labelThanks.Text = "Thank you!";

            // Each name is appended with Helpers.EOL so the team, sound and support lists show one
            // name per line.
            labelTeamList.Text = "";
            labelTeamList.Text += "Alex Carter" + Helpers.EOL;
            labelTeamList.Text += "Beth Morgan" + Helpers.EOL;
            labelTeamList.Text += "Chris Dalton" + Helpers.EOL;
            labelTeamList.Text += "Dana Fisher" + Helpers.EOL;
            labelTeamList.Text += "Evan Hughes" + Helpers.EOL;
            labelTeamList.Text += "Fiona Grant" + Helpers.EOL;
            labelTeamList.Text += "Gary Holt" + Helpers.EOL;
            labelTeamList.Text += "Helen Irwin" + Helpers.EOL;
            labelTeamList.Text += "Ivan Jarvis" + Helpers.EOL;
            labelTeamList.Text += "Jack Keller" + Helpers.EOL;
            labelTeamList.Text += "Karen Lowe" + Helpers.EOL;
            labelTeamList.Text += "Leo Marsh" + Helpers.EOL;

            labelSoundList.Text = "";
            labelSoundList.Text += "Mia Norton" + Helpers.EOL;
            labelSoundList.Text += "Nick Olsen" + Helpers.EOL;
            labelSoundList.Text += "Oscar Pratt" + Helpers.EOL;

            labelSupportList.Text = "";
            labelSupportList.Text += "Paula Quinn" + Helpers.EOL;
            labelSupportList.Text += "Quentin Reed" + Helpers.EOL;
            labelSupportList.Text += "Rachel Stone" + Helpers.EOL;
            labelSupportList.Text += "Sam Turner" + Helpers.EOL;
            labelSupportList.Text += "Tina Vaughn" + Helpers.EOL;

            // Testers are joined with commas into one text instead of one name per line.
            labelTestersList.Text = "Uma Walsh, " +
                          "Victor Young, " +
                          "Wendy Abbott, " +
                          "Xavier Baker, " +
                          "Yvonne Clarke, " +
                          "Zack Doyle, " +
                          "Amy Ellis, " +
                          "Ben Foster, " +
                          "Cara Gibson, " +
                          "Quentin Reed, " +
                          "Dan Harper, " +
                          "Ella Ingram, " +
                          "Frank Jensen, " +
                          "Gina Knox, " +
                          "Hank Lambert, " +
                          "Iris Mason, " +
                          "Joel Nash, " +
                          "Kate Oakley, " +
                          "Liam Parker, " +
                          "Nora Rhodes";

            creditsOptionPanel.SetupSelectionGrid();
        }

        /// <summary>
        /// Panels are attached to RootClip rather than mainGrip_. Each is registered in panels_
        /// before its Init* call, so lookups by group work as soon as the rows exist.
        /// </summary>
        private void InitPanels(DisplayClip rootClip)
        {
            {// video_root
                var videoOptionsPanel = new OptionPanel(this, OptionPanel.PanelType.Big);
                rootClip.AddChild(videoOptionsPanel);
                panels_.Add(OptionGroup.Video, videoOptionsPanel);
                InitVideoPanel(videoOptionsPanel);
            }

            {// audio_root
                var audioOptionsPanel = new OptionPanel(this, OptionPanel.PanelType.Small);
                rootClip.AddChild(audioOptionsPanel);
                panels_.Add(OptionGroup.Audio, audioOptionsPanel);
                InitAudioPanel(audioOptionsPanel);
            }

            {// game_root

                var gameplayOptionsPanel = new OptionPanel(this, OptionPanel.PanelType.Small);
                rootClip.AddChild(gameplayOptionsPanel);
                panels_.Add(OptionGroup.Game, gameplayOptionsPanel);
                InitGameplayPanel(gameplayOptionsPanel);

            }

            {// credits_root
                var creditsOptionPanel = new OptionPanel(this, OptionPanel.PanelType.Big);
                rootClip.AddChild(creditsOptionPanel);
                panels_.Add(OptionGroup.Credits, creditsOptionPanel);
                InitCreditsPanel(creditsOptionPanel);
            }
        }

        /// <summary>
        /// The four group buttons only record which group was clicked and activate its panel; back
        /// and apply trigger the page-level actions.
        /// </summary>
        private void InitButtonClips(DisplayClip rootClip)
        {
            const bool TOUCH = true;
            const bool UNTOUCH = false;

            // LEFT (main selectors)
            videoBtn_ = InitEncyclopediaButton(rootClip, "video_label", "video_button", "video_button_hover", "video_button_selector", "options_video", TOUCH,
                                (UiActionEventArgs e) => { OnClickOptionGroup(videoBtn_, MenuPageOptions.OptionGroup.Video); });

            audioBtn_ = InitEncyclopediaButton(rootClip, "sounds_label", "sounds_button", "sounds_button_hover", "sounds_button_selector", "options_audio", TOUCH,
                                (UiActionEventArgs e) => { OnClickOptionGroup(audioBtn_, MenuPageOptions.OptionGroup.Audio); });

            gameBtn_ = InitEncyclopediaButton(rootClip, "game_label", "game_button", "game_button_hover", "game_button_selector", "options_gameplay", TOUCH,
                                (UiActionEventArgs e) => { OnClickOptionGroup(gameBtn_, MenuPageOptions.OptionGroup.Game); });

            creditsBtn_ = InitEncyclopediaButton(rootClip, "credits_label", "credits_button", "credits_button_hover", "credits_button_selector", "options_credits", TOUCH,
                                (UiActionEventArgs e) => { OnClickOptionGroup(creditsBtn_, MenuPageOptions.OptionGroup.Credits); });

            backBtn_ = InitBottomButton(rootClip, "back_label", "back_icon", "page_common_back", false, false,
                                            (UiActionEventArgs e) => { OnClickBack(); });

            applyBtn_ = InitBottomButton(rootClip, "apply_lable", "apply_icon", "page_common_apply", false, false,
                                           (UiActionEventArgs e) => { OnClickApply(); });

            applyBtn_.SetTextAlign(TextAlignment.Right);

            // Sends the input manager's back action through the back button's OnClick, so the
            // hardware back input and the on-screen button share the same two-level logic in
            // OnClickBack.
            InputMgr.HandlerClickedBack = backBtn_.OnClick;
            InputMgr.SetDefaultInteractiveItem(backBtn_);

            InitializeFocusLinks(MainButtons, true);
        }

        // Prepare all new Clips
        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            // The base setup runs first. fontSelectionRu_ must be built before InitPanels, because
            // every option row takes it in its constructor.
            base.InitDisplayClips(rootClip);

            mainGrip_ = rootClip.CreateChild();

            String fontPath = FontsManager.GetFontPath("ru", FontsManager.FontsPathType.Messages);
            fontSelectionRu_ = new RenderableFont(fontPath, 26);
            fontSelectionRu_.SubpixelAccuracy = true;
            fontSelectionRu_.CoordSystem = FontCoordSystem.Window;
            fontSelectionRu_.FontEffects = FontEffects.Outline;
            fontSelectionRu_.OutlineColor = Color3.Black;
            fontSelectionRu_.OutlineOpacity = 1f;
            fontSelectionRu_.OutlineWidth = 2;
            fontSelectionRu_.ShadowOffsetX = 3;
            fontSelectionRu_.ShadowOffsetY = 3;
            fontSelectionRu_.ShadowColor = Color3.Black;
            fontSelectionRu_.ShadowOpacity = 1;

            InitStaticClips(mainGrip_);
            InitButtonClips(mainGrip_);

            InitTextClips(mainGrip_);

            // The panels are built last, after the buttons and labels already exist under
            // mainGrip_.
            InitPanels(RootClip);
            Helpers.InitEarlyAccessStamps(rootClip);
        }

        // Called AFTER creation is completed
        protected override void OnCreationCompleted()
        {
            // Every panel starts hidden; Show later displays the video panel through ResetVisuals.
            base.OnCreationCompleted();

            foreach (var panel in panels_)
            {
                panel.Value.Opacity = 0;
            }

            // From here on, group clicks, apply and back play this sound.
            SoundIdHover = "default_button_hover";

            // The info label starts invisible until a change that needs a restart is picked.
            infoLabel_.Opacity = 0;
            infoLabel_.DynaOpacity.InitializeLinear(5);

            videoBtn_.SetTextAlign(TextAlignment.Left);
            audioBtn_.SetTextAlign(TextAlignment.Left);
            gameBtn_.SetTextAlign(TextAlignment.Left);
            creditsBtn_.SetTextAlign(TextAlignment.Left);
        }
        
        /// <summary>
        /// Runs the resolution confirmation countdown. Outside mouse mode it also makes whichever
        /// group button has focus show its panel.
        /// </summary>
        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // Each frame subtracts the time step and refreshes the popup with the rounded seconds
            // left. For example, with a step of 0.25 the first frame leaves 9.75 and the popup
            // shows the rounded value. Once the count drops below zero, the previous resolution
            // comes back; that call sets the count to -1, so the block stops on the next frame.
            if (backToPrevResolutionCnt_ >= 0)
            {
                backToPrevResolutionCnt_ -= e.TimeStep;
                MenuWrapper.PopupRusMessageUpdate(Helpers.GetStringtableText("options_change_resolution",  Functions.Round(backToPrevResolutionCnt_).ToString()));

                if (backToPrevResolutionCnt_ < 0)
                {
                    ChangeToDefaultResolution();
                }


            }

            // With keyboard or gamepad, moving focus over a group button shows that group's panel
            // right away without entering it. With a mouse, a panel appears only when its button
            // is clicked.
            if (InputMgr.GetInputMode() != InputMode.Mouse)
            {
                if (videoBtn_.HasFocus())
                {
                    DisplayOptionPanel(videoBtn_, OptionGroup.Video);
                }
                else if (audioBtn_.HasFocus())
                {
                    DisplayOptionPanel(audioBtn_, OptionGroup.Audio);
                }
                else if (gameBtn_.HasFocus())
                {
                    DisplayOptionPanel(gameBtn_, OptionGroup.Game);
                }
                else if (creditsBtn_.HasFocus())
                {
                    DisplayOptionPanel(creditsBtn_, OptionGroup.Credits);
                }
            }
        }

        /// <summary>
        /// Brings the page back to its entry state: focus on the group buttons with video selected
        /// and shown, the restart note hidden, and any resolution countdown cancelled.
        /// </summary>
        public void ResetVisuals()
        {
            infoLabel_.Opacity = 0;
            isFocusedOnPanel_ = false;
            backToPrevResolutionCnt_ = -1;

            InputMgr.SetDefaultInteractiveItem(videoBtn_);
            InputMgr.SetFocusedItem(videoBtn_);

            videoBtn_.Checked = true;
            audioBtn_.Checked = false;
            gameBtn_.Checked = false;
            creditsBtn_.Checked = false;

            DisplayOptionPanel(OptionGroup.Video);
        }

        /// <summary>
        /// Reads the saved config, or the defaults, into each row. Every lookup is null-checked, so
        /// a row that is missing or of another clip type is skipped.
        /// </summary>
        public void LoadValues()
        {
            ZombiePlanetOptions config = ZombiePlanetOptions.LoadOrDefault();

            {// Video root
                // resolution
                var resolutionOption = GetOption(OptionGroup.Video, OptionName.video_resolution) as ArrowOptionClip;
                if (resolutionOption != null)
                {
                    resolutionOption.SetSelection(config.ScreenSize);
                }

                // antialiasing
                var antialiasingOption = GetOption(OptionGroup.Video, OptionName.video_antialiasing) as ArrowOptionClip;
                if (antialiasingOption != null)
                {
                    antialiasingOption.SetSelection(config.AntialiasingMode);
                }
                 
                // vsync
                var vsyncOption = GetOption(OptionGroup.Video, OptionName.video_vsync) as ArrowOptionClip;
                if (vsyncOption != null)
                {
                    vsyncOption.SetSelection(config.DisplaySynchronization);
                }

                // gamma
                var gammaOption = GetOption(OptionGroup.Video, OptionName.video_gamma) as SlideBarOptionClip;
                if (gammaOption != null)
                {
                    gammaOption.SetSlideBarValue(config.GammaCorrection);
                }

                // shadows
                var shadowsOption = GetOption(OptionGroup.Video, OptionName.video_shadows) as ArrowOptionClip;
                if (shadowsOption != null)
                {
                    shadowsOption.SetSelection(config.ShadowsEnabled);
                }
            }

            {// Audio root
                // music
                var musicOption = GetOption(OptionGroup.Audio, OptionName.audio_music) as SlideBarOptionClip;
                if (musicOption != null)
                {
                    musicOption.SetSlideBarValue(config.MusicGain);
                }

                // SFX
                var sfxOption = GetOption(OptionGroup.Audio, OptionName.audio_sfx) as SlideBarOptionClip;
                if (sfxOption != null)
                {
                    sfxOption.SetSlideBarValue(config.SoundGain);
                }
            }

            {// Game root
                // language
                var languageOption = GetOption(OptionGroup.Game, OptionName.language) as ArrowOptionClip;
                if (languageOption != null)
                {
                    languageOption.SetSelection(config.LanguageCode);
                }
            }
        }

        // On Display
        public override void Show(bool show, bool asPopup = false)
        {
            // LoadValues runs before ResetVisuals, so the info label ends up hidden whatever
            // loading the values did.
            base.Show(show, asPopup);

            if (show)
            {
                LoadValues();
                ResetVisuals();
            }
        }

        /// <summary>
        /// Shows, enables and focuses the chosen panel and hides and disables all the others. It
        /// must run after lastFocusedBtn_ is set, because a panel with no rows returns focus to
        /// that button.
        /// </summary>
        private void ActivateOptionPanel(OptionGroup group)
        {
            foreach (KeyValuePair<OptionGroup, OptionPanel> panel in panels_)
            {
                panel.Value.Opacity = (group == panel.Key) ? 1 : 0;
                panel.Value.IsActive = (group == panel.Key);

                panel.Value.ChangeActiveState(panel.Value.IsActive, lastFocusedBtn_);
            }
        }

        /// <summary>
        /// Shows and enables only the chosen panel; unlike ActivateOptionPanel it neither sets
        /// IsActive nor moves focus.
        /// </summary>
        private void DisplayOptionPanel(OptionGroup optionGroup)
        {
            foreach (KeyValuePair<OptionGroup, OptionPanel> panel in panels_)
            {
                panel.Value.Opacity = (panel.Key == optionGroup) ? 1 : 0;
                panel.Value.EnablePanelClips((panel.Key == optionGroup));
            }
        }

        /// <summary>
        /// Same as DisplayOptionPanel(group), but it also marks the given button as the only
        /// checked group button; a null button leaves all four unchecked.
        /// </summary>
        private void DisplayOptionPanel(PushButton button, OptionGroup optionGroup)
        {
            videoBtn_.Checked = false;
            audioBtn_.Checked = false;
            gameBtn_.Checked = false;
            creditsBtn_.Checked = false;

            if (button != null)
            {
                button.Checked = true;
            }

            foreach (KeyValuePair<OptionGroup, OptionPanel> panel in panels_)
            {
                panel.Value.Opacity = (panel.Key == optionGroup) ? 1 : 0;
                panel.Value.EnablePanelClips((panel.Key == optionGroup));
            }
        }

        /// <summary>
        /// Clears only the IsActive flags; visibility and row enabling stay as they are.
        /// </summary>
        private void LeaveOptionPanels()
        {
            foreach (KeyValuePair<OptionGroup, OptionPanel> panel in panels_)
            {
                panel.Value.IsActive = false;
            }
        }

        /// <summary>
        /// Returns null when the group was never registered or its panel has no row of that name;
        /// callers cast the result and check for null.
        /// </summary>
        private OptionClip GetOption(OptionGroup group, OptionName name)
        {
            if (!panels_.ContainsKey(group))
                return null;

            return panels_[group].GetOptionByName(name);
        }

        /// <summary>
        /// Marks the given group button as the only checked one, then enters that group's panel.
        /// </summary>
        private void OnClickOptionGroup(PushButton button, OptionGroup optionGroup)
        {
            videoBtn_.Checked = false;
            audioBtn_.Checked = false;
            gameBtn_.Checked = false;
            creditsBtn_.Checked = false;

            if (button != null)
            {
                button.Checked = true;
            }

            OnClickOptionGroup(optionGroup);
        }

        private void OnClickOptionGroup(OptionGroup group)
        {
            isFocusedOnPanel_ = true;
            // Focus is captured before ActivateOptionPanel, which moves focus to the panel's first
            // row; read afterwards, it would no longer be the group button.
            lastFocusedBtn_ = InputMgr.GetFocusedItem() as PushButton;

            ActivateOptionPanel(group);

            if(!String.IsNullOrEmpty(soundIdHover_))
                PlaySound(soundIdHover_);
        }

        /// <summary>
        /// Used both when the popup is declined and when the countdown runs out. It restores and
        /// saves the previous size, updates the resolution row to match and closes the popup.
        /// </summary>
        private void ChangeToDefaultResolution()
        {
            // Stopping the countdown first keeps OnUpdate from calling this method again.
            backToPrevResolutionCnt_ = -1;
            ZombiePlanetOptions.Instance.ScreenSize = prevResolution_;
            ZombiePlanetOptions.Instance.Save();
            var resolutionOption = GetOption(OptionGroup.Video, OptionName.video_resolution) as ArrowOptionClip;
            if (resolutionOption != null)
            {
                resolutionOption.SetSelection(ZombiePlanetOptions.Instance.ScreenSize);
            }

            MenuWrapper.CloseLastPopup();
        }

        /// <summary>
        /// Confirms the new resolution: it saves, stops the countdown and closes the popup.
        /// </summary>
        private void KeepCurrentResolution()
        {
            ZombiePlanetOptions.Instance.Save();
            backToPrevResolutionCnt_ = -1;
            MenuWrapper.CloseLastPopup();
        }

        /// <summary>
        /// Applies the new size and opens the popup showing the rounded countdown; its first
        /// callback keeps the size and the second reverts it.
        /// </summary>
        private void ChangeToResolutionAndAsk(Vector2 resolution)
        {
            backToPrevResolutionCnt_ = RESOLUTION_CHANGE_WAIT_TIME;
            // The current size is stored before it is overwritten, because
            // ChangeToDefaultResolution restores this value.
            prevResolution_ = ZombiePlanetOptions.Instance.ScreenSize;
            ZombiePlanetOptions.Instance.ScreenSize = resolution;

            MenuWrapper.ShowPopupRus(Helpers.GetStringtableText("options_change_resolution", Functions.Round(backToPrevResolutionCnt_).ToString()),
                (e) => { KeepCurrentResolution();}, 
                (e) => {ChangeToDefaultResolution();});
        }

        /// <summary>
        /// Shows the restart note only when the picked mode differs from the stored one; it never
        /// hides the note again.
        /// </summary>
        private void CheckIfNeedsRestart(AntialiasingMode aamode)
        {
            if (aamode != ZombiePlanetOptions.Instance.AntialiasingMode)
            {
                infoLabel_.Opacity = 1;
            }
        }

        /// <summary>
        /// Same rule for language codes: a differing code shows the note, and picking the stored
        /// code again does not hide it.
        /// </summary>
        private void CheckIfNeedsRestart(string langCode)
        {

            if (langCode != ZombiePlanetOptions.Instance.LanguageCode)
            {
                infoLabel_.Opacity = 1;
            }
        }

        /// <summary>
        /// Only the resolution is checked here, since the other rows write their values as they
        /// change. The options instance is saved at the end in every case, including straight after
        /// a new resolution has been applied for confirmation.
        /// </summary>
        private void OnClickApply()
        {
            var resolutionOption = GetOption(OptionGroup.Video, OptionName.video_resolution) as ArrowOptionClip;
            if (resolutionOption != null)
            {
                // Compares the stored size with the selected entry's Resolution, so choosing the
                // same size again opens no popup.
                if (ZombiePlanetOptions.Instance.ScreenSize != resolutionOption.GetCurrentSelection().Resolution)
                {
                    ChangeToResolutionAndAsk(resolutionOption.GetCurrentSelection().Resolution);
                }
            }

            if(!String.IsNullOrEmpty(soundIdHover_))
                PlaySound(soundIdHover_);

            ZombiePlanetOptions.Instance.Save();
        }

        /// <summary>
        /// Back works in two steps outside mouse mode: from inside a panel it returns focus to the
        /// group button that opened it (or to the video button); otherwise it saves and returns to
        /// the main menu page.
        /// </summary>
        private void OnClickBack()
        {
            if (isFocusedOnPanel_ && InputMgr.GetInputMode() != InputMode.Mouse)
            {
                isFocusedOnPanel_ = false;
                InputMgr.SetDefaultInteractiveItem(lastFocusedBtn_ != null ? lastFocusedBtn_ : videoBtn_);
                InputMgr.SetFocusedItem(lastFocusedBtn_ != null ? lastFocusedBtn_ : videoBtn_);
                LeaveOptionPanels();
            }
            else
            {
                // The options instance is saved on leaving, so changes kept without pressing apply
                // are still stored.
                MenuWrapper.SetActivePage(MainMenuPageId.Main, MenuSoundAction.Leave);
                ZombiePlanetOptions.Instance.Save();
            }

            if (!String.IsNullOrEmpty(soundIdHover_))
                PlaySound(soundIdHover_);
        }
    }
}
