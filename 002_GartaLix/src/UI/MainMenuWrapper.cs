/*
 * Owns the main-menu pages and the state around them. It builds the pages once, keys them by id,
 * and forwards load, start, update, paint and dispose to each page in registration order. One page
 * is current: SetActivePage hides every other page, ShowPopup layers a page over the current one,
 * and CloseLastPopup returns to the page the popup saved. A cutscene camera found in the world
 * blends to each page's named camera state and carries the menu sounds. A black full-screen dimmer
 * fades around startup and game start, and a delayed start request reaches MenuAssistant once its
 * timer elapses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.Input;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Imaging;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.SoltaNia.Sound;
using GartaLix.GameStates;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using static GartaLix.ObjectSystem.UI.Generic.InputHandlerUi;
using GartaLix.UI.Stages;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.UI
{
    public class MainMenuWrapper
    {
        private GameWorld gameWorld_                        = null;
        private CutsceneCamera cutsceneCamera_              = null;
        private MenuPageCommon currentPage_                 = null;
        private Cursor cursor_                              = null;
        private VoicesContainer voicesContainer_            = null;
        private FontsManager fontsManager_                  = null;
        /// <summary>
        /// Set by OnStartGameDelayed. OnUpdate adds the time step to startGameDelayTimer_ until it
        /// reaches START_GAME_DELAY, then clears both and calls MenuAssistant.OnClickStartGame
        /// once.
        /// </summary>
        private bool startGameRequest_                      = false;
        private float startGameDelayTimer_                  = 0.0f;
        /// <summary>
        /// Opacity of the black full-screen quad drawn last in PaintOsd. It is skipped while at or
        /// below MIN_OPACITY.
        /// </summary>
        private DynamicFloat frontDimmerOpacity_            = DynamicFloat.Zero;
        /// <summary>
        /// The first PaintOsd call draws nothing at all, including the cursor and the dimmer.
        /// </summary>
        private bool skipFirstRender_                       = true;
        MenuPageRusPopup pageRus_                           = null;

        /// <summary>
        /// Holds the same page objects as pages_. The list keeps registration order for the
        /// forwarded calls, and the dictionary serves lookups by id.
        /// </summary>
        private List<OsdAbstract> osdSets_                  = new List<OsdAbstract>();
        private Dictionary<MainMenuPageId, MenuPageCommon> pages_ = new Dictionary<MainMenuPageId, MenuPageCommon>();

        public MainMenuWrapper(GameWorld gameWorld)
        {
            this.gameWorld_ = gameWorld;

            if (GlobalConfig.USE_MOUSE_IN_UI)
            {
                cursor_ = new Cursor();
                cursor_.HotspotX = 2;
                cursor_.HotspotY = 2;
                cursor_.Visible = false;
                cursor_.TextureAtlasPath = @"interface\cursors\*.psd";
            }

            frontDimmerOpacity_.InitializeLinear(1.0f, true);

            // Load and start run inside the constructor, so a new wrapper already has its pages,
            // sounds and first page active. The null argument is passed through to each page's
            // OnLoad.
            OnLoad(null);
            OnStart(null);
        }

        #region Load/start

        public void OnLoad(LoadEventArgs e)
        {
            // Fonts are created before any page is registered; pages reach them through GetFont
            // and GetFontsManager.
            fontsManager_ = new FontsManager(ZombiePlanetOptions.Instance.LanguageCode);
            fontsManager_.InitFontsMainMenu();

            MenuPageCommon pgMain       = InitPage(MainMenuPageId.Main,             new MenuPageMain());
            MenuPageCommon pgSelectLevel = InitPage(MainMenuPageId.SelectLevel,     new MenuPageSelectLevel());
            MenuPageCommon pgOverwiew   = InitPage(MainMenuPageId.Overwiew,         new MenuPageOverwiew());
            MenuPageCommon pgEquipmentCye = InitPage(MainMenuPageId.EquipmentCye,       new MenuPageEquipmentCye());
            MenuPageCommon pgEquipmentChrome = InitPage(MainMenuPageId.EquipmentChrome,    new MenuPageEquipmentChrome());
            MenuPageCommon pgPowerUpgrades = InitPage(MainMenuPageId.PowerUpgrades, new MenuPagePowerUpgrades());
            MenuPageCommon pgTurretUpgrades = InitPage(MainMenuPageId.TurretUpgrades, new MenuPageTurretUpgrades());
            MenuPageCommon pgRewardPopup = InitPage(MainMenuPageId.RewardPopup, new MenuPageRewardPopup());
            MenuPageCommon pgEncyclopedia = InitPage(MainMenuPageId.Encyclopedia, new MenuPageEncyclopedia());
            MenuPageCommon pgOptions    = InitPage(MainMenuPageId.Options,          new MenuPageOptions());
            // Kept with its concrete type so ShowPopupRus and PopupRusMessageUpdate can set the
            // message and handlers directly.
            pageRus_                    = InitPage(MainMenuPageId.Rus,              new MenuPageRusPopup()) as MenuPageRusPopup;
            
            foreach (var oss in osdSets_)
                oss.OnLoad(e);

            // Must run before the sound setup: voices attach to the cutscene camera's game object.
            // If no camera is found, no container exists, InitSound returns null and PlaySound
            // returns false.
            InitMenuCameraSystem();

            if (cutsceneCamera_ != null)
            {
                voicesContainer_ = new VoicesContainer(cutsceneCamera_.GameObject);
                // The same attenuation distance and a gain of 1 are used for every menu voice.
                // Several keys point at the same file so that callers can tell the events apart.
                const float voicesAttenuationDist = 500.0f;
                
                InitSound("default_button_hover", @"sounds\menu\menu_button_hover.wav", voicesAttenuationDist, 1.0f);
                InitSound("scale_button_hover", @"sounds\menu\common_hover.wav", voicesAttenuationDist, 1.0f);               
                InitSound("equip_slot_hover", @"sounds\menu\common_hover.wav", voicesAttenuationDist, 1.0f);
                InitSound("equip_slot_check", @"sounds\menu\menu_button_check.wav", voicesAttenuationDist, 1.0f);
                InitSound("equip_slot_uncheck", @"sounds\menu\menu_button_uncheck.wav", voicesAttenuationDist, 1.0f);
                InitSound("equip_slot_fail", @"sounds\menu\menu_button_check_fail.wav", voicesAttenuationDist, 1.0f);
                InitSound("menu_enter_first_time", @"sounds\menu\menu_enter_page.wav", voicesAttenuationDist, 1.0f);
                InitSound("menu_enter_from_game", @"sounds\menu\menu_enter_page.wav", voicesAttenuationDist, 1.0f);
                InitSound("menu_change_page_enter", @"sounds\menu\menu_enter_page.wav", voicesAttenuationDist, 1.0f);
                InitSound("menu_change_page_leave", @"sounds\menu\menu_leave_page.wav", voicesAttenuationDist, 1.0f);

                pgMain.BindVoicesContainer(voicesContainer_);
                pgSelectLevel.BindVoicesContainer(voicesContainer_);
                pgOverwiew.BindVoicesContainer(voicesContainer_);
                pgEquipmentCye.BindVoicesContainer(voicesContainer_);
                pgEquipmentChrome.BindVoicesContainer(voicesContainer_);
                pgPowerUpgrades.BindVoicesContainer(voicesContainer_);
                pgTurretUpgrades.BindVoicesContainer(voicesContainer_);
                pgRewardPopup.BindVoicesContainer(voicesContainer_);
                pgEncyclopedia.BindVoicesContainer(voicesContainer_);
                pgOptions.BindVoicesContainer(voicesContainer_);
                pageRus_.BindVoicesContainer(voicesContainer_);
            }

            // Load music from files, because text loading (archive not used) seems generate
            // a "bottleneck" in the Ogg Streamer
            if (GlobalConfig.LOAD_MUSIC_FROM_FILESYSTEM)
            {
                BackgroundMusic bkgMusic = gameWorld_.Components.TryGetItemOfType<BackgroundMusic>();
                if (bkgMusic != null)
                    bkgMusic.MusicPath = "file://" + bkgMusic.MusicPath;
            }

            // currentPage_ is still null here, so the overload with an explicit delay is needed;
            // the two-argument overload reads currentPage_.IsPopup().
            SetActivePage(MainMenuPageId.Main, MenuSoundAction.Silent, GlobalConfig.INPUT_DELAY_MENU_LOADED);
        }

        public VoiceUnit InitSound(string voiceKey, string voicePath, float attenuationDistance, float gain)
        {
            if (voicesContainer_ == null)
                return null;

            // The last argument is always false for menu voices.
            return voicesContainer_.AddVoice(voiceKey, voicePath, attenuationDistance, gain, false);
        }

        public void SetFrontDimmerSpeed(float speed)
        {
            frontDimmerOpacity_.InitializeLinear(speed, false);
        }

        /// <summary>
        /// With reset true, Reset is called right after SetValue.
        /// </summary>
        public void SetFrontDimmerOpacity(float opacity, bool reset)
        {
            frontDimmerOpacity_.SetValue(opacity);
            if (reset)
                frontDimmerOpacity_.Reset();
        }

        public bool PlaySound(string voiceKey)
        {
            if (voicesContainer_ == null)
                return false;

            return voicesContainer_.Play(voiceKey);
        }

        #endregion // Load/start

        /// <summary>
        /// Dictionary.Add throws if the same page id is registered twice. The page is told its
        /// wrapper and id before it is stored.
        /// </summary>
        private MenuPageCommon InitPage(MainMenuPageId pageId, MenuPageCommon page)
        {
            page.SetMenuWrapper(this, pageId);
            osdSets_.Add(page);
            pages_.Add(pageId, page);
            return page;
        }

        public MenuPageCommon GetPage(MainMenuPageId pageId)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that was never
            // registered, including MainMenuPageId.None.
            return pages_[pageId];
        }

        public void OnStart(EventArgs e)
        {
            foreach (var oss in osdSets_)
                oss.OnStart();

            // The dimmer is set and reset to 1. Then, at speed 2, its value is set to 0 without a
            // reset, so the black overlay starts full and moves toward clear as OnUpdate advances
            // it.
            SetFrontDimmerOpacity(1.0f, true);
            SetFrontDimmerSpeed(2.0f);
            SetFrontDimmerOpacity(0.0f, false);
        }

        public void Dispose(bool disposing)
        {
            foreach (var oss in osdSets_)
                oss.Dispose(disposing);
        }

        public void OnUpdate(UpdateEventArgs e)
        {
            // The dimmer advances before the pages update, so PaintOsd sees this frame's value.
            frontDimmerOpacity_.Update((float) e.TimeStep);
            
            UpdateControllersAutoSelection(e);

            foreach (var oss in osdSets_)
                oss.OnUpdate(e);

            // Start the game, if necessary
            if (startGameRequest_)
            {
                // Example: with a START_GAME_DELAY of 1.5 and time steps of 0.5, the timer reads
                // 0.5, 1.0 and 1.5, and the game starts on the third update.
                startGameDelayTimer_ += e.TimeStep;
                if (startGameDelayTimer_ >= GlobalConfig.START_GAME_DELAY)
                {
                    startGameRequest_ = false;
                    startGameDelayTimer_ = 0;

                    MenuAssistant.OnClickStartGame();
                }
            }

            // The start timer above keeps running even when the game state is not MainMenuState;
            // only the voice update stops.
            if (!(ZombiePlanetGame.Current.GameState is MainMenuState))
                return;

            if (voicesContainer_ != null)
                voicesContainer_.UpdateVoices(e);
        }

        /// <summary>
        /// Maps the current page's input mode onto the profile's Cye controller type. Mouse or
        /// keyboard gives Keyboard, and pad gives Pad1. Any other mode leaves the type unchanged.
        /// Saving and the graphics refresh happen only when the type actually changes.
        /// </summary>
        private void UpdateControllersAutoSelection(UpdateEventArgs e)
        {
            if (!GlobalConfig.USE_CONTROLLERS_AUTO_SELECTION)
                return;

            if (currentPage_ == null)
                return;

            if (currentPage_.InputMgr == null)
                return;

            // Detect if a controller has interacted
            var equip = AppSession.Instance.ActiveProfile.LevelEquip;

            LevelEquipment.ControllerType oldCyeCtrType = equip.CyeControllerType;
            
            if (currentPage_.InputMgr.GetInputMode() == InputMode.Mouse ||
                currentPage_.InputMgr.GetInputMode() == InputMode.Keyboard)
            {
                equip.CyeControllerType = LevelEquipment.ControllerType.Keyboard;
            }
            else if (currentPage_.InputMgr.GetInputMode() == InputMode.Pad)
            {
                equip.CyeControllerType = LevelEquipment.ControllerType.Pad1;
            }

            if (oldCyeCtrType != equip.CyeControllerType)
                SaveControllersAndRefreshGfx();
        }

        /// <summary>
        /// The profile is written only when the Cye and Chrome controller types end up different.
        /// The Overwiew page's controller graphics are refreshed in either case.
        /// </summary>
        private void SaveControllersAndRefreshGfx()
        {
            // Save only if cye and chrome controllers are different
            if (AppSession.Instance.ActiveProfile.LevelEquip.CyeControllerType !=
                 AppSession.Instance.ActiveProfile.LevelEquip.ChromeControllerType)
            {
                AppSession.Instance.ActiveProfile.SaveData();
            }

            MenuPageOverwiew pageOverwiew = pages_[MainMenuPageId.Overwiew] as MenuPageOverwiew;
            pageOverwiew.RefreshControllersGfx();            
        }

        public void PaintOsd(Renderer renderer)
        {
            if (skipFirstRender_)
            {
                skipFirstRender_ = false;
                return;
            }

            foreach (var oss in osdSets_)
                oss.PaintOsd(renderer);

            // Cursor
            if (cursor_ != null)
            {                
                // Image 0 is shown while the left mouse button is held, and image 1 otherwise.
                cursor_.ImageIndex = InputHandler.IsMouseButtonDown(MouseButton.Left) ? 0 : 1;

                cursor_.Paint(renderer);
                // Visibility is set after painting, so a change in input mode shows up on the next
                // frame.
                cursor_.Visible = (currentPage_ != null && currentPage_.InputMgr.GetInputMode() == InputMode.Mouse);
            }

            // Drawn after all pages and the cursor, so the dimmer covers the whole menu.
            if (frontDimmerOpacity_.GetValue() > GlobalConfig.MIN_OPACITY)
            {
                var quad = RenderableQuad.Fullscreen;
                quad.Render(renderer, Color3.Black, frontDimmerOpacity_.GetValue(),
                    BlendMode.Alpha);
            }
        }

        /// <summary>
        /// Returns null for an empty name, for a world with no object of that name, or for an
        /// object without a PerspectiveCamera.
        /// </summary>
        private PerspectiveCamera FindCameraStateByName(GameWorld gameWorld, string stateName)
        {
            if (string.IsNullOrEmpty(stateName))
                return null;

            GameObject camState = gameWorld.GameObjects.TryGetNamedItem(stateName);
            if (camState == null) return null;
            PerspectiveCamera perspCamera = camState.Components.TryGetItemOfType<PerspectiveCamera>();

            return perspCamera;
        }

        /// <summary>
        /// Requires an object named "main_camera" with a CutsceneCamera component and a "camera_1"
        /// state. If "main_camera" or "camera_1" is missing, the method returns before
        /// cutsceneCamera_ is assigned. If the component is missing, the field stays null.
        /// </summary>
        public void InitMenuCameraSystem()
        {
            GameObject mainCamera = gameWorld_.GameObjects.TryGetNamedItem("main_camera");
            if (mainCamera == null)
                return;

            PerspectiveCamera camera1State = FindCameraStateByName(gameWorld_, "camera_1");
            if (camera1State == null)
                return;

            cutsceneCamera_ = mainCamera.Components.TryGetItemOfType<CutsceneCamera>();
            if (cutsceneCamera_ == null)
                return;

            cutsceneCamera_.BindInternalCamera();
        }

        // 0.9f dimmer opacity for popups
        public void ShowPopup(MainMenuPageId destPageId, MenuSoundAction soundAction)
        {
            ShowPopup(destPageId, soundAction, 0.9f);
        }

        /// <summary>
        /// The current page is not hidden; it loses input and is dimmed to dimmerOpacity underneath
        /// the popup. The popup records it as its return page, so popups can stack, each one
        /// remembering the page below it.
        /// </summary>
        public void ShowPopup(MainMenuPageId destPageId, MenuSoundAction soundAction, float dimmerOpacity)
        {
            if (destPageId == MainMenuPageId.None)
            {
                Console.WriteLine("WARNING: ShowPopup() destPageId == MainMenuPageId.None");
                return;
            }

            if (currentPage_ == null)
            {
                Console.WriteLine("WARNING: ShowPopup() currentPage_ == null");
                return;
            }

            MenuPageCommon destPage = pages_[destPageId];

            destPage.SetPopupData(currentPage_);
            currentPage_.InputEnabled = false;
            currentPage_.SetFrontDimmerOpacity(dimmerOpacity);

            currentPage_ = destPage;
            currentPage_.Show(true, true);
            currentPage_.InputEnabled = true;
            // The popup accepts input only after the INPUT_DELAY_POPUP delay.
            currentPage_.InputEnableDelayTimer = GlobalConfig.INPUT_DELAY_POPUP;
        }

        public void SetActivePage(MainMenuPageId destPageId, MenuSoundAction soundAction)
        {
            // Use a different input delay if a popup is being closed
            float inputDelay = currentPage_.IsPopup() ? GlobalConfig.INPUT_DELAY_POPUP
                            : GlobalConfig.INPUT_DELAY_CHANGE_MENU_PAGE;
            
            SetActivePage(destPageId, soundAction, inputDelay);
        }

        /// <summary>
        /// Passing MainMenuPageId.None hides and disables every page and leaves currentPage_ null.
        /// The destination page is undimmed and given the input delay, and its popup data is
        /// cleared so it is no longer treated as a popup.
        /// </summary>
        public void SetActivePage(MainMenuPageId destPageId, MenuSoundAction soundAction, float inputDelay)
        {
            MenuPageCommon destPage = null;
            if(destPageId != MainMenuPageId.None)
                destPage = pages_[destPageId];

            foreach (KeyValuePair<MainMenuPageId, MenuPageCommon> pair in pages_)
            {
                MenuPageCommon page = pair.Value;
                if (page == destPage)
                {
                    page.Show(true, false);
                    page.InputEnabled = true;
                    page.InputEnableDelayTimer = inputDelay;
                    page.SetFrontDimmerOpacity(0.0f);
                }
                else
                {
                    page.Show(false, false);
                    page.InputEnabled = false;
                }
            }

            if (destPage != null)
                destPage.ClearPopupData();

            currentPage_ = destPage;

            // When there is no camera, no destination, or no matching camera state, the method
            // returns here, so neither the camera blend nor the sound below happens.
            if (cutsceneCamera_ == null)
                return;

            if (destPage == null)
                return;

            // Make the camera blend to the new camera state
            PerspectiveCamera destStateCamera = FindCameraStateByName(gameWorld_, destPage.CameraStateName);
            if (destStateCamera == null)
                return;

            cutsceneCamera_.BlendToState(destStateCamera);            

            // Play voices as needed
            if (soundAction == MenuSoundAction.EnterFirstTime)
                PlaySound("menu_enter_first_time");
            else if (soundAction == MenuSoundAction.EnterFromGame)
                PlaySound("menu_enter_from_game");
            else if (soundAction == MenuSoundAction.Enter)
                PlaySound("menu_change_page_enter");
            else if (soundAction == MenuSoundAction.Leave)
                PlaySound("menu_change_page_leave");
        }

        internal void OnStartGameDelayed()
        {
            // Hiding every page returns before the sound step in SetActivePage, so the enter sound
            // is played explicitly further down.
            SetActivePage(MainMenuPageId.None, MenuSoundAction.Enter);

            // Make the camera blend to the new camera state
            PerspectiveCamera destStateCamera = FindCameraStateByName(gameWorld_, "camera_start_game");
            if (cutsceneCamera_ != null && destStateCamera != null)
            {
                cutsceneCamera_.BlendToState(destStateCamera);
            }

            startGameRequest_ = true;
            startGameDelayTimer_ = 0.0f;

            // Play voices as needed
            PlaySound("menu_change_page_enter");

            // The dimmer moves back toward 1 at speed 3, darkening the screen while the start
            // delay in OnUpdate counts down.
            SetFrontDimmerSpeed(3.0f);
            SetFrontDimmerOpacity(1.0f, false);
        }

        public RenderableFont GetFont(FontType type)
        {
            return fontsManager_.GetFont(type);
        }

        public FontsManager GetFontsManager()
        {
            return fontsManager_;
        }

        internal void ShowPopupRus(string messageText, UiActionEventHandler clickHandlerYes, UiActionEventHandler clickHandlerNo)
        {
            // The popup is shown first, then filled in. The back action is routed to the No
            // handler, and focus goes to the page's default item.
            ShowPopup(MainMenuPageId.Rus, MenuSoundAction.Enter);

            pageRus_.MessageText = messageText;
            pageRus_.ClickHandlerYes = clickHandlerYes;
            pageRus_.ClickHandlerNo = clickHandlerNo;

            pageRus_.InputMgr.HandlerClickedBack = clickHandlerNo;
            pageRus_.InputMgr.SetDefaultFocus();
        }

        internal void PopupRusMessageUpdate(string messageText)
        {
            pageRus_.MessageText = messageText;
        }

        /// <summary>
        /// Does nothing unless the current page is a popup with a return page. The popup is hidden
        /// and disabled. The return page was never hidden by ShowPopup, so it only needs input back
        /// and its dimmer cleared.
        /// </summary>
        internal void CloseLastPopup()
        {
            if (currentPage_ == null)
                return;
            
            if (!currentPage_.IsPopup())
                return;

            MenuPageCommon retPage = currentPage_.GetPopupReturnPage();
            if (retPage == null) return;

            currentPage_.Show(false, false);
            currentPage_.InputEnabled = false;
            currentPage_.InputEnableDelayTimer = GlobalConfig.INPUT_DELAY_POPUP;

            currentPage_ = retPage;
            retPage.InputEnabled = true;

            retPage.SetFrontDimmerOpacity(0.0f);
        }
       
        /// <summary>
        /// Queues every power definition as a current reward and opens the reward popup, which then
        /// shows them one per Show. Nothing is queued while the reward popup is already current.
        /// </summary>
        public void DebugShowAllRewards()
        {
            if (currentPage_ != null && currentPage_ is MenuPageRewardPopup)
                return;

            foreach (var pd in GameModel.ConfigRaw.PowerDefinitions)
            {
                AppSession.Instance.CurrentRewards.Add(pd);
            }

            ShowPopup(MainMenuPageId.RewardPopup, MenuSoundAction.Enter);
        }

    } // end of class MainMenuWrapper

} // end of namespace ZombiePlanet.UI
