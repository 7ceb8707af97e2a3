/*
 * Full-page popup that wraps one `DialogYesNo`, centres it on the reference screen, and passes its
 * message text and yes/no handlers straight through to the dialog.
 */
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.UI.Stages
{
	public class MenuPageRusPopup : MenuPageCommon
	{
		protected override string ImagePath
		{
			get
			{
				return GlobalConfig.UI_FILE_MAIN_MENU_RUS_POPUP;
			}
		}

		/// <summary>
		/// Creates the dialog with three fonts from `MenuWrapper` and makes its default button the
		/// page's default input target. `rus_` exists only after this runs, so the pass-through
		/// properties below can be used only from then on.
		/// </summary>
		protected override void InitDisplayClips(DisplayClip rootClip)
		{
			base.InitDisplayClips(rootClip);
			this.rus_ = new DialogYesNo(this, null, MenuWrapper.GetFont(ObjectSystem.UI.FontType.DescriptionNormal), MenuWrapper.GetFont(ObjectSystem.UI.FontType.BottomButtons), MenuWrapper.GetFont(ObjectSystem.UI.FontType.BottomButtonsFocus), null, null);
			rootClip.AddChild(this.rus_);
			base.InputMgr.SetDefaultInteractiveItem(this.rus_.GetDefaultButton());
		}

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();
			// Centres the dialog by taking half of the space the page geometry leaves free. For
			// example, a reference width of 1920 and a geometry width of 800 give PosX = 0.5 ×
			// 1120 = 560.
			this.rus_.PosX = 0.5f * ((float)GlobalConfig.REFERENCE_SCREEN_SIZE_X - base.OsdGeometry.Width);
			this.rus_.PosY = 0.5f * ((float)GlobalConfig.REFERENCE_SCREEN_SIZE_Y - base.OsdGeometry.Height);
			this.rus_.Show(true);
		}

		/// <summary>
		/// Reads and writes the dialog's own state directly; the page keeps no copy of it.
		/// </summary>
		public string MessageText
		{
			get
			{
				return this.rus_.MessageText;
			}
			set
			{
				this.rus_.MessageText = value;
			}
		}

		public UiActionEventHandler ClickHandlerYes
		{
			get
			{
				return this.rus_.ClickHandlerYes;
			}
			set
			{
				this.rus_.ClickHandlerYes = value;
			}
		}

		public UiActionEventHandler ClickHandlerNo
		{
			get
			{
				return this.rus_.ClickHandlerNo;
			}
			set
			{
				this.rus_.ClickHandlerNo = value;
			}
		}

		private DialogYesNo rus_;
	}
}
