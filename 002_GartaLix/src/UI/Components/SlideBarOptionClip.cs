/*
 * Adds a SelectionClipSlideBar to the row's grip and uses it in place of the text value label.
 * Left and Right read the bar's value and move it by one step, a tenth of the range. The result is
 * clamped to the bar's limits and the indicator is moved there. The row's enabled state is
 * mirrored onto the bar.
 */
using Engine.Graphics;
using Engine.Math;

using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

using GartaLix.UI.Stages;

namespace GartaLix.UI.Components
{
	/// <summary>
	/// An option row whose value is picked on a slide bar between a minimum and a maximum;
	/// Left/Right move the value by a tenth of the range.
	/// </summary>
	public class SlideBarOptionClip : OptionClip
	{
		private static readonly int STEPS = 10;

		private SelectionClipSlideBar slidebar_;

		public SelectionClipSlideBar Slidebar
		{
			get { return slidebar_; }
		}

		public SlideBarOptionClip(DisplayStage stage, MenuPageOptions.OptionName optionName, int number, RenderableFont font, RenderableFont rusFont, float minValue, float maxValue)
			: base(stage, OptionType.SlideBar, optionName, number, font, rusFont)
		{
			slidebar_ = new SelectionClipSlideBar(stage, "slidebar_background", "slidebar_foreground", "slidebar_indicator", minValue, maxValue);
			grip_.AddChild(slidebar_);
		}

		protected override void SetInitialOpacityAndPosition()
		{
			base.SetInitialOpacityAndPosition();

			// The bar takes the value label's vertical position and the label is hidden, so the
			// bar shows the value instead.
			slidebar_.PosY = selectionLabel_.PosY;
			selectionLabel_.Opacity = 0.0f;
			slidebar_.SetEnable(IsEnabled());
		}

		public float GetCurrentSlideBarValue()
		{
			return slidebar_.SlideBarValue;
		}

		public void SetSlideBarValue(float value)
		{
			// Clamping keeps the value in range for any caller: with a range of 0 to 1, a value of
			// 0.95 plus a step of 0.1 stops at 1.
			slidebar_.SetIndicatorAtValue(Functions.Clamp(value, slidebar_.MinValue, slidebar_.MaxValue));
		}

		#region Events

		protected override void OnClickLeft()
		{
			base.OnClickLeft();

			SetSlideBarValue(GetCurrentSlideBarValue() - Step());
		}

		protected override void OnClickRight()
		{
			base.OnClickRight();

			SetSlideBarValue(GetCurrentSlideBarValue() + Step());
		}

		#endregion

		public override void SetEnable(bool enable)
		{
			base.SetEnable(enable);

			slidebar_.SetEnable(enable);
		}

		private float Step()
		{
			// min 0 and max 100 give steps of 10. Equal min and max give 0, so Left/Right then
			// only play the sound.
			return (slidebar_.MaxValue - slidebar_.MinValue) / STEPS;
		}
	}
}
