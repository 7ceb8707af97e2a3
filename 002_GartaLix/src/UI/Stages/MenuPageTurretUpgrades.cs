/*
 * Chrome upgrade page: a row of weapon icons, each with a column of upgrade buttons, plus Back,
 * Buy and Reset. `InitDisplayClips` reads the player profile and builds labels, bottom buttons
 * and, for every chrome power, a background, icon, lock and inactive overlay plus one
 * `TurretUpgradeButton` per upgrade. `OnCreationCompleted` lays these out and links every upgrade
 * button into a single up/down focus chain. `OnUpdate` follows the focused upgrade button,
 * refreshes the info text and dims Buy/Reset for locked powers. Buying spends a skill point and
 * saves the profile; resetting asks for confirmation in a popup and gives the rank's points back.
 */
using System;
using System.Collections.Generic;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI;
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
	public class MenuPageTurretUpgrades : MenuPageCommon
	{
		protected override string ImagePath
		{
			get
			{
				return GlobalConfig.UI_FILE_MAIN_MENU_TURRET_UPGRADES;
			}
		}

		/// <summary>
		/// Sound id played by `PlayClickSnd`. It is empty, and so silent, until
		/// `OnCreationCompleted` sets it.
		/// </summary>
		public string SoundIdHover
		{
			get
			{
				return this.soundIdHover_;
			}
			set
			{
				this.soundIdHover_ = value;
			}
		}

		public override string CameraStateName
		{
			get
			{
				return "camera_4";
			}
		}

		/// <summary>
		/// The upgrade button that most recently had focus. It stays set when focus moves to the
		/// bottom buttons, so Buy and Reset still act on it.
		/// </summary>
		public TurretUpgradeButton CurrentButton
		{
			get
			{
				return this.butCurrentUpgrade_;
			}
		}

		/// <summary>
		/// The three info labels start empty and are filled by `UpdateTextInfo`. The skill-point
		/// text is set later, once the profile is known to exist.
		/// </summary>
		private void InitLabels(DisplayClip rootClip)
		{
			this.titleLbl_ = rootClip.CreateTextChild("title_label", MenuWrapper.GetFont(FontType.PageTitle), false);
			this.titleLbl_.Text = Helpers.GetStringtableText("upgrade_chrome_title", new string[0]);
			this.titleLbl_.TextAlignment = TextAlignment.Center;
			this.skillPointsLbl_ = rootClip.CreateTextChild("skill_point_label", MenuWrapper.GetFont(FontType.SubTitle), false);
			this.skillPointsLbl_.TextAlignment = TextAlignment.Right;
			this.infoTitleLbl_ = rootClip.CreateTextChild("title_info_label", MenuWrapper.GetFont(FontType.SubTitle), false);
			this.infoTitleLbl_.Text = string.Empty;
			this.infoSubtitleLbl_ = rootClip.CreateTextChild("subtitle_info_label", MenuWrapper.GetFont(FontType.DescriptionNormal), false);
			this.infoSubtitleLbl_.Text = string.Empty;
			this.infoContentLbl_ = rootClip.CreateTextChild("info_label", MenuWrapper.GetFont(FontType.DescriptionSmall), false);
			this.infoContentLbl_.Text = string.Empty;
		}

		private void InitStaticClips(DisplayClip rootClip)
		{
			rootClip.CreateChild("frame_top", false);
			rootClip.CreateChild("chrome", false);
			rootClip.CreateChild("upgrade_info_bg", false);
			Helpers.InitEarlyAccessStamps(rootClip);
		}

		/// <summary>
		/// All three buttons are attached to `base.RootClip`. Each click delegate forwards to the
		/// matching private handler.
		/// </summary>
		private void InitButtons(DisplayClip rootClip)
		{
			this.butBack_ = base.InitBottomButton(base.RootClip, "back_label", "back_icon", "upgrade_back", false, false, delegate(UiActionEventArgs e)
			{
				this.OnClickBackBtn();
			});
			this.butBack_.SetTextAlign(TextAlignment.Center);
			this.butBuy_ = base.InitBottomButton(base.RootClip, "status_label", "status_x_icon", "upgrade_buy", false, false, delegate(UiActionEventArgs e)
			{
				this.OnClickBuyBtn();
			});
			this.butBuy_.SetTextAlign(TextAlignment.Right);
			this.butReset_ = base.InitBottomButton(base.RootClip, "reset_label", "reset_icon", "upgrade_reset", false, false, delegate(UiActionEventArgs e)
			{
				this.OnClickResetBtn();
			});
			this.butReset_.SetTextAlign(TextAlignment.Right);
		}

		/// <summary>
		/// Walks the configured power definitions in list order and handles only those of class
		/// `EquipmentPlayerChrome`. Each one becomes a weapon column numbered from 1. A power whose
		/// status is `NotAvailable` shows its lock and inactive overlay and hides its icon;
		/// otherwise the reverse.
		/// </summary>
		private void InitUpgradeButtons(DisplayClip rootClip)
		{
			// Without a profile none of the dictionaries are created. `OnCreationCompleted`
			// returns before touching them in that case.
			if (this.playerProfile_ == null)
			{
				return;
			}
			this.upgradeListGrip_ = rootClip.CreateChild(null, false);
			this.upgradeList_ = new Dictionary<PowerDefinition.PowerType, Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>>();
			this.weaponListGrip_ = rootClip.CreateChild(null, false);
			this.weaponList_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();
			this.iconList_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();
			this.lockList_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();
			this.inactiveList_ = new Dictionary<PowerDefinition.PowerType, DisplayClip>();
			int weaponIndex = 1;
			using (List<PowerDefinition>.Enumerator powerEnumerator = GameModel.ConfigRaw.PowerDefinitions.GetEnumerator())
			{
				while (powerEnumerator.MoveNext())
				{
					PowerDefinition powerDefinition = powerEnumerator.Current;
					if (powerDefinition.ObjectClass == PowerDefinition.PowerClass.EquipmentPlayerChrome)
					{
						PowerInfo powerInfo = this.playerProfile_.FindPowerInfoForPowerDef(powerDefinition);
						bool notAvailable = powerInfo.Status == PowerInfo.InfoStatus.NotAvailable;
						DisplayClip weaponBackground = this.weaponListGrip_.CreateChild("weapon_background_" + weaponIndex, true);
						this.weaponList_.Add(powerDefinition.ObjectType, weaponBackground);
						DisplayClip icon = weaponBackground.CreateChild(powerDefinition.ObjectType.ToString(), true);
						icon.Opacity = (notAvailable ? 0f : 1f);
						this.iconList_.Add(powerDefinition.ObjectType, icon);
						DisplayClip lockIcon = weaponBackground.CreateChild("lock_icon", true);
						lockIcon.Opacity = (notAvailable ? 1f : 0f);
						this.lockList_.Add(powerDefinition.ObjectType, lockIcon);
						DisplayClip inactiveUpgrades = weaponBackground.CreateChild("inactive_upgrades", true);
						inactiveUpgrades.Opacity = (notAvailable ? 1f : 0f);
						this.inactiveList_.Add(powerDefinition.ObjectType, inactiveUpgrades);
						Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton> upgradeButtons = new Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>();
						int upgradeIndex = 1;
						using (List<UpgradeInfo>.Enumerator upgradeEnumerator = powerInfo.UpgradeInfoSet.GetEnumerator())
						{
							while (upgradeEnumerator.MoveNext())
							{
								UpgradeInfo info = upgradeEnumerator.Current;
								// Clip names come from the two 1-based counters. For weapon 2,
								// upgrade 3 they are "button_2_3", "selector_3" and "SP_<type>_3".
								TurretUpgradeButton turretUpgradeButton = new TurretUpgradeButton(this, info, "button_" + weaponIndex + "_" + upgradeIndex, "selector_" + upgradeIndex, string.Concat(new object[]
								{
									"SP_",
									powerDefinition.ObjectType,
									"_",
									upgradeIndex
								}), MenuWrapper.GetFont(FontType.DescriptionSmall));
								// The locked flag later drives the dimming of Buy/Reset in
								// `OnUpdate` and makes `OnClickBuyBtn` return early.
								turretUpgradeButton.SetUpgradeLocked(powerInfo.Status == PowerInfo.InfoStatus.NotAvailable);
								turretUpgradeButton.OnClick = delegate(UiActionEventArgs e)
								{
									this.OnClickUpgradeBtn();
								};
								this.upgradeListGrip_.AddChild(turretUpgradeButton);
								upgradeButtons.Add(info.Type, turretUpgradeButton);
								upgradeIndex++;
							}
						}
						// Each power must have exactly `chromeUpgradeTypesNumber_` upgrades (3).
						// Any other count sets `wrongConf_`, and `OnCreationCompleted` then skips
						// all layout and focus linking.
						if (upgradeButtons.Count != MenuPageTurretUpgrades.chromeUpgradeTypesNumber_)
						{
							Console.WriteLine(string.Concat(new object[]
							{
								"WARNING: ",
								powerDefinition.ObjectType,
								" has wrong update number: ",
								upgradeButtons.Count
							}));
							this.wrongConf_ = true;
						}
						this.upgradeList_.Add(powerDefinition.ObjectType, upgradeButtons);
						weaponIndex++;
					}
				}
			}
		}

		/// <summary>
		/// The profile has to be read first because `InitUpgradeButtons` uses it. A missing profile
		/// is only logged, and the static parts of the page are still built.
		/// </summary>
		protected override void InitDisplayClips(DisplayClip rootClip)
		{
			base.InitDisplayClips(rootClip);
			this.playerProfile_ = Helpers.GetCurrentPlayerProfile();
			if (this.playerProfile_ == null)
			{
				Console.WriteLine("NO PLAYER PROFILE!");
			}
			this.InitStaticClips(rootClip);
			this.InitButtons(rootClip);
			this.InitLabels(rootClip);
			this.InitUpgradeButtons(rootClip);
		}

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();
			// The back and action-button handlers are wired before the early returns, so Back and
			// Reset input still work without a profile or with a bad configuration.
			base.InputMgr.HandlerClickedBack = this.butBack_.OnClick;
			base.InputMgr.SetDefaultInteractiveItem(this.butBack_);
			base.InputMgr.HandlerClickedActionButton = this.butReset_.OnClick;
			if (this.playerProfile_ == null)
			{
				return;
			}
			if (this.wrongConf_)
			{
				Console.WriteLine("Wrong upgrade configuration - button rearrangement not possible");
				return;
			}
			// Each weapon background is anchored left/bottom and its three overlays are reset to
			// its origin. The inactive overlay is then moved right by 540 and down the Y axis by
			// 6.
			using (Dictionary<PowerDefinition.PowerType, DisplayClip>.Enumerator weaponEnumerator = this.weaponList_.GetEnumerator())
			{
				while (weaponEnumerator.MoveNext())
				{
					KeyValuePair<PowerDefinition.PowerType, DisplayClip> weapon = weaponEnumerator.Current;
					weapon.Value.SetHorizontalAlign(DisplayClip.HorizontalAlign.Left);
					weapon.Value.SetVerticalAlign(DisplayClip.VerticalAlign.Bottom);
					this.iconList_[weapon.Key].PosX = 0f;
					this.iconList_[weapon.Key].PosY = 0f;
					this.lockList_[weapon.Key].PosX = 0f;
					this.lockList_[weapon.Key].PosY = 0f;
					this.inactiveList_[weapon.Key].PosX = 0f;
					this.inactiveList_[weapon.Key].PosY = 0f;
					this.inactiveList_[weapon.Key].PosX = this.inactiveList_[weapon.Key].PosX + MenuPageTurretUpgrades.startingUpgradePosX_;
					this.inactiveList_[weapon.Key].PosY = this.inactiveList_[weapon.Key].PosY + MenuPageTurretUpgrades.inactiveOffsetPosY_;
				}
			}
			List<TurretUpgradeButton> upgradeButtons = new List<TurretUpgradeButton>();
			// Buttons are positioned relative to their weapon background. X = weapon X + 540 and Y
			// = weapon Y − 30 + row × 35, so rows 0, 1 and 2 sit at offsets −30, 5 and 40. `row`
			// restarts at 0 for every weapon.
			foreach (KeyValuePair<PowerDefinition.PowerType, Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>> weaponUpgrades in this.upgradeList_)
			{
				int row = 0;
				foreach (KeyValuePair<PowerDefinition.PowerUpgradeType, TurretUpgradeButton> upgrade in weaponUpgrades.Value)
				{
					upgrade.Value.PosX = this.weaponList_[weaponUpgrades.Key].PosX + MenuPageTurretUpgrades.startingUpgradePosX_;
					upgrade.Value.UpdateClipsPositionX(MenuPageTurretUpgrades.startingUpgradePosX_);
					upgrade.Value.PosY = this.weaponList_[weaponUpgrades.Key].PosY + MenuPageTurretUpgrades.startingUpgradePosY_ + row * MenuPageTurretUpgrades.upgradeButtonsOffsetY_;
					upgrade.Value.UpdateClipsPositionY(MenuPageTurretUpgrades.startingUpgradePosY_ + row * MenuPageTurretUpgrades.upgradeButtonsOffsetY_);
					row++;
					upgradeButtons.Add(upgrade.Value);
				}
			}
			// Builds one linear chain across all weapons. The last button of one weapon links down
			// to the first button of the next. The first button has no up neighbour and the last
			// has no down neighbour.
			for (int i = 0; i < upgradeButtons.Count; i++)
			{
				if (i > 0)
				{
					upgradeButtons[i].FocusSiblingUp = upgradeButtons[i - 1];
				}
				if (i < upgradeButtons.Count - 1)
				{
					upgradeButtons[i].FocusSiblingDown = upgradeButtons[i + 1];
				}
			}
			this.soundIdHover_ = "default_button_hover";
			this.skillPointsLbl_.Text = Helpers.GetStringtableText("upgrade_sp", new string[]
			{
				this.playerProfile_.ChromeSkillPoints.ToString()
			});
			// The first upgrade button becomes both the default and the focused item, so
			// `OnUpdate` picks it up as current on the first frame.
			base.InputMgr.SetDefaultInteractiveItem(upgradeButtons[0]);
			base.InputMgr.SetFocusedItem(upgradeButtons[0]);
			base.InputMgr.InitAdditionalHandlersForUpgrades();
		}

		/// <summary>
		/// Runs every frame. When the focused item is an upgrade button, `UpdateUpgradeInfo` is
		/// called before `butCurrentUpgrade_` is reassigned, because that method does nothing when
		/// given the current button. Doing it in the other order would leave the info text stale.
		/// </summary>
		public override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);
			if (this.butCurrentUpgrade_ != null)
			{
				this.butCurrentUpgrade_.ShowHighlight(true);
			}
			TurretUpgradeButton turretUpgradeButton = base.InputMgr.GetFocusedItem() as TurretUpgradeButton;
			if (turretUpgradeButton != null)
			{
				if (this.butCurrentUpgrade_ != null)
				{
					this.butCurrentUpgrade_.ShowHighlight(false);
				}
				this.UpdateUpgradeInfo(turretUpgradeButton);
				this.butCurrentUpgrade_ = turretUpgradeButton;
				this.butCurrentUpgrade_.ShowHighlight(true);
			}
			if (this.butCurrentUpgrade_ != null)
			{
				this.butCurrentUpgrade_.ShowHighlight(true);
				// A locked current upgrade shows Buy and Reset at half opacity and disables them.
				// This is re-evaluated every frame.
				this.butBuy_.Opacity = (this.butCurrentUpgrade_.UpgradeLocked ? 0.5f : 1f);
				this.butBuy_.SetEnable(!this.butCurrentUpgrade_.UpgradeLocked);
				this.butReset_.Opacity = (this.butCurrentUpgrade_.UpgradeLocked ? 0.5f : 1f);
				this.butReset_.SetEnable(!this.butCurrentUpgrade_.UpgradeLocked);
			}
		}

		/// <summary>
		/// Rebuilds the info text only when the button changes. A null button clears all three
		/// labels. Otherwise it searches the nested dictionaries for the button to recover its
		/// power type and upgrade type keys.
		/// </summary>
		internal void UpdateUpgradeInfo(TurretUpgradeButton button)
		{
			if (this.butCurrentUpgrade_ == button)
			{
				return;
			}
			if (button == null)
			{
				this.infoTitleLbl_.Text = string.Empty;
				this.infoSubtitleLbl_.Text = string.Empty;
				this.infoContentLbl_.Text = string.Empty;
				return;
			}
			foreach (KeyValuePair<PowerDefinition.PowerType, Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>> weaponUpgrades in this.upgradeList_)
			{
				foreach (KeyValuePair<PowerDefinition.PowerUpgradeType, TurretUpgradeButton> upgrade in weaponUpgrades.Value)
				{
					if (upgrade.Value == button)
					{
						this.UpdateTextInfo(weaponUpgrades.Key, upgrade.Key);
					}
				}
			}
		}

		/// <summary>
		/// Shows the upgrade's step as a percentage and the total after the current rank. For
		/// example, ParamValue −0.05 at rank 2 gives `current` "5" and `newValue` 100 + 10 = "110".
		/// A missing upgrade info counts as rank 0, and a missing definition gives "0" and "100".
		/// `Math.Abs` shows negative parameters as positive percentages.
		/// </summary>
		private void UpdateTextInfo(PowerDefinition.PowerType powType, PowerDefinition.PowerUpgradeType upType)
		{
			PowerInfo powerInfo = this.playerProfile_.FindPowerInfoByType(powType);
			UpgradeInfo upgradeInfoByType = (powerInfo != null) ? powerInfo.GetUpgradeInfoByType(upType) : null;
			int rank = (upgradeInfoByType != null) ? upgradeInfoByType.Rank : 0;
			PowerUpgradeDefinition powerUpgradeDefinition = GameModel.FindPowerUpgradeDefinition(powType, upType);
			float percent = (powerUpgradeDefinition != null) ? Math.Abs(powerUpgradeDefinition.ParamValue) : 0f;
			percent *= 100f;
			string current = percent.ToString();
			percent *= rank;
			string newValue = (100f + percent).ToString();
			// String-table keys are built from the enum names, for example "power_name_" + the
			// power type.
			this.infoTitleLbl_.Text = Helpers.GetStringtableText("power_name_" + powType, new string[0]);
			this.infoSubtitleLbl_.Text = Helpers.GetStringtableText("upgrade_subinfo_" + upType, new string[0]);
			this.infoContentLbl_.Text = Helpers.GetStringtableText("chrome_upgrade_info_" + upType, new string[]
			{
				current
			}) + Helpers.EOL + Helpers.GetStringtableText("common_upgrade_level_Info", new string[]
			{
				newValue
			});
			this.infoTitleLbl_.TextAlignment = TextAlignment.Left;
			this.infoSubtitleLbl_.TextAlignment = TextAlignment.Left;
			this.infoContentLbl_.TextAlignment = TextAlignment.Left;
		}

		private void PlayClickSnd()
		{
			if (!string.IsNullOrEmpty(this.soundIdHover_))
			{
				base.PlaySound(this.soundIdHover_);
			}
		}

		private void OnClickBackBtn()
		{
			MenuWrapper.SetActivePage(MainMenuPageId.Overwiew, MenuSoundAction.Leave);
			this.PlayClickSnd();
		}

		/// <summary>
		/// Buying needs a current, unlocked button, spendable chrome skill points and a rank below
		/// `TURRET_UPGRADE_LIMIT`. When these checks fail after the first two guards, no purchase
		/// happens but the click sound still plays.
		/// </summary>
		private void OnClickBuyBtn()
		{
			if (this.butCurrentUpgrade_ == null)
			{
				return;
			}
			if (this.butCurrentUpgrade_.UpgradeLocked)
			{
				return;
			}
			if (this.playerProfile_.CanSpendSkillPoints(true) && this.butCurrentUpgrade_.Info.Rank < GlobalConfig.TURRET_UPGRADE_LIMIT)
			{
				this.butCurrentUpgrade_.Upgrade();
				this.playerProfile_.SpendSkillPoints(true);
				// The profile is saved straight after the upgrade and the point spend, so the
				// purchase is stored at once.
				this.playerProfile_.SaveData();
				this.skillPointsLbl_.Text = Helpers.GetStringtableText("upgrade_sp", new string[]
				{
					this.playerProfile_.ChromeSkillPoints.ToString()
				});
				// `UpdateUpgradeInfo` can't be used here because it returns early for the current
				// button, so the keys are looked up directly.
				foreach (KeyValuePair<PowerDefinition.PowerType, Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>> weaponUpgrades in this.upgradeList_)
				{
					foreach (KeyValuePair<PowerDefinition.PowerUpgradeType, TurretUpgradeButton> upgrade in weaponUpgrades.Value)
					{
						if (upgrade.Value == this.butCurrentUpgrade_)
						{
							this.UpdateTextInfo(weaponUpgrades.Key, upgrade.Key);
						}
					}
				}
			}
			this.PlayClickSnd();
		}

		/// <summary>
		/// In any input mode other than Mouse, activating an upgrade button buys it immediately. A
		/// mouse click only highlights it, and selection then follows focus in `OnUpdate`.
		/// </summary>
		private void OnClickUpgradeBtn()
		{
			if (base.InputMgr.GetInputMode() != InputHandlerUi.InputMode.Mouse)
			{
				this.OnClickBuyBtn();
				return;
			}
			this.butCurrentUpgrade_.ShowHighlight(true);
		}

		/// <summary>
		/// Reset goes through a confirmation popup. Yes runs `DoActionReset`, which closes the
		/// popup itself; No only closes the popup.
		/// </summary>
		private void OnClickResetBtn()
		{
			if (this.butCurrentUpgrade_ == null)
			{
				return;
			}
			MenuWrapper.ShowPopupRus(Helpers.GetStringtableText("upgrade_rus_message", new string[0]), delegate(UiActionEventArgs e)
			{
				this.DoActionReset();
			}, delegate(UiActionEventArgs e)
			{
				MenuWrapper.CloseLastPopup();
			});
		}

		/// <summary>
		/// The rank is read before `Reset()` so that `RestoreSkillPoints` gets back the number of
		/// points the upgrade held before the reset. The profile is then saved and the text
		/// refreshed the same way as after a purchase.
		/// </summary>
		private void DoActionReset()
		{
			int rank = this.butCurrentUpgrade_.Info.Rank;
			this.butCurrentUpgrade_.Reset();
			this.playerProfile_.RestoreSkillPoints(rank, true);
			this.playerProfile_.SaveData();
			this.skillPointsLbl_.Text = Helpers.GetStringtableText("upgrade_sp", new string[]
			{
				this.playerProfile_.ChromeSkillPoints.ToString()
			});
			foreach (KeyValuePair<PowerDefinition.PowerType, Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>> weaponUpgrades in this.upgradeList_)
			{
				foreach (KeyValuePair<PowerDefinition.PowerUpgradeType, TurretUpgradeButton> upgrade in weaponUpgrades.Value)
				{
					if (upgrade.Value == this.butCurrentUpgrade_)
					{
						this.UpdateTextInfo(weaponUpgrades.Key, upgrade.Key);
					}
				}
			}
			this.PlayClickSnd();
			MenuWrapper.CloseLastPopup();
		}

		/// <summary>
		/// Upgrade count every chrome power must have; `InitUpgradeButtons` compares against it.
		/// </summary>
		public static readonly int chromeUpgradeTypesNumber_ = 3;

		/// <summary>
		/// Layout offsets in reference-screen units, applied relative to each weapon background in
		/// `OnCreationCompleted`.
		/// </summary>
		public static readonly float startingUpgradePosY_ = -30f;

		public static readonly float startingUpgradePosX_ = 540f;

		public static readonly float upgradeButtonsOffsetY_ = 35f;

		public static readonly float inactiveOffsetPosX_ = 545f;

		public static readonly float inactiveOffsetPosY_ = 6f;

		private PlayerProfile playerProfile_;

		private PushButton butBack_;

		private PushButton butBuy_;

		private PushButton butReset_;

		private string soundIdHover_ = string.Empty;

		/// <summary>
		/// Written only by `OnUpdate`. It is null until an upgrade button first gets focus, and Buy
		/// and Reset do nothing while it is null.
		/// </summary>
		private TurretUpgradeButton butCurrentUpgrade_;

		private DisplayClip weaponListGrip_;

		/// <summary>
		/// Weapon backgrounds keyed by power type. The keys match those of `iconList_`,
		/// `lockList_`, `inactiveList_` and `upgradeList_`, which are all filled in the same loop.
		/// </summary>
		private Dictionary<PowerDefinition.PowerType, GartaLix.ObjectSystem.UI.Generic.Components.DisplayClip> weaponList_;

		private Dictionary<PowerDefinition.PowerType, DisplayClip> iconList_;

		private Dictionary<PowerDefinition.PowerType, DisplayClip> lockList_;

		private Dictionary<PowerDefinition.PowerType, DisplayClip> inactiveList_;

		private DisplayClip upgradeListGrip_;

		/// <summary>
		/// Maps each power type to its buttons keyed by upgrade type. It is the only way to get
		/// from a button back to the type pair that `UpdateTextInfo` needs.
		/// </summary>
		private Dictionary<PowerDefinition.PowerType, Dictionary<PowerDefinition.PowerUpgradeType, TurretUpgradeButton>> upgradeList_;

		/// <summary>
		/// Set when any power's upgrade count differs from `chromeUpgradeTypesNumber_`. Once set,
		/// layout, focus links and the skill-point label are skipped.
		/// </summary>
		private bool wrongConf_;

		private TextClip titleLbl_;

		private TextClip skillPointsLbl_;

		private TextClip infoTitleLbl_;

		private TextClip infoSubtitleLbl_;

		private TextClip infoContentLbl_;
	}
}
