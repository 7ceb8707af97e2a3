/*
 * Builds one options-menu row from named layout clips. First comes a hit area, then an unnamed
 * grip container that holds the selector, the name label and two value labels sharing one layout
 * name, one drawn with font and one with rusFont. Focus drives the row: entering shows the
 * selector and installs the row's Left/Right handlers on the stage's input manager, and leaving
 * hides the selector and clears them. Those handlers call the virtual OnClickLeft/OnClickRight
 * only while the row is focused and enabled. Subclasses extend the clicks and the initial look.
 */
using Engine.Graphics;

using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.Utils;

using GartaLix.UI.Stages;

namespace GartaLix.UI.Components
{
	/// <summary>
	/// One row of an options panel: the option's name, its current value and a selector
	/// shown while the row has the input focus. The keyboard and pad Left/Right of a
	/// focused row go to OnClickLeft/OnClickRight.
	/// </summary>
	public class OptionClip : InteractiveClip
	{
		/// <summary>
		/// Stored in type_ by the constructor; SlideBarOptionClip passes SlideBar.
		/// </summary>
		public enum OptionType
		{
			Arrow,
			SlideBar
		}

		#region Protected fields

		protected DisplayClip grip_;
		protected TextClip selectionLabel_;
		protected TextClip rusSelectionLabel_;
		protected OptionType type_;
		protected MenuPageOptions.OptionName optionName_;
		/// <summary>
		/// True between OnEnterFocus and OnLeaveFocus. It gates the Left/Right handlers and keeps
		/// the focus sound from replaying.
		/// </summary>
		protected bool focused_ = false;

		#endregion

		#region Private fields

		private HitTestArea hitArea_;
		private DisplayClip selector_;
		private TextClip nameLabel_;
		private const string soundIdHover_ = "default_button_hover";

		#endregion

		public MenuPageOptions.OptionName Name
		{
			get { return optionName_; }
		}

		/// <summary>
		/// number keeps layout names unique per row: number 3 gives "option_3_hit_area",
		/// "option_3_selector" and so on. optionName picks the label text key, "options_" followed
		/// by the enum value's name.
		/// </summary>
		public OptionClip(DisplayStage stage, OptionType type, MenuPageOptions.OptionName optionName, int number, RenderableFont font, RenderableFont rusFont)
			: base(stage)
		{
			type_ = type;
			optionName_ = optionName;

			// the hit area must be the first child
			hitArea_ = new HitTestArea(stage, "option_" + number + "_hit_area");
			AddChild(hitArea_);

			// grip_ has no layout name and groups the visible parts so subclasses can add to it,
			// as SlideBarOptionClip does with its bar.
			grip_ = CreateChild(null, false);

			selector_ = grip_.CreateChild("option_" + number + "_selector", true);

			nameLabel_ = grip_.CreateTextChild("option_" + number + "_label", font, true);
			nameLabel_.Text = Helpers.GetStringtableText("options_" + optionName);
			nameLabel_.TextAlignment = TextAlignment.Left;

			selectionLabel_ = grip_.CreateTextChild("option_" + number + "_value_label", font, true);
			selectionLabel_.TextAlignment = TextAlignment.Center;

			// Shares selectionLabel_'s layout name. SetInitialOpacityAndPosition starts it at
			// opacity 0, with selectionLabel_ at 1.
			rusSelectionLabel_ = grip_.CreateTextChild("option_" + number + "_value_label", rusFont, true);
			rusSelectionLabel_.TextAlignment = TextAlignment.Center;
		}

		/// <summary>
		/// Called from OnCreationCompleted; overrides call the base first, then adjust.
		/// </summary>
		protected virtual void SetInitialOpacityAndPosition()
		{
			selector_.Opacity = 0.0f;
			selectionLabel_.Opacity = 1.0f;
			rusSelectionLabel_.Opacity = 0.0f;
		}

		#region Events

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

			// The hit area starts with the row's enabled state, and SetEnable keeps the two in
			// step afterwards.
			hitArea_.Enabled = IsEnabled();
			SetInitialOpacityAndPosition();
		}

		protected virtual void OnClickLeft()
		{
			PlayClickSound();
		}

		protected virtual void OnClickRight()
		{
			PlayClickSound();
		}

		private void HandleClickedLeft(UiActionEventArgs e)
		{
			// Focus and enabled state are checked again at click time, because the handlers stay
			// installed while the row is focused even if it gets disabled.
			if (focused_ && IsEnabled())
				OnClickLeft();
		}

		private void HandleClickedRight(UiActionEventArgs e)
		{
			if (focused_ && IsEnabled())
				OnClickRight();
		}

		#endregion

		public override void SetEnable(bool enable)
		{
			base.SetEnable(enable);

			hitArea_.Enabled = enable;
		}

		/// <summary>
		/// Disabled rows refuse focus.
		/// </summary>
		public override bool CanAcceptFocus()
		{
			return IsEnabled();
		}

		public override void OnEnterFocus(bool playSound)
		{
			base.OnEnterFocus(playSound);

			// The sound plays only on an actual change into focus; a repeat OnEnterFocus while
			// already focused stays silent.
			if (playSound && !focused_)
				PlayClickSound();

			focused_ = true;
			selector_.Opacity = 1.0f;

			// the focused option takes the left/right input of the page
			Stage.InputMgr.HandlerClickedLeft = HandleClickedLeft;
			Stage.InputMgr.HandlerClickedRight = HandleClickedRight;
		}

		public override void OnLeaveFocus()
		{
			base.OnLeaveFocus();

			focused_ = false;
			selector_.Opacity = 0.0f;

			// The handlers are cleared outright, not checked against this row. When focus moves
			// between rows, the old row's leave must come before the new row's enter, or the new
			// row loses its handlers.
			Stage.InputMgr.HandlerClickedLeft = null;
			Stage.InputMgr.HandlerClickedRight = null;
		}

		/// <summary>
		/// Returning false keeps the row focused under mouse input, so keyboard or pad Left/Right
		/// still reach it.
		/// </summary>
		public override bool LostFocusOnMouseInput()
		{
			return false;
		}

		private void PlayClickSound()
		{
			// The hover sound id is used for clicks and for focus changes alike.
			Stage.PlaySound(soundIdHover_);
		}
	}
}
