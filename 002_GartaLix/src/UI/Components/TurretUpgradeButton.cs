/*
 * A menu button for one turret upgrade on the turret upgrades page. It shows a label, an icon and
 * a row of rank pips, with one active, inactive and hover clip per slot up to
 * TURRET_UPGRADE_LIMIT. The constructor creates the child clips, and OnCreationCompleted lays them
 * out relative to the mouse-hover clip and sets the pips from UpgradeInfo.Rank. Each Update sets
 * hover and selection visuals from the input mode, focus and the parent page's CurrentButton, and
 * pulses the next pip and price label. Upgrade and Reset change Rank and repaint the pips, while
 * SetUpgradeLocked disables and dims the button.
 */
using System.Collections.Generic;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.Math;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI.Stages;


namespace GartaLix.UI.Components
{
    public class TurretUpgradeButton : InteractiveClip
    {
        /// <summary>
        /// Pip spacing: pip i sits at the base x plus 50 × (i + 1), and 20 units above the base y.
        /// </summary>
        public static readonly float spChunkOffsetX_ = 50;
        public static readonly float spChunkOffsetY_ = -20;
        public static readonly float selectorOffsetX_ = 100;
        public static readonly float weaponBGOffsetX_ = 0;
        public static readonly float inactiveSlotOffsetY_ = 10;


        /// <summary>
        /// Kept to compare against the page's CurrentButton in Update.
        /// </summary>
        private MenuPageTurretUpgrades parentPage_;


        public TurretUpgradeButton(MenuPageTurretUpgrades stage, UpgradeInfo upgradeInfo, string baseButtonName, string selectorName,
                                   string weaponSPName, RenderableFont textFont)
            : base(stage)
        {
            parentPage_ = stage;
            upgradeInfo_ = upgradeInfo;
            // create clip

            selectorClip_ = CreateChild(selectorName, true);
            weaponBG_ = CreateChild("weapon_background_hover", true);
            inactive_upgradeClip_ = CreateChild("inactive_slot", true);        
            buttonHoverClip_ = CreateChild("button_selector", true);
            mouseHoverClip_ = CreateChild(baseButtonName + "_hover", true);
            buttonClip_ = CreateChild(baseButtonName, false);
            
            upgradeLabel_ = CreateTextChild("upgrade_label", textFont, true);
            upgradeIconClip_ = CreateChild(upgradeInfo.Type + "Upgrade", true);

            activeSPClips_ = new List<DisplayClip>();
            inactiveSPClips_ = new List<DisplayClip>();
            hoverSPClips_ = new List<DisplayClip>();
            // The three lists are filled in step, one clip each per slot, so Update and Upgrade
            // can use the same index across all of them.
            for (int i = 0; i < GlobalConfig.TURRET_UPGRADE_LIMIT; ++i)
            {
                activeSPClips_.Add(CreateChild(weaponSPName + "_active", true));
                inactiveSPClips_.Add(CreateChild(weaponSPName + "_i", true));
                hoverSPClips_.Add(CreateChild(weaponSPName + "_hover", true));
            }

            // create hit area

            hitArea_ = new HitTestArea(stage, baseButtonName + "_hover");
            AddChild(hitArea_);

            hitArea_.Enabled = IsEnabled();

            // Price label that Update moves next to the next unfilled pip.
            spLabel_ = CreateTextChild("upgrade_label", textFont, true);
            spLabel_.Text = Helpers.GetStringtableText("upgrade_sp_price");
            spLabel_.TextAlignment = TextAlignment.Left;

        }


        /// <summary>
        /// Zeroes child positions except the selector, which sits 100 units to the right;
        /// OnCreationCompleted then lays out the rest.
        /// </summary>
        private void ResetPositions()
        {
            hitArea_.PosX = 0;
            hitArea_.PosY = 0;
            selectorClip_.PosX = selectorOffsetX_;
            selectorClip_.PosY = 0;
            inactive_upgradeClip_.PosX = 0;
            inactive_upgradeClip_.PosY = 0;
            buttonClip_.PosX = 0;
            buttonClip_.PosY = 0;

            mouseHoverClip_.PosX = 0;
            mouseHoverClip_.PosY = 0;
            buttonHoverClip_.PosX = 0;
            buttonHoverClip_.PosY = 0;
            upgradeIconClip_.PosX = 0;
            upgradeIconClip_.PosY = 0;

            weaponBG_.PosX = weaponBGOffsetX_;
            weaponBG_.PosY = 0;
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            ResetPositions();

            soundIdHover_ = "default_button_hover";

            hitArea_.ChangeFocusOnMouseOver = false; // because the focus is changing in a given order for keyboard/controller
            ShowHighlight(false);

            inactive_upgradeClip_.Opacity = 0;

            // Pip base point is 20% of the hover clip's width left of its x and half its height
            // down. With x 0, width 400 and height 100, this gives (-80, 50), so pip 0 lands at
            // (-30, 30).
            float posX = this.mouseHoverClip_.PosX - (this.mouseHoverClip_.GeomLayer.Width * 0.2f);
            float posY = this.mouseHoverClip_.PosY + (this.mouseHoverClip_.GeomLayer.Height * 0.5f);

            buttonHoverClip_.PosX = mouseHoverClip_.PosX - (this.mouseHoverClip_.GeomLayer.Width * 0.005f);
            buttonHoverClip_.PosY = mouseHoverClip_.PosY;
            // Aligns the button's left edge with the hover clip's: with a hover width of 400 and a
            // button width of 300, the button x is -200 + 150 = -50.
            buttonClip_.PosX = mouseHoverClip_.PosX - (this.mouseHoverClip_.GeomLayer.Width / 2f) + (buttonClip_.GeomLayer.Width / 2f);

            upgradeLabel_.PosX = buttonClip_.PosX + 40;
            upgradeLabel_.PosY = buttonClip_.PosY;
            upgradeLabel_.Text = Helpers.GetStringtableText("upgrade_label_" + Info.Type);
            upgradeLabel_.TextAlignment = TextAlignment.Right;

            upgradeIconClip_.PosX = buttonClip_.PosX - (buttonClip_.GeomLayer.Width * 0.35f);
            upgradeIconClip_.PosY = buttonClip_.PosY;

            for (int i = 0; i < GlobalConfig.TURRET_UPGRADE_LIMIT; ++i)
            {
                // Slots below Rank show the active pip and the rest show the inactive pip; with
                // Rank 2 and a limit of 5, slots 0 and 1 are active and 2 to 4 are inactive.
                activeSPClips_[i].Opacity = i < upgradeInfo_.Rank ? 1f : 0f;
                activeSPClips_[i].PosX = posX + spChunkOffsetX_ * (i + 1);
                activeSPClips_[i].PosY = posY + spChunkOffsetY_;
                inactiveSPClips_[i].Opacity = i < upgradeInfo_.Rank ? 0f : 1f;
                inactiveSPClips_[i].PosX = posX + spChunkOffsetX_ * (i + 1);
                inactiveSPClips_[i].PosY = posY + spChunkOffsetY_;
                hoverSPClips_[i].Opacity = 0f;
                hoverSPClips_[i].PosX = posX + spChunkOffsetX_ * (i + 1);
                hoverSPClips_[i].PosY = posY + spChunkOffsetY_;
            }
        }


        /// <summary>
        /// Offsets are subtracted from the current positions, so repeated calls add up; the
        /// inactive slot clip follows the weapon background.
        /// </summary>
        public void UpdateClipsPositionX(float posX)
        {
            weaponBG_.PosX -= posX;
            selectorClip_.PosX -= posX;
            inactive_upgradeClip_.PosX = weaponBG_.PosX;
        }

        public void UpdateClipsPositionY(float posY)
        {
            weaponBG_.PosY -= posY;
            selectorClip_.PosY -= posY;
            inactive_upgradeClip_.PosY = weaponBG_.PosY;
        }



        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);     // invokes UpdateEnabled

            // update child buttons

            if (hitArea_ != null) { hitArea_.Enabled = enable; }

            hoverEnabled_ = enable;
        }

        /// <summary>
        /// A locked upgrade is disabled, its button is drawn at half opacity and its label and icon
        /// are hidden, while Update shows the inactive slot overlay.
        /// </summary>
        public void SetUpgradeLocked(bool locked)
        {
            upgradeLocked_ = locked;            

            SetEnable(!locked);
            buttonClip_.Opacity = locked ? 0.5f : 1f;
            upgradeLabel_.Opacity = locked ?  0f : 1f;
            upgradeIconClip_.Opacity = locked ?  0f : 1f;
        }

        public HitTestArea HitArea { get { return hitArea_; } }

        private event UiActionEventHandler onClick_;

        /// <summary>
        /// The handler reaches HandlerClickedAccept only when the hit area exists, which is true
        /// after construction.
        /// </summary>
        [NonSerializable]
        public UiActionEventHandler OnClick
        {
            get { return onClick_; }
            set
            {
                onClick_ = value;
                if (hitArea_ != null)
                {
                    HandlerClickedAccept = onClick_;
                }
            }
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // The mouse hover clip is shown only in mouse input mode, while the button hover clip
            // also reacts to focus and page selection.
            bool isTouchInput = Stage.InputMgr.GetInputMode() == InputHandlerUi.InputMode.Mouse;
            bool hasFocusExclusive = HasFocus();
            bool isButtonSelected = (parentPage_.CurrentButton == this);
            bool hoverFocused = hitArea_.IsMouseOver() || hasFocusExclusive || isButtonSelected;

            // enable/disable or show/hide over mouse clips

            mouseHoverClip_.Opacity = isTouchInput && hitArea_.IsMouseOver() ? 1f : 0f;
            buttonHoverClip_.Opacity = hoverFocused ? 1f : 0f;

            // Hover pips and the price label are cleared every frame, so only the one chosen below
            // stays visible.
            foreach (DisplayClip clip in hoverSPClips_)
            {
                clip.Opacity = 0f;
                spLabel_.Opacity = 0f;
            }
            
            // mouse over

            float pulsate = Functions.Abs(Functions.Sin(e.Time * 2));
            // The rank check keeps the index inside the pip lists, so at maximum rank no hover pip
            // or price is shown. The pulse appears only for the page's current button, not on
            // mouse-over alone.
            if (hoverFocused && Info.Rank < GlobalConfig.TURRET_UPGRADE_LIMIT)
            {
                hoverSPClips_[Info.Rank].Opacity = isButtonSelected ? pulsate : 0 ;
                spLabel_.PosX = hoverSPClips_[Info.Rank].PosX - 2;
                spLabel_.PosY = hoverSPClips_[Info.Rank].PosY;
                spLabel_.Opacity = isButtonSelected ? pulsate : 0;

            }

            inactive_upgradeClip_.Opacity = UpgradeLocked ? 1 : 0;

            // lose focus

            if (!hasFocusExclusive)
            {
                focused_ = false;
            }
        }


        public override void OnEnterFocus(bool playSound)
        {
            base.OnEnterFocus(playSound);

            // play focus sound

            if (playSound && !focused_ && !string.IsNullOrEmpty(soundIdHover_))
            {
                Stage.PlaySound(soundIdHover_);
            }

            focused_ = true;
        }


        public override bool CanAcceptFocus()
        {
            if (!IsEnabled()) return false;
            return true;
        }


        /// <summary>
        /// Rank stops at the limit; all pips are then repainted from the new rank.
        /// </summary>
        internal void Upgrade()
        {
            if (Info.Rank < GlobalConfig.TURRET_UPGRADE_LIMIT)
                Info.Rank += 1;

            for (int i = 0; i < GlobalConfig.TURRET_UPGRADE_LIMIT; ++i)
            {
                activeSPClips_[i].Opacity = i < upgradeInfo_.Rank ? 1f : 0f;
                inactiveSPClips_[i].Opacity = i < upgradeInfo_.Rank ? 0f : 1f;
            }
        }

        /// <summary>
        /// Sets the rank back to zero and shows every slot as inactive.
        /// </summary>
        internal void Reset()
        {
            Info.Rank = 0;

            for (int i = 0; i < GlobalConfig.TURRET_UPGRADE_LIMIT; ++i)
            {
                activeSPClips_[i].Opacity = 0f;
                inactiveSPClips_[i].Opacity = 1f;
            }
        }

        public void ShowHighlight(bool show)
        {
            selectorClip_.Opacity = show ? 1f : 0f;
            weaponBG_.Opacity = show ? 1f : 0f;
        }

        /// <summary>
        /// Mouse input never takes focus away from this button.
        /// </summary>
        public override bool LostFocusOnMouseInput()
        {
            return false;
        }

        public UpgradeInfo Info { get { return upgradeInfo_; } }
        public bool UpgradeLocked { get { return upgradeLocked_; } }


        //////////////////////////////////////////////////////////

        private DisplayClip selectorClip_;
        private DisplayClip weaponBG_;
        private DisplayClip inactive_upgradeClip_;
        private DisplayClip buttonClip_;
        private DisplayClip mouseHoverClip_;
        private DisplayClip buttonHoverClip_;
        private HitTestArea hitArea_;

        private List<DisplayClip> inactiveSPClips_;
        private List<DisplayClip> activeSPClips_;
        private List<DisplayClip> hoverSPClips_;

        private TextClip upgradeLabel_;
        private TextClip spLabel_;
        private DisplayClip upgradeIconClip_;

        private bool hoverEnabled_;
        private UpgradeInfo upgradeInfo_;
        private bool upgradeLocked_;
        private bool focused_;
        private string soundIdHover_ = "";
    }
}
