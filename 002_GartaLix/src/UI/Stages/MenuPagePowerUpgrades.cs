/*
 * Builds Cye's upgrade page and runs its buy and reset flow. InitDisplayClips loads the current
 * player profile and creates frame art, the back, buy and reset buttons, the labels and the
 * upgrade rows: one row for each power of class EquipmentPlayerCye that the profile has info for,
 * with one PowerUpgradeButton per upgrade. OnCreationCompleted lays the rows out as a grid and
 * links focus between neighbours. OnUpdate then tracks the focused upgrade button every frame,
 * fills the info labels for it, highlights it, and enables Buy and Reset only while it is
 * unlocked. Buying spends skill points and raises the rank; resetting, after a confirmation popup,
 * passes the rank back to the profile as skill points. Both save the profile.
 */
using System;
using System.Collections.Generic;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.Utils;
using Engine.Framework;
using GartaLix.ObjectSystem.GameData;
using GartaLix.UI.Components;
using Engine.Graphics;

namespace GartaLix.UI.Stages
{
    /// <summary>
    /// Cye's skill page: one row of upgrade buttons per Cye power, bought with Cye's skill points.
    /// The Cye counterpart of MenuPageTurretUpgrades.
    /// </summary>
    public class MenuPagePowerUpgrades : MenuPageCommon
    {
        /// <summary>
        /// Grid origin and spacing: column c of row r sits at (-300 + 150c, -200 + 90r), so row 1,
        /// column 2 is at (0, -110).
        /// </summary>
        public static readonly float startingUpgradePosX_ = -300f;
        public static readonly float startingUpgradePosY_ = -200f;
        public static readonly float upgradeButtonsOffsetX_ = 150f;
        public static readonly float upgradeButtonsOffsetY_ = 90f;

        protected override string ImagePath { get { return GlobalConfig.UI_FILE_MAIN_MENU_POWER_UPGRADES; } }
        public override string CameraStateName { get { return "camera_4"; } }

        private PlayerProfile playerProfile_;

        private SlideButton butBack_;
        private SlideButton butBuy_;
        private SlideButton butReset_;

        private const string soundIdHover_ = "default_button_hover";

        /// <summary>
        /// The last upgrade button that had focus. It stays set when focus moves to Back, Buy or
        /// Reset, which is how those buttons know which upgrade to act on.
        /// </summary>
        private PowerUpgradeButton butCurrentUpgrade_;

        /// <summary>
        /// Rows are kept in PowerDefinitions order and only non-empty rows are added, so [r][0]
        /// always exists.
        /// </summary>
        private List<List<PowerUpgradeButton>> upgradeRows_ = new List<List<PowerUpgradeButton>>();
        /// <summary>
        /// Each button's power type, needed to find its upgrade definition and to build its text
        /// keys.
        /// </summary>
        private Dictionary<PowerUpgradeButton, PowerDefinition.PowerType> upgradePowers_ = new Dictionary<PowerUpgradeButton, PowerDefinition.PowerType>();

        private TextClip titleLbl_;
        private TextClip skillPointsLbl_;
        private TextClip infoTitleLbl_;
        private TextClip infoSubtitleLbl_;
        private TextClip infoContentLbl_;

        private void InitStaticClips(DisplayClip rootClip)
        {
            rootClip.CreateChild("frame_top", false);
            rootClip.CreateChild("cye", false);
            rootClip.CreateChild("upgrade_info_bg", false);
            Helpers.InitEarlyAccessStamps(rootClip);
        }

        private void InitLabels(DisplayClip rootClip)
        {
            titleLbl_ = rootClip.CreateTextChild("title_label", MenuWrapper.GetFont(FontType.PageTitle), false);
            titleLbl_.Text = Helpers.GetStringtableText("upgrade_cye_title");
            titleLbl_.TextAlignment = TextAlignment.Center;
            skillPointsLbl_ = rootClip.CreateTextChild("skill_point_label", MenuWrapper.GetFont(FontType.SubTitle), false);
            skillPointsLbl_.TextAlignment = TextAlignment.Right;
            infoTitleLbl_ = rootClip.CreateTextChild("title_info_label", MenuWrapper.GetFont(FontType.SubTitle), false);
            // The info labels start empty and are filled by UpdateTextInfo once an upgrade button
            // gets focus.
            infoTitleLbl_.Text = string.Empty;
            infoSubtitleLbl_ = rootClip.CreateTextChild("subtitle_info_label", MenuWrapper.GetFont(FontType.DescriptionNormal), false);
            infoSubtitleLbl_.Text = string.Empty;
            infoContentLbl_ = rootClip.CreateTextChild("info_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);
            infoContentLbl_.Text = string.Empty;
        }

        private void InitButtons(DisplayClip rootClip)
        {
            butBack_ = InitBottomButton(RootClip, "back_label", "back_icon", "upgrade_back", false, false,
                                (UiActionEventArgs e) => { OnClickBackBtn(); });
            butBack_.SetTextAlign(TextAlignment.Center);
            butBuy_ = InitBottomButton(RootClip, "status_label", "status_x_icon", "upgrade_buy", false, false,
                                (UiActionEventArgs e) => { OnClickBuyBtn(); });
            butBuy_.SetTextAlign(TextAlignment.Right);
            butReset_ = InitBottomButton(RootClip, "reset_label", "reset_icon", "upgrade_reset", false, false,
                                (UiActionEventArgs e) => { OnClickResetBtn(); });
            butReset_.SetTextAlign(TextAlignment.Right);
        }

        private void InitUpgradeButtons(DisplayClip rootClip)
        {
            // Without a profile the page gets no upgrade buttons, so butCurrentUpgrade_ stays null
            // and the buy and reset handlers return before touching the profile.
            if (playerProfile_ == null)
                return;

            DisplayClip upgradeListGrip = rootClip.CreateChild(null, false);

            foreach (PowerDefinition powerDefinition in GameModel.ConfigRaw.PowerDefinitions)
            {
                // Powers of any other class are skipped, as are powers the profile has no
                // PowerInfo for.
                if (powerDefinition.ObjectClass != PowerDefinition.PowerClass.EquipmentPlayerCye)
                    continue;

                PowerInfo powerInfo = playerProfile_.FindPowerInfoForPowerDef(powerDefinition);
                if (powerInfo == null)
                    continue;

                // The lock state is per power: every button in the row gets the same value, locked
                // unless the status is Available.
                bool locked = powerInfo.Status != PowerInfo.InfoStatus.Available;

                List<PowerUpgradeButton> row = new List<PowerUpgradeButton>();
                foreach (UpgradeInfo info in powerInfo.UpgradeInfoSet)
                {
                    PowerUpgradeButton button = new PowerUpgradeButton(this, info);
                    button.SetUpgradeLocked(locked);
                    button.OnClick = (UiActionEventArgs e) => { OnClickUpgradeBtn(); };
                    upgradeListGrip.AddChild(button);

                    row.Add(button);
                    // Dictionary.Add throws on a repeated key, which cannot happen here since each
                    // button is newly created.
                    upgradePowers_.Add(button, powerDefinition.ObjectType);
                }

                if (row.Count > 0)
                    upgradeRows_.Add(row);
            }
        }

        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            // This must run before InitUpgradeButtons, which reads the profile. A null profile is
            // only logged, and the page then builds without upgrade rows.
            playerProfile_ = Helpers.GetCurrentPlayerProfile();
            if (playerProfile_ == null)
                Console.WriteLine("NO PLAYER PROFILE!");

            InitStaticClips(rootClip);
            InitButtons(rootClip);
            InitLabels(rootClip);
            InitUpgradeButtons(rootClip);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            // The back input acts like the back button, and the action button goes to the reset
            // handler.
            InputMgr.HandlerClickedBack = butBack_.OnClick;
            // Back stays the default item only if there are no rows; otherwise the block below
            // replaces it with the first upgrade button.
            InputMgr.SetDefaultInteractiveItem(butBack_);
            InputMgr.HandlerClickedActionButton = butReset_.OnClick;

            if (playerProfile_ != null)
                RefreshSkillPoints();

            // a grid: a row per power, a column per upgrade
            for (int r = 0; r < upgradeRows_.Count; r++)
            {
                List<PowerUpgradeButton> row = upgradeRows_[r];
                for (int c = 0; c < row.Count; c++)
                {
                    PowerUpgradeButton button = row[c];
                    button.PosX = startingUpgradePosX_ + c * upgradeButtonsOffsetX_;
                    button.PosY = startingUpgradePosY_ + r * upgradeButtonsOffsetY_;

                    // Left and Right stop at the ends of a row; focus does not wrap around.
                    if (c > 0)
                        button.FocusSiblingLeft = row[c - 1];
                    if (c < row.Count - 1)
                        button.FocusSiblingRight = row[c + 1];
                    // Up and Down clamp the column to the neighbour row's last index: from column
                    // 4 into a row of 2 buttons, focus goes to column 1.
                    if (r > 0)
                        button.FocusSiblingUp = upgradeRows_[r - 1][Math.Min(c, upgradeRows_[r - 1].Count - 1)];
                    if (r < upgradeRows_.Count - 1)
                        button.FocusSiblingDown = upgradeRows_[r + 1][Math.Min(c, upgradeRows_[r + 1].Count - 1)];
                }
            }

            if (upgradeRows_.Count > 0)
            {
                InputMgr.SetDefaultInteractiveItem(upgradeRows_[0][0]);
                InputMgr.SetFocusedItem(upgradeRows_[0][0]);
            }
            InputMgr.InitAdditionalHandlersForUpgrades();
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // A focused item that isn't an upgrade button gives null here and leaves
            // butCurrentUpgrade_ unchanged.
            PowerUpgradeButton focusedButton = InputMgr.GetFocusedItem() as PowerUpgradeButton;
            if (focusedButton != null && focusedButton != butCurrentUpgrade_)
            {
                if (butCurrentUpgrade_ != null)
                    butCurrentUpgrade_.ShowHighlight(false);

                // The info text is refreshed only when focus changes to a different upgrade
                // button, not every frame.
                UpdateTextInfo(focusedButton);
                butCurrentUpgrade_ = focusedButton;
            }

            if (butCurrentUpgrade_ != null)
            {
                // Runs every frame: a locked upgrade shows Buy and Reset at half opacity and
                // disabled, an unlocked one at full opacity and enabled.
                butCurrentUpgrade_.ShowHighlight(true);
                butBuy_.Opacity = butCurrentUpgrade_.UpgradeLocked ? 0.5f : 1f;
                butBuy_.SetEnable(!butCurrentUpgrade_.UpgradeLocked);
                butReset_.Opacity = butCurrentUpgrade_.UpgradeLocked ? 0.5f : 1f;
                butReset_.SetEnable(!butCurrentUpgrade_.UpgradeLocked);
            }
        }

        private void RefreshSkillPoints()
        {
            skillPointsLbl_.Text = Helpers.GetStringtableText("upgrade_sp", playerProfile_.CyeSkillPoints.ToString());
        }

        private void UpdateTextInfo(PowerUpgradeButton button)
        {
            PowerDefinition.PowerType powType = upgradePowers_[button];
            PowerDefinition.PowerUpgradeType upType = button.Info.Type;

            PowerUpgradeDefinition powerUpgradeDefinition = GameModel.FindPowerUpgradeDefinition(powType, upType);
            // ParamValue is shown as a percentage step: a ParamValue of -0.25 gives a step of 25,
            // and at rank 3 newValue is 100 + 25 × 3 = 175. A missing definition gives 0 and
            // "100".
            float step = (powerUpgradeDefinition != null) ? Math.Abs(powerUpgradeDefinition.ParamValue) * 100f : 0f;
            // ToString uses the current culture, so a fractional value may print with a comma.
            string current = step.ToString();
            string newValue = (100f + step * button.Info.Rank).ToString();

            // Text keys are built from enum names, for example "power_name_" followed by the power
            // type's name.
            infoTitleLbl_.Text = Helpers.GetStringtableText("power_name_" + powType);
            infoSubtitleLbl_.Text = Helpers.GetStringtableText("upgrade_subinfo_" + upType);
            infoContentLbl_.Text = Helpers.GetStringtableText("cye_upgrade_info_" + upType, current)
                + Helpers.EOL + Helpers.GetStringtableText("common_upgrade_level_Info", newValue);
            infoTitleLbl_.TextAlignment = TextAlignment.Left;
            infoSubtitleLbl_.TextAlignment = TextAlignment.Left;
            infoContentLbl_.TextAlignment = TextAlignment.Left;
        }

        private void PlayClickSnd()
        {
            PlaySound(soundIdHover_);
        }

        private void OnClickBackBtn()
        {
            MenuWrapper.SetActivePage(MainMenuPageId.Overwiew, MenuSoundAction.Leave);
            PlayClickSnd();
        }

        private void OnClickBuyBtn()
        {
            // A missing or locked upgrade ends here, before the profile is touched and without the
            // click sound.
            if (butCurrentUpgrade_ == null || butCurrentUpgrade_.UpgradeLocked)
                return;

            // Both the profile's spend check and the rank cap must pass. If either fails nothing
            // changes, but the click sound still plays below.
            if (playerProfile_.CanSpendSkillPoints(false) && butCurrentUpgrade_.Info.Rank < GlobalConfig.POWER_UPGRADE_LIMIT)
            {
                butCurrentUpgrade_.Upgrade();
                playerProfile_.SpendSkillPoints(false);
                // SaveData comes after both Upgrade and SpendSkillPoints, so the save follows both
                // changes; the labels are refreshed afterwards.
                playerProfile_.SaveData();
                RefreshSkillPoints();
                UpdateTextInfo(butCurrentUpgrade_);
            }
            PlayClickSnd();
        }

        private void OnClickUpgradeBtn()
        {
            // With keyboard or pad, activating an upgrade button buys it directly. With the mouse,
            // a click only highlights the current button, and buying goes through Buy.
            if (InputMgr.GetInputMode() != InputHandlerUi.InputMode.Mouse)
            {
                OnClickBuyBtn();
                return;
            }
            if (butCurrentUpgrade_ != null)
                butCurrentUpgrade_.ShowHighlight(true);
        }

        private void OnClickResetBtn()
        {
            if (butCurrentUpgrade_ == null || butCurrentUpgrade_.UpgradeLocked)
                return;

            // The first callback confirms and resets; the second only closes the popup.
            MenuWrapper.ShowPopupRus(Helpers.GetStringtableText("upgrade_rus_message"),
                (UiActionEventArgs e) => { DoActionReset(); },
                (UiActionEventArgs e) => { MenuWrapper.CloseLastPopup(); });
        }

        private void DoActionReset()
        {
            // The rank is read before Reset, so RestoreSkillPoints gets the rank being undone:
            // rank 3 passes 3.
            int rank = butCurrentUpgrade_.Info.Rank;
            butCurrentUpgrade_.Reset();
            playerProfile_.RestoreSkillPoints(rank, false);
            playerProfile_.SaveData();
            RefreshSkillPoints();
            UpdateTextInfo(butCurrentUpgrade_);
            PlayClickSnd();
            // The popup is closed last, after the profile is saved and the labels are refreshed.
            MenuWrapper.CloseLastPopup();
        }
    }
}
