/*
 * Builds and runs the in-game pause dialog: four buttons on one sliding container, plus a yes/no
 * confirmation dialog shared by the exit and restart actions. InitDisplayClips creates the clips,
 * buttons and dialog. OnCreationCompleted uses those buttons, so it must run after
 * InitDisplayClips; it sets up the slide spring, the default focus and the up/down focus cycle.
 * ShowDlg slides the buttons in or out. Back and Restart open the confirmation through ShowRUS,
 * which swaps the yes-handler and message by mode and moves focus between the dialog and Resume.
 * Confirming only sets request flags on the LevelManager or unpauses it.
 */
using System;
using System.Collections.Concurrent;
using Engine.Framework;
using Engine.Graphics;
using Engine.Physics;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.UI.Stages
{
    class DisplayStageDlgPause : DisplayStageIngameDlgBase
    {
        /// <summary>
        /// Selects which confirmation ShowRUS sets up: ExitGame wires yes to the back-to-menu path,
        /// and RestartGame wires it to the try-again path.
        /// </summary>
        enum PopUpMode
        {
            ExitGame,
            RestartGame
        }

        private DisplayClip mainGrip_;
        private GraphicsButton butResume_;
        private GraphicsButton butOptions_;
        private GraphicsButton butBackToMenu_, butRestart_;
        private DisplayClip fullscreenFade_;
        private LevelManager levelMgr_;
        private DialogYesNo rus_;
        /// <summary>
        /// Vertical slide offset given to each of the four buttons in InitDisplayClips.
        /// </summary>
        private float btnSlideOffset_ = -10;

        protected override string ImagePath
        {
            get { return GlobalConfig.UI_FILE_INGAME_MENU_PAUSE; }
        }

        protected override Engine.Graphics.RenderLayers RenderLayer
        {
            get { return GlobalConfig.RENDER_LAYER_FOR_UI; }
        }


        public DisplayStageDlgPause(LevelManager levelMgr)
            : base(levelMgr)
        {
            this.levelMgr_ = levelMgr;
        }

        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);
            String fontPath = FontsManager.GetFontPath(levelMgr_.GetLanguageCode(), FontsManager.FontsPathType.Messages);

            // Holds all four buttons so that ShowDlg can slide them together and ShowRUS can hide
            // them at once through opacity.
            this.mainGrip_ = rootClip.CreateChild(null, false);
            this.fullscreenFade_ = rootClip.CreateChild("FullscreenFade", false);

            this.butResume_ = InitGraphicsButton(mainGrip_, "Resume", "Resume_button", "Resume_button_hover", "page_pause_resume", (UiActionEventArgs e) => OnClickResumeGame());
            this.butOptions_ = InitGraphicsButton(mainGrip_, "Options", "Options_button", "Options_button_hover", "page_pause_options", (UiActionEventArgs e) => { });
            this.butBackToMenu_ = InitGraphicsButton(mainGrip_, "Back", "Back_button", "Back_button_hover", "page_pause_back", (UiActionEventArgs e) => ShowRUS(true, PopUpMode.ExitGame));
            this.butRestart_ = InitGraphicsButton(mainGrip_, "Restart", "Restart_button", "Restart_button_hover", "page_pause_restart", (UiActionEventArgs e) => ShowRUS(true, PopUpMode.RestartGame));

            butResume_.SetTextAlign(TextAlignment.Center);
            butOptions_.SetTextAlign(TextAlignment.Center);
            butBackToMenu_.SetTextAlign(TextAlignment.Center);
            butRestart_.SetTextAlign(TextAlignment.Center);

            butResume_.SlideOffsetY = btnSlideOffset_;
            butOptions_.SlideOffsetY = btnSlideOffset_;
            butBackToMenu_.SlideOffsetY = btnSlideOffset_;
            butRestart_.SlideOffsetY = btnSlideOffset_;

            // Options stays disabled and is drawn at half opacity; ShowRUS never re-enables it, so
            // it stays off whatever the confirmation does.
            butOptions_.DisabledOpacity = 0.5f;
            butOptions_.SetEnable(false);

            // The yes-handler given here is the exit path; ShowRUS replaces it on every show,
            // which is how restart mode gets its own handler, while No always returns to the
            // buttons.
            this.rus_ = new DialogYesNo(this, null, levelMgr_.UiWrapper.GetFont(FontType.DescriptionNormal), FontButtons, FontButtonsFocus,
                                        (UiActionEventArgs e) => OnRusExitYes(), (UiActionEventArgs e) => OnRusNo());
            rootClip.AddChild(rus_);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // Spring for the container's vertical position; ShowDlg drives it to 0 when showing
            // and back to 100 when hiding.
            mainGrip_.DynaPosY.InitializeSpring(100.0f, 2.0f, 0.3f, true);

            butResume_.HitArea.ScaleY = 1;
            butOptions_.HitArea.ScaleY = 1;
            butBackToMenu_.HitArea.ScaleY = 1;
            butRestart_.HitArea.ScaleY = 1;

            // Resume gets default focus so that keyboard or pad navigation starts there.
            InputMgr.SetDefaultInteractiveItem(butResume_);

            // The up/down links form a closed cycle Resume, Restart, Options, Back, Resume, so
            // down from Back wraps to Resume and up from Resume wraps to Back.
            butResume_.FocusSiblingUp = butBackToMenu_;
            butResume_.FocusSiblingDown = butRestart_;

            butRestart_.FocusSiblingUp = butResume_;
            butRestart_.FocusSiblingDown = butOptions_;

            butOptions_.FocusSiblingUp = butRestart_;
            butOptions_.FocusSiblingDown = butBackToMenu_;

            butBackToMenu_.FocusSiblingUp = butOptions_;
            butBackToMenu_.FocusSiblingDown = butResume_;
        }

        private void OnClickResumeGame()
        {
            // Unpauses only when the game is actually paused, so a click while the game is running
            // does nothing.
            if (LevelMgr.IsGamePaused)
                LevelMgr.PauseGame(false);
        }

        private void OnClickRestartGame()
        {
            // Sets a request flag rather than restarting here; nothing is set unless the game is
            // paused.
            if (LevelMgr.IsGamePaused)
                LevelMgr.RequestTryAgain = true;
        }

        private void OnClickBackToMenu()
        {
            // The session is logged as interrupted only when a logger exists. The back-to-menu
            // request is set either way and, unlike resume and restart, without checking pause.
            if (LevelMgr.GsLogger != null)
            {
                LevelMgr.GsLogger.LogSessionInterrupted();
            }

            LevelMgr.RequestBackToMenu = true;
        }

        public void ShowDlg(bool show)
        {
            base.Show(show);

            if (show)
            {
                // Showing slides the buttons to 0 after a 0.2 s delay, while hiding sets 100 with
                // no delay.
                float delay = 0.2f;
                mainGrip_.DynaPosY.SetValueWithDelay(0, delay);
            }
            else
            {
                mainGrip_.DynaPosY.SetValueWithDelay(100, 0);
            }
        }

        private void OnRusExitYes()
        {
            OnClickBackToMenu();
        }

        private void OnRusRestartYes()
        {
            OnClickRestartGame();
        }

        private void OnRusNo()
        {
            ShowRUS(false);
        }

        /// <summary>
        /// Always uses exit mode; with show false the mode has no effect, because only the hide
        /// branch runs.
        /// </summary>
        internal void ShowRUS(bool show)
        {
            ShowRUS(show, PopUpMode.ExitGame);
        }

        private void ShowRUS(bool show, PopUpMode mode)
        {
            // While the confirmation is up, the button container is fully transparent and its
            // buttons are disabled, so input can only reach the dialog.
            rus_.Show(show);
            mainGrip_.Opacity = show ? 0 : 1;

            if (show)
            {
                butResume_.SetEnable(false);
                butBackToMenu_.SetEnable(false);
                butRestart_.SetEnable(false);
                if (mode == PopUpMode.ExitGame)
                {
                    // The handler and message are reassigned on each show, so a restart
                    // confirmation that follows an exit one never keeps the old handler.
                    rus_.ClickHandlerYes = (UiActionEventArgs e) => OnRusExitYes();
                    rus_.MessageText = Helpers.GetStringtableText("debriefing_rus_exit_title");
                }
                else
                {
                    rus_.ClickHandlerYes = (UiActionEventArgs e) => OnRusRestartYes();
                    rus_.MessageText = Helpers.GetStringtableText("debriefing_rus_restart_title");
                }
                // Focus moves to the dialog's default button; on hide it returns to Resume, which
                // also becomes the default item again.
                InputMgr.SetDefaultInteractiveItem(rus_.GetDefaultButton());
                InputMgr.SetDefaultFocus();
            }
            else
            {
                butResume_.SetEnable(true);
                butBackToMenu_.SetEnable(true);
                butRestart_.SetEnable(true);
                InputMgr.SetDefaultInteractiveItem(butResume_);
                InputMgr.SetDefaultFocus();
                InputMgr.SetFocusedItem(butResume_);
            }
        }

        public bool IsRusShown()
        {
            return rus_.IsShown();
        }
    }
}
