/*
 * Builds the main menu's first page from the layout named by ImagePath: background and logo clips,
 * three main buttons wired to their handlers, and the early-access stamps. Play and Options switch
 * the menu wrapper to the level selection or options page with the Enter sound action. Quit turns
 * off the page's input and sets the game's state to null. The play button is both the default
 * interactive item and the item focused once creation completes.
 */
using System;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.UI.Stages
{
    /// <summary>
    /// The first page of the main menu: leads to the level selection and the options,
    /// and quits the game.
    /// </summary>
    public class MenuPageMain : MenuPageCommon
    {
        protected override string ImagePath { get { return GlobalConfig.UI_FILE_MAIN_MENU_START; } }
        public override string CameraStateName { get { return "camera_1"; } }

        private GraphicsButton playBtn_;
        private GraphicsButton optionsBtn_;
        private GraphicsButton quitBtn_;

        private void InitStaticClips(DisplayClip rootClip)
        {
            rootClip.CreateChild("background", false);
            rootClip.CreateChild("logo", false);
        }

        private void InitButtonClips(DisplayClip rootClip)
        {
            playBtn_ = InitMainButton(rootClip, "play_label", "play_button", "play_button_hover", "page_main_play", true,
                                (UiActionEventArgs e) => { OnClickPlay(); });

            optionsBtn_ = InitMainButton(rootClip, "options_label", "options_button", "options_button_hover", "page_main_options", true,
                                (UiActionEventArgs e) => { OnClickOptions(); });

            quitBtn_ = InitMainButton(rootClip, "quit_label", "quit_button", "quit_button_hover", "page_main_quit", true,
                                (UiActionEventArgs e) => { OnClickQuit(); });

            InputMgr.SetDefaultInteractiveItem(playBtn_);

            InitializeFocusLinks(MainButtons, true);
        }

        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            // Base setup runs first, then the page's own clips in order: static art, buttons,
            // stamps.
            base.InitDisplayClips(rootClip);

            InitStaticClips(rootClip);
            InitButtonClips(rootClip);

            Helpers.InitEarlyAccessStamps(rootClip);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // Focus is set here, after the base completion step, because the button exists and is
            // wired only after InitDisplayClips has run.
            InputMgr.SetFocusedItem(playBtn_, false);
        }

        private void OnClickPlay()
        {
            MenuWrapper.SetActivePage(MainMenuPageId.SelectLevel, MenuSoundAction.Enter);
        }

        private void OnClickOptions()
        {
            MenuWrapper.SetActivePage(MainMenuPageId.Options, MenuSoundAction.Enter);
        }

        private void OnClickQuit()
        {
            // Input is turned off first so no other button can act while the game state is being
            // cleared.
            InputEnabled = false;

            // no next state: the game finishes and the form closes
            ZombiePlanetGame.Current.GameState = null;
        }
    }
}
