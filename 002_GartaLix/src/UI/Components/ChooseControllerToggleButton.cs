/*
 * A push button that shows and changes which controller type drives one of two players, chrome or
 * cye, as stored in the active profile's LevelEquip. The constructor picks the player's clip
 * names, builds one icon per ControllerType and disables the cye button under controller
 * auto-selection. OnCreationCompleted hides the icons and sets linear animation rates, and
 * RefreshGfx animates the icon matching the stored type into view. A click cycles the controllers
 * in the profile, saves it and refreshes the icons.
 */
using System.Collections.Generic;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI.Stages;
using static GartaLix.ObjectSystem.Model.LevelEquipment;


namespace GartaLix.UI.Components
{
    public class ChooseControllerToggleButton : PushButton
    {
        /// <summary>
        /// The player flag selects between chrome and cye label, input and selector clip names for
        /// the base button.
        /// </summary>
        public ChooseControllerToggleButton(DisplayStage stage, bool playerChrome)
            : base(stage, playerChrome ? "choose_controller_chrome_label" : "choose_controller_cye_label", null,
                   playerChrome ? "choose_controller_chrome_input" : "choose_controller_cye_input",
                   playerChrome ? "choose_controller_chrome_selector" : "choose_controller_cye_selector",
                   null, null, null)
        {
            GlowVelocity = 3.0f;
            DisabledOpacity = 0.2f;

            playerChrome_ = playerChrome;
            string prefix = playerChrome ? "chrome" : "cye";


            controllerIcons_ = new Dictionary<ControllerType, DisplayClip>();
            // Each supported controller type gets its own icon; a type missing from this
            // dictionary would leave every icon hidden in RefreshGfx.
            controllerIcons_.Add(ControllerType.AiControl, CreateChild(prefix + "_ai_icon", false));
            controllerIcons_.Add(ControllerType.Keyboard, CreateChild(prefix + "_keyboard_icon", false));
            controllerIcons_.Add(ControllerType.Pad1, CreateChild(prefix + "_pad_icon_1", false));
            controllerIcons_.Add(ControllerType.Pad2, CreateChild(prefix + "_pad_icon_2", false));

            // Chrome always shows the rb_button hint. Cye shows lb_button only without
            // auto-selection, because with auto-selection its button is disabled below and clicks
            // are ignored.
            if (playerChrome)
            {
                MenuPageCommon.InitControlsIcon(stage, this, "rb_button");
            }
            else
            {
                if (!GlobalConfig.USE_CONTROLLERS_AUTO_SELECTION)
                {
                    MenuPageCommon.InitControlsIcon(stage, this, "lb_button");
                }
            }
            if (GlobalConfig.USE_CONTROLLERS_AUTO_SELECTION && !playerChrome_)
            {
                SetEnable(false);
            }


            RefreshGfx();

            OnClick += OnClickAction;
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // Every icon starts invisible; the linear rates (10 for opacity, 2.5 for scale) set
            // how fast the targets chosen in RefreshGfx are reached.
            foreach (KeyValuePair<ControllerType, DisplayClip> p in controllerIcons_)
            {
                p.Value.Opacity = 0.0f;

                p.Value.DynaOpacity.InitializeLinear(10.0f, true);

                p.Value.DynaScaleX.InitializeLinear(2.5f, true);
                p.Value.DynaScaleY.InitializeLinear(2.5f, true);
            }
        }

        public void RefreshGfx()
        {
            ControllerType ct = playerChrome_ ?
                                    AppSession.Instance.ActiveProfile.LevelEquip.ChromeControllerType :
                                    AppSession.Instance.ActiveProfile.LevelEquip.CyeControllerType;

            foreach (KeyValuePair<ControllerType, DisplayClip> p in controllerIcons_)
            {
                if (p.Key == ct)
                {
                    // The selected icon fades in and grows to full scale after a 0.1 s delay. The
                    // others snap to hidden at 0.75 scale, so they grow from there when chosen
                    // later.
                    float delay = 0.1f;

                    p.Value.DynaOpacity.SetValueWithDelay(1.0f, delay);

                    p.Value.DynaScaleX.SetValueWithDelay(1.0f, delay);
                    p.Value.DynaScaleY.SetValueWithDelay(1.0f, delay);
                }
                else
                {
                    p.Value.Opacity = 0.0f;

                    p.Value.ScaleX = 0.75f;
                    p.Value.ScaleY = 0.75f;
                }
            }
        }

        public void OnClickHandler()
        {
            // Cye ignores clicks under auto-selection, matching the disabled state set in the
            // constructor.
            if(GlobalConfig.USE_CONTROLLERS_AUTO_SELECTION && !playerChrome_)
            {
                return;
            }
            // The argument is true for the cye button and false for chrome.
            AppSession.Instance.ActiveProfile.LevelEquip.CycleControllers(!playerChrome_);
            SaveAndRefresh();
        }

        private void SaveAndRefresh()
        {
            //Save only if there's a chance that the values have changed
            if (AppSession.Instance.ActiveProfile.LevelEquip.CyeControllerType != AppSession.Instance.ActiveProfile.LevelEquip.ChromeControllerType)
            {
                AppSession.Instance.ActiveProfile.SaveData();
            }

            // Icons are refreshed whether or not the profile was saved.
            RefreshGfx();
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);
        }


        private bool playerChrome_;


        private Dictionary<ControllerType, DisplayClip> controllerIcons_;

        private void OnClickAction(UiActionEventArgs e)
        {
            OnClickHandler();
        }
    }
}
