/*
 * A PushButton whose label layer also serves as its hit-test area, with no background, hover or
 * check-marker graphics. It uses a faster glow and dimmer disabled opacity; the slide offsets move
 * the label when it gains focus.
 */
#region Using Statements
using Engine.Graphics;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
#endregion

namespace GartaLix.ObjectSystem.UI.Components
{
	/// <summary>
	/// Implements a pushButton that slide up text on button focus, with no graphical background
	/// </summary>
	public class SlideButton : PushButton
	{
		#region public fields
		#endregion

		#region private fields
		#endregion

		#region public properties
		#endregion

		#region constructor / destructor

		/// <summary>
		/// labelLayerName is passed as both the hit-area and the label layer, so the text region is
		/// what receives input.
		/// </summary>
		public SlideButton(DisplayStage stage, string labelLayerName, RenderableFont font, RenderableFont fontFocus, float slideOffsetX, float slideOffsetY)
			:base(stage, labelLayerName, labelLayerName, null, null, null, font, fontFocus)
		{
			// Init data members
			this.GlowVelocity = 3.0f;
			this.SlideOffsetX = slideOffsetX;
			this.SlideOffsetY = slideOffsetY;
			this.DisabledOpacity = 0.2f;
		}

		#endregion

		#region protected functions

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();
		}

		#endregion
	}
}
