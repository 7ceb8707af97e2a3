/*
 * An in-game popup that shows queued feature hints one at a time. InitDisplayClips builds a close
 * button and one hidden RewardInfoPanel per feature-info encyclopedia item that the level manager
 * accepts, keyed by its GameFeatureInfo. TryToAddHint queues a hint, skipping duplicates, and
 * updates the HUD count. Show(true) and each close click take the first queued hint, mark it as
 * shown in the active profile and fade its panel in. Once the queue is empty, the next close
 * returns to play.
 */
using System;
using System.Collections.Generic;

using Engine.Audio;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Math;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.UI.Stages
{
	public class DisplayStageInfoCard : DisplayStageIngameDlgBase
	{
		#region Fields (8) 

		private FontsManager fontsManager_;
		private DisplayClip mainGrip_;
		private Dictionary<GameFeatureInfo, RewardInfoPanel> panels_ = new Dictionary<GameFeatureInfo, RewardInfoPanel>();
		private SlideButton butClose_;

		private List<GameFeatureInfo> availableHints_ = new List<GameFeatureInfo>();
		private GameFeatureInfo currentHint_;
		#endregion Fields 

		#region Application Methods 

		public DisplayStageInfoCard(FontsManager fontsManager, LevelManager levelMgr)
			: base(levelMgr)
		{
			fontsManager_ = fontsManager;
		}

		#endregion Application Methods 

		#region DisplayStageIngameDlgBase Overrides 

		protected override void InitDisplayClips(DisplayClip rootClip)
		{
			base.InitDisplayClips(rootClip);

			// Button, panels, background and close icon all hang under mainGrip_, so its
			// spring-driven position moves them together.
			mainGrip_ = rootClip.CreateChild(null);

			// init bottom buttons
			butClose_ = InitBottomButton(mainGrip_, "close_label",
 				"popup_close", true,
				delegate(UiActionEventArgs e)
				{
					OnClickClose();
				});
			butClose_.SetTextAlign(TextAlignment.Center);

			// Back and accept both act like a click on the close button.
			InputMgr.HandlerClickedBack = butClose_.OnClick;
			InputMgr.HandlerClickedAccept = butClose_.OnClick;
			InputMgr.SetDefaultInteractiveItem(butClose_);

			foreach (EncyclopediaItem item in GameModel.ConfigRaw.EncyclopediaItems)
			{
				if (item.Type != EncyclopediaItem.ItemType.FeatureInfo) continue;

				var featureItem = item as EncyclopediaItemFeatureInfo;
				if (featureItem == null) continue;

				var isValid = LevelMgr.CheckFeatureInfo(featureItem);
				if (!isValid) continue;

				// create a RewardInfoPanel for each available feature info item
				var panel = new RewardInfoPanel(this, fontsManager_, item, true, false, true, "", true);
				mainGrip_.AddChild(panel);
				// If two items share a GameFeatureInfo, the dictionary keeps the later panel,
				// though both remain children of mainGrip_.
				panels_[featureItem.GameFeatureInfo] = panel;
				// Panels start invisible; their linear opacity animation is used later to fade the
				// current one in.
				panel.Opacity = 0;
				panel.DynaOpacity.InitializeLinear(8f, true);
			}

			DisplayClip clipAward_BG = mainGrip_.CreateChild("background");
			DisplayClip clipCloseIcon = mainGrip_.CreateChild("close_icon");

			// dynamic crossfade and position
			mainGrip_.DynaPosX.InitializeSpring(100, 12, 0.08f, true);
			mainGrip_.DynaPosY.InitializeSpring(130, 15, 0.09f, true);
		}

		private void OnClickClose()
		{
			PopHintAndTryToShow();
		}

		protected SlideButton InitBottomButton(DisplayClip parent, string labelLayerName, string textId,
			bool vertical, UiActionEventHandler clickHandler)
		{
			SlideButton but = new SlideButton(this, labelLayerName, fontsManager_.GetFont(FontType.BottomButtons),
				fontsManager_.GetFont(FontType.BottomButtonsFocus), 0, 0);

			parent.AddChild(but);
			but.Text = Helpers.GetStringtableText(textId);
			but.OnClick = clickHandler;

			return but;
		}

		private void ShowCurrentPanel()
		{
			foreach (var item in panels_)
			{
				var feature = item.Key;
				var panel = item.Value;

				// Only the panel matching the current hint fades in, after a 0.1 delay; all others
				// snap to fully transparent. A hint with no panel leaves every panel hidden.
				if (currentHint_ == feature)
				{
					panel.DynaOpacity.SetValueWithDelay(1, .1f);
				}
				else
				{
					panel.Opacity = 0;
				}
			}
		}

		internal override void Show(bool show)
		{
			base.Show(show);
			// Hiding the stage does not touch the queue.
			if (show == false) return;

			PopHintAndTryToShow();
		}

		private void PopHintAndTryToShow()
		{
			// Hints are shown in the order they were added, first in, first out.
			if (availableHints_.Count > 0)
			{
				// take the first item
				currentHint_ = availableHints_[0];
				availableHints_.RemoveAt(0);

				// add this feature info to the list of feature infos that were already shown
				if (LevelMgr.ActiveProfile != null)
				{
				    LevelMgr.ActiveProfile.SetFeatureInfoShown(currentHint_);
				}
			
				ShowCurrentPanel();
				LevelMgr.UiWrapper.Hud.HideHintInfo();
				return;
			}

			// no more hints to show -> leave this popup
			LevelMgr.BackToPlay();
		}

		private void DoShake()
		{
			// Kicks the horizontal spring with a speed of 3000 to 4000, in a direction chosen at
			// random.
			mainGrip_.DynaPosX.SetVelocity(Functions.Random(3000f, 4000f) * (Functions.Random(0, 1) == 0 ? -1f : 1f));
		}

		internal void TryToAddHint(GameFeatureInfo featureInfo)
		{
			// A hint already waiting in the queue is ignored and does not update the HUD count.
			if (availableHints_.Contains(featureInfo)) return;

			availableHints_.Add(featureInfo);
			// The HUD receives the queue length after the add, for example 2 when one hint was
			// already waiting.
			LevelMgr.UiWrapper.Hud.ShowHintInfo(availableHints_.Count);
			Console.WriteLine("Hint added: " + featureInfo);
		}

		internal bool HasAnyHintsToShow()
		{
			return availableHints_.Count > 0;
		}
		#endregion DisplayStageIngameDlgBase Overrides 

		#region Properties (1) 
		protected override string ImagePath
		{
			get { return GlobalConfig.UI_FILE_INGAME_INFO_CARD; }
		}

		protected override Engine.Graphics.RenderLayers RenderLayer
		{
			get { return GlobalConfig.RENDER_LAYER_FOR_UI; }
		}
		#endregion Properties 
	}
}
