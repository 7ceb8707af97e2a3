/*
 * Runs one level of play as a game-world state. It adds a cursor when the UI uses the mouse and
 * looks up the world's LevelManager. Each frame it either hands control to the manager's pause
 * update or advances the world and the play-time counter. Play time is kept in time_ and copied
 * into the manager's PlayResults, which the victory handler passes to the active profile. Requests
 * the manager raises (back to menu, try again, next level) are read after every update and turned
 * into menu transitions. Every use of the manager is guarded, because the lookup may find none.
 */
using System;

using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.ObjectSystem;
using Engine.Physics;

using GartaLix;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;
using UI = GartaLix.UI;
using GartaLix.ObjectSystem.GameData;
using GartaLix.UI;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic;

namespace GartaLix.GameStates
{
    public class ZombiePlanetWorldState : GameWorldState
    {
        /// <summary>
        /// Created only when GlobalConfig.USE_MOUSE_IN_UI is set; otherwise it stays null, and
        /// OnPaint and Dispose skip it.
        /// </summary>
        Cursor cursor_ = null;
        /// <summary>
        /// Grows only on unpaused frames and is never reset in this class, so it counts from the
        /// construction of this state.
        /// </summary>
        float time_ = 0.0f; // play time, in sec
        LevelManager levelMgr_ = null;

        /// <summary>
        /// Shift+X slow-motion toggle, polled in OnUpdate only when GlobalConfig.ALLOW_DEBUG_KEYS
        /// is set.
        /// </summary>
        KeyAction debugKeySwitchSlowMotion_ = new KeyAction(KeyCode.KcX, ModifierKeys.Shift);

        public ZombiePlanetWorldState(string path, bool raiseLoadEvent, bool preloadResources, ProgressDelegate progressCallback)
            : base(path, raiseLoadEvent, preloadResources, progressCallback)
        {
            if (GlobalConfig.USE_MOUSE_IN_UI)
            {
                cursor_ = new Cursor();
                cursor_.HotspotX = 2;
                cursor_.HotspotY = 2;
                // Starts hidden; OnPaint sets the visibility every frame from the level manager.
                cursor_.Visible = false;
                cursor_.TextureAtlasPath = @"interface\cursors\*.psd";
            }

            // May be null when the world has no LevelManager component, and then the options and
            // the victory hook below are skipped.
            levelMgr_ = GameWorld.Components.TryGetItemOfType<LevelManager>();

            if (null != levelMgr_)
            {
                levelMgr_.ShadowsEnabled = ZombiePlanetOptions.Instance.ShadowsEnabled;
                levelMgr_.SetAudioGain(ZombiePlanetOptions.Instance.SoundGain, ZombiePlanetOptions.Instance.SpeechGain, ZombiePlanetOptions.Instance.MusicGain);
                levelMgr_.SetLanguageCode(ZombiePlanetOptions.Instance.LanguageCode);

                levelMgr_.HandlerLevelVictory = new UiActionEventHandler(OnLevelVictory);
            }

            this.FillForegroundBeforeFirstUpdate = false;
        }

        /// <summary>
        /// Tutorial levels record nothing. PlayTime is written before FillResults so the results
        /// carry the final time, and the filled results then go to the active profile's
        /// OnLevelCompleted.
        /// </summary>
        void OnLevelVictory(UiActionEventArgs e)
        {
            if (null == levelMgr_)
            {
                return;
            }

            if (levelMgr_.TutorialLevel)
            {
                return;
            }

            levelMgr_.PlayResults.PlayTime = time_;
            levelMgr_.PlayResults.FillResults(GameWorldState.Current.GameWorld);
            AppSession.Instance.ActiveProfile.OnLevelCompleted(levelMgr_.PlayResults);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Helpers.SafeDispose(ref cursor_);
            }

            base.Dispose(disposing);
        }

        protected override void OnSuspended(EventArgs e)
        {
            base.OnSuspended(e);
        }

        protected override void OnResume(EventArgs e)
        {
            base.OnResume(e);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
			// While paused, the manager's pause update runs instead of base.OnUpdate, so the world
			// does not step and time_ does not grow. The debug key and pending requests below are
			// handled in both cases.
			if (null != levelMgr_ && levelMgr_.IsGamePaused)
            {
                levelMgr_.OnUpdatePause(e);
            }
            else
            {
                base.OnUpdate(e);
                UpdateGamePlayTime(e);

                // time_ is mirrored into PlayResults on every unpaused frame, so the value is
                // current even if no victory fires.
                if (null != levelMgr_)
                {
                    levelMgr_.PlayResults.PlayTime = time_;
                }
            }

            if (GlobalConfig.ALLOW_DEBUG_KEYS)
            {
                if (debugKeySwitchSlowMotion_.Update())
                {
                    // Any scale other than exactly 1.0 returns to normal speed; only normal speed
                    // switches to slow motion at 0.1.
                    if (this.TimeScaleFactor != 1.0d)
                    {
                        this.TimeScaleFactor = 1.0d;
                    }
                    else
                    {
                        this.TimeScaleFactor = 0.1f;
                    }
                }
            }

            // process here requests that require the level to be unloaded
            UpdateLevelMgrRequests();
        }


        /// <summary>
        /// Adds the frame's TimeStep. The pause check repeats the one in OnUpdate, so the method
        /// does nothing while paused regardless of the caller.
        /// </summary>
        void UpdateGamePlayTime(UpdateEventArgs e)
        {
            if (null == levelMgr_)
            {
                return;
            }

            if (levelMgr_.IsGamePaused)
            {
                return;
            }

            time_ += e.TimeStep;
        }

        /// <summary>
        /// Each flag is cleared before its action, so it fires once. The else-if chain handles at
        /// most one request per call, in the order back to menu, try again, next level. For
        /// example, with RequestBackToMenu and RequestNextLevel both true, this call loads the menu
        /// and the next call advances the level.
        /// </summary>
        void UpdateLevelMgrRequests()
        {
            if (null == levelMgr_)
            {
                return;
            }

            if (levelMgr_.RequestBackToMenu)
            {
                levelMgr_.RequestBackToMenu = false;
                // Tutorial levels return to the level-selection page; other levels go to the
                // Overwiew page.
                if (levelMgr_.TutorialLevel)
                {
                    MenuAssistant.LoadMainMenu(MainMenuPageId.SelectLevel);
                }
                else
                {
                    MenuAssistant.LoadMainMenu(MainMenuPageId.Overwiew);
                }
            }
            else if (levelMgr_.RequestTryAgain)
            {
                levelMgr_.RequestTryAgain = false;
                MenuAssistant.TryAgain();
            }
            else if (levelMgr_.RequestNextLevel)
            {
                levelMgr_.RequestNextLevel = false;
                MenuAssistant.NextLevel(levelMgr_.TutorialLevel);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The cursor is painted after base.OnPaint so it draws over the world. Image 0 is used
            // while the left button is held and image 1 otherwise.
            if (null != cursor_)
            {
                // set the mouse image state
                int imageIdx = InputHandler.IsMouseButtonDown(MouseButton.Left) ? 0 : 1;
                cursor_.ImageIndex = imageIdx;

                cursor_.Paint(e.Renderer);

                // Without a level manager the cursor stays visible.
                bool showMouseCursor = true;
				if (null != levelMgr_)
				{
					showMouseCursor = levelMgr_.ShouldDisplayMouseCursor();
				}
                
                cursor_.Visible = showMouseCursor; // set wether if we should show the cursor. it gets hidden during gameplay to avoid confusion with the aim
            }
        }

        protected override void OnReshape(EventArgs e)
        {
            base.OnReshape(e);
        }

        protected override void OnKeyReleased(KeyEventArgs e)
        {
            base.OnKeyReleased(e);
        }

        protected override void OnMouseButtonPressed(MouseButtonEventArgs e)
        {
            base.OnMouseButtonPressed(e);
        }

        protected override void OnMouseButtonReleased(MouseButtonEventArgs e)
        {
            base.OnMouseButtonReleased(e);
        }

        protected override void OnMouseAxisChanged(MouseAxisEventArgs e)
        {
            base.OnMouseAxisChanged(e);
        }

        /// <summary>
        /// These three overrides are left empty and do not call base, so button and axis events get
        /// no handling from the base state.
        /// </summary>
        protected override void OnButtonPressed(ButtonEventArgs e)
        {
        }

        protected override void OnButtonReleased(ButtonEventArgs e)
        {
        }

        protected override void OnAxisChanged(AxisEventArgs e)
        {
        }
    }
}
