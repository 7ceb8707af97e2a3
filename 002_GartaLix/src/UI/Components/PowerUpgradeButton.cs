/*
 * Draws one slot on the power-upgrade page: a background, hover and selection frames, an icon
 * picked by the upgrade's Type, a locked overlay and a row of rank pips. Each pip position has an
 * active and an inactive clip, and a refresh makes one of each pair opaque according to
 * upgradeInfo_.Rank. OnCreationCompleted lays out the pips from the background's geometry. Upgrade
 * and Reset rewrite Rank on the UpgradeInfo passed in and then refresh the pips. A HitTestArea
 * over the slot supplies hover and click, and the focus state decides when the hover sound plays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;

using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Input;
using Engine.Audio;
using Engine.Physics;

using GartaLix;
using GartaLix.UI.Stages;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.UI.Components
{
    public class PowerUpgradeButton : InteractiveClip
    {
        /// <summary>
        /// Pip spacing from the background's left and bottom edges. Pip i sits at left + 16 * (i +
        /// 1), so with a 100-wide slot centred at 0 the first three pips land at x = -34, -18 and
        /// -2.
        /// </summary>
        static public readonly float spChunkOffsetX_ = 16.0f;
        static public readonly float spChunkOffsetY_ = 20.0f;

        #region Private data members
        MenuPagePowerUpgrades parentPage_ = null;

        DisplayClip selectorClip_ = null;
        DisplayClip selectorClipHover_ = null;
		DisplayClip backgroundClip_ = null;
		DisplayClip inactiveClip_ = null;
        DisplayClip upgradeIconClip_ = null;
        /// <summary>
        /// Both lists get POWER_UPGRADE_LIMIT entries in the constructor and are indexed by pip
        /// position.
        /// </summary>
        List<DisplayClip> activeSpClips_ = null;
        List<DisplayClip> inactiveSpClips_ = null;

		HitTestArea hitArea_ = null;

		/// <summary>
		/// Single click delegate shared by the OnClick property, which overwrites it, and the
		/// onClick_ event, which combines into it.
		/// </summary>
		UiActionEventHandler ae = null;

        /// <summary>
        /// Add and remove are marked Synchronized, so each runs under a lock on this instance.
        /// </summary>
        event UiActionEventHandler onClick_
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ae += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ae -= value;
            }
        }

        bool hoverEnabled_ = false;
        UpgradeInfo upgradeInfo_ = null;

        bool upgradeLocked_ = false;

		/// <summary>
		/// Set when focus is entered and cleared in Update once focus is gone, so the hover sound
		/// plays only when the button goes from unfocused to focused.
		/// </summary>
		bool focused_ = false;

        /// <summary>
        /// Empty until OnCreationCompleted sets it, so focus gained before then plays no sound.
        /// </summary>
        string soundIdHover_ = "";
        #endregion

        #region Public members

		public DisplayClip BGClip { get { return backgroundClip_; } }
		public HitTestArea HitArea { get { return hitArea_; } }
		public UpgradeInfo Info { get { return upgradeInfo_; } }
        public bool UpgradeLocked { get { return upgradeLocked_; } }

        #endregion

        public PowerUpgradeButton(MenuPagePowerUpgrades stage, UpgradeInfo upgradeInfo)
            : base(stage)
        {
            parentPage_ = stage;
            upgradeInfo_ = upgradeInfo;
			backgroundClip_ = CreateChild("upgrades_slot");
			selectorClip_ = CreateChild("selector");
            selectorClipHover_ = CreateChild("selector_hover");
            // The icon clip name is the upgrade's Type followed by Upgrade.
            upgradeIconClip_ = CreateChild(upgradeInfo.Type + "Upgrade");
			inactiveClip_ = CreateChild("inactive_slot");

            activeSpClips_ = new List<DisplayClip>();
            inactiveSpClips_ = new List<DisplayClip>();
            // One active and one inactive pip are created for each possible rank.
            for (int i = 0; i < GlobalConfig.POWER_UPGRADE_LIMIT; ++i)
            {
                activeSpClips_.Add(CreateChild("active_sp"));
                inactiveSpClips_.Add(CreateChild("inactive_sp"));
            }

            hitArea_ = new HitTestArea(stage, "upgrades_slot"); // create hit area over the button
            this.AddChild(hitArea_);
            // Starts matched to the button's enabled state; SetEnable keeps the two matched
            // afterwards.
            hitArea_.Enabled = this.IsEnabled();
        }

        /// <summary>
        /// Puts each single clip and the hit area at the button origin. The pips are left out
        /// because OnCreationCompleted positions them right after.
        /// </summary>
        private void ResetPositions()
        {
            this.backgroundClip_.PosX = 0;
            this.backgroundClip_.PosY = 0;

            this.inactiveClip_.PosX = 0;
            this.inactiveClip_.PosY = 0;

            this.selectorClip_.PosX = 0;
            this.selectorClip_.PosY = 0;

            this.selectorClipHover_.PosX = 0;
            this.selectorClipHover_.PosY = 0;

            this.hitArea_.PosX = 0;
            this.hitArea_.PosY = 0;

            this.upgradeIconClip_.PosX = 0;
            this.upgradeIconClip_.PosY = 0;
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            ResetPositions(); // force parent clip to update its model osition, if any

            // Edges of the background are measured from its centre. With PosX and PosY reset to 0,
            // a 100 by 80 slot gives left -50 and bottom 40, so the pips sit at y = 40 - 20 = 20.
            float upBgLeft = this.BGClip.PosX - this.BGClip.GeomLayer.Width * 0.5f;
            float upBgBottom = this.BGClip.PosY + this.BGClip.GeomLayer.Height * 0.5f;

            for (int i = 0; i < GlobalConfig.POWER_UPGRADE_LIMIT; ++i)
            {
                // Pips below Rank are shown as active and the rest as inactive; for example, Rank
                // 2 with a limit of 5 lights pips 0 and 1.
                activeSpClips_[i].Opacity = i < upgradeInfo_.Rank ? 1.0f : 0.0f;
                activeSpClips_[i].PosX = upBgLeft + spChunkOffsetX_ * (i + 1);
                activeSpClips_[i].PosY = upBgBottom - spChunkOffsetY_;

                inactiveSpClips_[i].Opacity = i < upgradeInfo_.Rank ? 0.0f : 1.0f;
                inactiveSpClips_[i].PosX = activeSpClips_[i].PosX;
                inactiveSpClips_[i].PosY = activeSpClips_[i].PosY;
            }

            soundIdHover_ = "default_button_hover";

            // Hovering lights the hover frame in Update but does not move focus.
            hitArea_.ChangeFocusOnMouseOver = false;
            // The selection frame starts hidden and is shown only through ShowHighlight.
            ShowHighlight(false);
        }

        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);

            if (null != this.hitArea_)
            {
                this.hitArea_.Enabled = enable;
            }

            // Disabling also hides the upgrade icon completely.
            hoverEnabled_ = enable;
            upgradeIconClip_.Opacity = enable ? 1.0f : 0.0f;
        }

        public void SetUpgradeLocked(bool locked)
        {
            upgradeLocked_ = locked;
            // The inactive overlay is fully opaque while locked and invisible otherwise.
            inactiveClip_.Opacity = upgradeLocked_ ? 1.0f : 0.0f;
        }

        #region Properties
        [NonSerializable]
        public UiActionEventHandler OnClick
        {
            get
            {
                return ae;
            }
            // Replaces any handler added through onClick_ and forwards the same delegate to
            // HandlerClickedAccept. hitArea_ is set in the constructor, so after construction the
            // forward takes place.
            set
            {
                ae = value;

                if (null != this.hitArea_)
                {
                    HandlerClickedAccept = ae;
                }
            }
        }
        #endregion

        #region Public functions

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // focused_ is reset only here, on an update where focus is absent.
            bool focus = HasFocus();
            if (false == focus)
            {
                focused_ = false;
            }

            // The hover frame follows the mouse over the hit area whether or not the button has
            // focus.
            if (hitArea_.IsMouseOver())
            {
                selectorClipHover_.Opacity = 1.0f;
            }
            else
            {
                selectorClipHover_.Opacity = 0.0f;
            }
        }

		public override void OnEnterFocus(bool playSound)
		{
			base.OnEnterFocus(playSound);

			// The sound needs a caller that asks for it, a non-empty sound id, and no focus held
			// before.
			if (true == playSound)
			{
				if (false == String.IsNullOrEmpty(soundIdHover_))
				{
					if (false == focused_)
					{
						Stage.PlaySound(soundIdHover_);
					}
				}
			}

            focused_ = true;
		}
		
		public override bool CanAcceptFocus()
		{
			// Focus is accepted exactly when the base reports the button enabled.
			bool focus = base.IsEnabled();
			if (false == focus) return false;
			return true;
        }

        internal void Upgrade()
        {
            // Rank is capped at the limit. With a limit of 5 and Rank 5, the call leaves Rank
            // unchanged but still redraws the pips.
            if(Info.Rank < GlobalConfig.POWER_UPGRADE_LIMIT)
            {
                Info.Rank += 1;
            }

            for (int i = 0; i < GlobalConfig.POWER_UPGRADE_LIMIT; ++i)
            {
                activeSpClips_[i].Opacity = i < upgradeInfo_.Rank ? 1.0f : 0.0f;
                inactiveSpClips_[i].Opacity = i < upgradeInfo_.Rank ? 0.0f : 1.0f;
            }
        }

        internal void Reset()
        {
            // Clears the rank on the UpgradeInfo passed in and shows every pip as inactive.
            Info.Rank = 0;

            for (int i = 0; i < GlobalConfig.POWER_UPGRADE_LIMIT; ++i)
            {
                activeSpClips_[i].Opacity = 0.0f;
                inactiveSpClips_[i].Opacity = 1.0f;
            }
        }

        #endregion

        #region Helpers
		public void ShowHighlight(bool show)
		{
			if (true == show)
			{
				selectorClip_.Opacity = 1.0f;
			}
			else
			{
				selectorClip_.Opacity = 0.0f;
			}
		}
        #endregion
          
        #region FocusLoser
        // called before the object will lose focus by a mouse click
        // return false to prevent the click from clearing focus
        public override bool LostFocusOnMouseInput()
        {
            return false;
        }
        #endregion
    }
}
