/*
 * Builds a hint from a localized label and a controls icon, both bound to layers of the owning
 * menu page. It is visible only while the stage's input mode is gamepad.
 */
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.Utils;
using GartaLix.UI.Stages;

namespace GartaLix.UI.Components
{
	public class ActionHint : DisplayClip
	{
		public ActionHint(MenuPageCommon page, string labelLayerName, string iconLayerName, string textId)
			: base(page)
		{
			this.DynaOpacity.InitializeLinear(6f, true);

			TextClip labelClip = CreateTextChild(labelLayerName, page.MenuWrapper.GetFont(ObjectSystem.UI.FontType.BottomButtons), false);
			labelClip.TextAlignment = Engine.Graphics.TextAlignment.MiddleLeft;
			labelClip.Text = Helpers.GetStringtableText(textId);

			MenuPageCommon.InitControlsIcon(page, this, iconLayerName);
		}

		protected override void Update(Engine.Framework.UpdateEventArgs e)
		{
			base.Update(e);

			// This is checked on every update, so a change of input mode shows or hides the hint
			// on the next update.
			bool gamepadMode = (this.Stage.InputMgr.GetInputMode() == ObjectSystem.UI.Generic.InputHandlerUi.InputMode.Pad);
			this.Opacity = gamepadMode ? 1f : 0f;
		}
	}
} // GartaLix.UI.Components
