using System;
using Engine.Audio;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.Math;
using Engine.Physics;
using Engine.Imaging;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI;
using GartaLix.ObjectSystem.GameData;

namespace GartaLix.GameStates
{
    /// <summary>
    /// Main menu game state (entering)
    /// </summary>
    public class MainMenuState : GameWorldState
    {
        #region Variables

        /// <summary>
        /// Game Menu UI
        /// </summary>
        private MainMenuWrapper menuWrapper_;

        /// <summary>
        /// Debug Key - unlock all levels
        /// </summary>
        private KeyAction debugKeyUnlockAll_ = new KeyAction(KeyCode.F2, ModifierKeys.Control);
        /// <summary>
        /// Debug key - show rewards popup
        /// </summary>
        private KeyAction debugKeyShowRewards_ = new KeyAction(KeyCode.F6, ModifierKeys.Control);
        /// <summary>
        /// Debug key - show texts ids
        /// </summary>
        private KeyAction debugKeyShowTextIds_ = new KeyAction(KeyCode.F7, ModifierKeys.Control);

        #endregion

        #region Constructor & destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MainMenuState()
            : base(GameModel.ConfigRaw.GetVariousSettings().WorldFileMainMenu)
        {
            // Initialize menu wrapper
            menuWrapper_ = new MainMenuWrapper(GameWorld);
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Set active page
        /// </summary>
        /// <param name="destPageId">destination page</param>
        /// <param name="soundAction">sound</param>
        public void SetActivePage(MainMenuPageId destPageId, MenuSoundAction soundAction)
        {
            // Null once disposed; the call is logged and ignored rather than throwing.
            if (menuWrapper_ == null)
            {
                Console.WriteLine("WARNING: SetActivePage: menuWrapper_ = null");
                return;
            }
            //
            menuWrapper_.SetActivePage(destPageId, soundAction);

            // Only in overwiev display rewards popup
            if (destPageId == MainMenuPageId.Overwiew)
            {
                // Show rewards popup
                if (AppSession.Instance.CurrentRewards.Count > 0)
                {
                    // The popup opens only on the overview page and only when the session holds at
                    // least one reward; the page is set first so the popup opens over it.
                    menuWrapper_.ShowPopup(MainMenuPageId.RewardPopup, MenuSoundAction.Enter);
                }
            }
        }

        #endregion
        #region GameState methods

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true - disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (menuWrapper_ != null)
            {
                // Passes disposing through; clearing the field makes a second Dispose and any
                // later Update or Paint skip the wrapper.
                menuWrapper_.Dispose(disposing);
                menuWrapper_ = null;
            }
            //
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the Suspended event.
        /// </summary>
        protected override void OnSuspended(EventArgs e)
        {
            base.OnSuspended(e);
        }

        /// <summary>
        /// Raises the Resume event.
        /// </summary>
        protected override void OnResume(EventArgs e)
        {
            base.OnResume(e);
        }

        /// <summary>
        /// Raises the Update event.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            // The base runs first, so the world is updated before the menu.
            base.OnUpdate(e);

            // Update menu only when inited
            if (menuWrapper_ != null)
            {
                menuWrapper_.OnUpdate(e);
            }

            // If debug keys enabled
            if (GlobalConfig.ALLOW_DEBUG_KEYS)
            {
                // Unlock all levels
                if (debugKeyUnlockAll_.Update())
                {
                    // Saved right after unlocking so the change persists; the main menu is then
                    // reloaded to show it.
                    AppSession.Instance.ActiveProfile.UnlockAllForDebug();
                    AppSession.Instance.ActiveProfile.SaveData();

                    MenuAssistant.LoadMainMenu(MainMenuPageId.Main);
                    Console.WriteLine("All levels unlocked");
                }

                // Show rewards
                if (debugKeyShowRewards_.Update())
                {
                    // Ctrl+F6 by its KeyAction; runs only when debug keys are allowed.
                    menuWrapper_.DebugShowAllRewards();
                }

                // Show text ids
                if (debugKeyShowTextIds_.Update())
                {
                    // Ctrl+F7 flips the global flag; the main menu is reloaded so its pages come
                    // up again under the new setting.
                    GlobalConfig.DEBUG_DISPLAY_TEXT_IDS = !GlobalConfig.DEBUG_DISPLAY_TEXT_IDS;
                    MenuAssistant.LoadMainMenu(MainMenuPageId.Main);
                }
            }
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paints the world first, so the menu OSD is drawn on top.
            base.OnPaint(e);

            // Menu
            if (menuWrapper_ != null)
            {
                menuWrapper_.PaintOsd(e.Renderer);   
            }
        }

        /// <summary>
        /// Raises the Reshape event.
        /// </summary>
        protected override void OnReshape(EventArgs e)
        {
            base.OnReshape(e);
        }

        /// <summary>
        /// Occurs when a keyboard key is released.
        /// </summary>
        protected override void OnKeyReleased(KeyEventArgs e)
        {
            base.OnKeyReleased(e);
        }

        /// <summary>
        /// Occurs when a mouse button is pressed.
        /// </summary>
        protected override void OnMouseButtonPressed(MouseButtonEventArgs e)
        {
            base.OnMouseButtonPressed(e);
        }

        /// <summary>
        /// Occurs when a mouse button is released.
        /// </summary>
        protected override void OnMouseButtonReleased(MouseButtonEventArgs e)
        {
            base.OnMouseButtonReleased(e);
        }

        /// <summary>
        /// Occurs when a mouse axis is changed.
        /// </summary>
        protected override void OnMouseAxisChanged(MouseAxisEventArgs e)
        {
            base.OnMouseAxisChanged(e);
        }

        /// <summary>
        /// Occurs when a gamepad button is pressed.
        /// </summary>
        protected override void OnButtonPressed(ButtonEventArgs e)
        {
            base.OnButtonPressed(e);
        }

        /// <summary>
        /// Occurs when a gamepad button is released.
        /// </summary>
        protected override void OnButtonReleased(ButtonEventArgs e)
        {
            base.OnButtonReleased(e);
        }

        /// <summary>
        /// Occurs when a gamepad axis is changed.
        /// </summary>
        protected override void OnAxisChanged(AxisEventArgs e)
        {
            base.OnAxisChanged(e);
        }
        #endregion

    }
}
