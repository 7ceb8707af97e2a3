/*
 * Shows queued rewards one at a time in a popup. For every power definition it builds a hidden
 * info panel, keyed by power type, plus cye, chrome and combined icons. Each Show takes the oldest
 * reward off the session list, fades in that reward's panel, lights the matching icon and kicks
 * the grip sideways so its spring shakes it. Close shows the popup again while rewards remain, and
 * switches to the Overwiew page once the list is empty.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Graphics;
using Engine.Input;
using Engine.Math;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.SoltaNia.Sound;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.GameData;

namespace GartaLix.UI.Stages
{
    public class MenuPageRewardPopup : MenuPageCommon
    {
        DisplayClip mainGrip_;
        SlideButton butClose_;
        PulsingIndicator indicatorNew_;
        DisplayClip iconCye_;
        DisplayClip iconChrome_;
        DisplayClip iconCyeChrome_;
        /// <summary>
        /// If two power definitions share a power type, the later panel replaces the earlier one in
        /// this map, while both stay children of the grip.
        /// </summary>
        Dictionary<PowerDefinition.PowerType, RewardInfoPanel> panels_;

        protected override string ImagePath
        {
            get { return GlobalConfig.UI_FILE_MAIN_MENU_REWARD_POPUP; }
        }

        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            mainGrip_ = rootClip.CreateChild(null);

            // Bottom buttons
            //
            butClose_ = InitBottomButton(mainGrip_, "close_label", "close_icon", "popup_close", true, false,
                delegate(UiActionEventArgs e)
                {
                    OnClickClose();
                });
            butClose_.SetTextAlign(TextAlignment.Left);

            // Input handling
            InputMgr.HandlerClickedBack = butClose_.OnClick;
            InputMgr.SetDefaultInteractiveItem(butClose_);

            panels_ = new Dictionary<PowerDefinition.PowerType, RewardInfoPanel>();

            foreach (PowerDefinition pwDef in GameModel.ConfigRaw.PowerDefinitions)
            {
                var reward = new RewardInfoPanel(this, MenuWrapper.GetFontsManager(), pwDef,
                    true, true, true, "", false, true, true);

                mainGrip_.AddChild(reward);
                panels_[pwDef.ObjectType] = reward;

                // Panels start fully transparent; Show sets their opacity back to 0 and then fades
                // one panel in at linear speed 8.
                reward.Opacity = 0.0f;
                reward.DynaOpacity.InitializeLinear(8.0f, true);
            }

            mainGrip_.CreateChild("background");

            indicatorNew_ = new PulsingIndicator(this, "communicator_new", 0.0f, false); // 'new' is always shown
            mainGrip_.AddChild(indicatorNew_);

            iconCye_ = mainGrip_.CreateChild("cye_icon");
            iconChrome_ = mainGrip_.CreateChild("chrome_icon");
            iconCyeChrome_ = mainGrip_.CreateChild("chrome_&_cye_icon");

            iconCye_.Opacity = 0.0f; iconChrome_.Opacity = 0.0f; iconCyeChrome_.Opacity = 0.0f;

            // Position/rotation
            mainGrip_.DynaPosX.InitializeSpring(100.0f, 12.0f, 0.08f);
            mainGrip_.DynaPosY.InitializeSpring(130.0f, 15.0f, 0.09f);
        }

        /// <summary>
        /// Example: with rewards [A, B], the first Show displays A. Closing leaves one reward, so
        /// Show displays B. Closing again finds the list empty and returns to the Overwiew page.
        /// </summary>
        private void OnClickClose()
        {
            if (AppSession.Instance.CurrentRewards.Count == 0)
                MenuWrapper.SetActivePage(MainMenuPageId.Overwiew, MenuSoundAction.Silent);
            else
                Show(true, true);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
        }

        public override void Show(bool show, bool asPopup)
        {
            base.Show(show, asPopup);
            if (!show)
                return;

            // When the queue is empty, the panels keep their current opacity, all icons are
            // cleared and the popup still shakes.
            var pwDef = PopOneReward();
            if (pwDef != null)
            {
                foreach (var panel in panels_)
                {
                    var p = panel.Value;
                    p.Opacity = 0.0f;
                }

                var rpPanel = panels_[pwDef.ObjectType];
                // Every other panel is cleared at once, and the chosen panel rises to 1 after a
                // 0.1 delay.
                rpPanel.DynaOpacity.SetValueWithDelay(1.0f, 0.1f);
            }

            UpdateCyeChromeIcons(pwDef);

            DoShake();
        }

        /// <summary>
        /// Lights at most one icon. Among game features, only PowerShootCye, PowerShootChrome and
        /// Boost map to an icon. For other classes, only the Cye and Chrome player equipment
        /// classes do. Any other reward shows no icon.
        /// </summary>
        private void UpdateCyeChromeIcons(PowerDefinition powerDef)
        {
            iconCye_.Opacity = 0.0f; iconChrome_.Opacity = 0.0f; iconCyeChrome_.Opacity = 0.0f;

            if (powerDef == null)
                return;

            if (powerDef.ObjectClass == PowerDefinition.PowerClass.GameFeature)
            {
                if (powerDef.ObjectType == PowerDefinition.PowerType.PowerShootCye)
                {
                    iconCye_.Opacity = 1.0f; return;
                }

                if (powerDef.ObjectType == PowerDefinition.PowerType.PowerShootChrome)
                {
                    iconChrome_.Opacity = 1.0f; return;
                }

                if (powerDef.ObjectType == PowerDefinition.PowerType.Boost)
                {
                    iconCyeChrome_.Opacity = 1.0f; return;
                }
            }
            else // Cye shotgunTurret, chrome chromegun turret
            {
                if (powerDef.ObjectClass == PowerDefinition.PowerClass.EquipmentPlayerCye)
                {
                    iconCye_.Opacity = 1.0f; return;
                }

                if (powerDef.ObjectClass == PowerDefinition.PowerClass.EquipmentPlayerChrome)
                {
                    iconChrome_.Opacity = 1.0f; return;
                }

            }
        }

        private void DoShake()
        {
            // Sets a horizontal speed of 3000 to 4000, negative when Random(0, 1) returns 0 and
            // positive otherwise.
            mainGrip_.DynaPosX.SetVelocity(Functions.Random(3000.0f, 4000.0f) * (Functions.Random(0, 1) == 0 ? -1 : 1));
        }

        /// <summary>
        /// Removes rewards from the front, so they appear in the order they were added. Returns
        /// null when none are left.
        /// </summary>
        private PowerDefinition PopOneReward()
        {
            if (AppSession.Instance.CurrentRewards.Count == 0)
                return null;

            var pwDef = AppSession.Instance.CurrentRewards[0];
            AppSession.Instance.CurrentRewards.RemoveAt(0);

            return pwDef;
        }

    } // end of class MenuPageRewardPopup

} // end of namespace ZombiePlanet.UI.Stages
