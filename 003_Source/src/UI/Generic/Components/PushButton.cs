/*
 * A focusable, clickable button. Its hit area is a direct child, while its graphics, focus
 * graphic, check marker and two labels sit under gfxGrip_. OnCreationCompleted sets up linear
 * opacity dynamics and, for nonzero slide offsets, springs on the grip position. Update then sets
 * every opacity and the grip offset from focus, checked and enabled state. Focus is read through
 * the stage's InputMgr, and clicks reach OnClick through the accept handler only when a hit area
 * exists.
 */
#region Using Statements
using System;
using Engine.Framework;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Input;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.UI.Generic.Stages;
#endregion

namespace GartaLix.ObjectSystem.UI.Generic.Components
{
	/// <summary>
	/// Implements a push button base class
	/// </summary>
	public class PushButton : InteractiveClip
	{
		#region private fields

		private HitTestArea hitArea_;

		/// <summary>
		/// Common parent whose opacity dims everything for the disabled state and whose position
		/// carries the focus slide.
		/// </summary>
		private DisplayClip gfxGrip_;	// Until we are dynamic opacity-enabled

		private DisplayClip gfx_;
		private DisplayClip gfxFocus_;
		private DisplayClip gfxCheckMarker_;

		private TextClip label_;
		private TextClip labelFocus_;

		private event UiActionEventHandler onClick_;

		private string text_ = "";
		private string soundIdHover_ = "";

		private bool checked_;

		private float slideOffsetX_;	// Slide effect when gaining focus
		private float slideOffsetY_;

		private float glowVelocity_ = 1.0f;

		private float disabledOpacity_ = 0.5f;

		#endregion

		#region public properties

		public HitTestArea HitArea { get { return hitArea_; } }

		protected DisplayClip GfxGrip { get { return gfxGrip_; } }

		protected DisplayClip Gfx { get { return gfx_; } }
		protected DisplayClip GfxFocus { get { return gfxFocus_; } }
		protected TextClip Label { get { return label_; } }
		protected TextClip LabelFocus { get { return labelFocus_; } }

		public string SoundIdHover { get { return soundIdHover_; } set { soundIdHover_ = value; } }

		public float GlowVelocity { get { return glowVelocity_; } set { glowVelocity_ = value; } }

		public float SlideOffsetX { get { return slideOffsetX_; } set { slideOffsetX_ = value; } }
		public float SlideOffsetY { get { return slideOffsetY_; } set { slideOffsetY_ = value; } }

		public float DisabledOpacity { get { return disabledOpacity_; } set { disabledOpacity_ = value; } }

		[NonSerializable]
		public bool Checked { get { return checked_; } set { checked_ = value; } }
		/// <summary>
		/// The displayable text of this PushButton.
		/// </summary>
		[NonSerializable]
		public string Text
		{
			get { return text_; }
			set
			{
				text_ = value;

				if (label_ != null)
					label_.Text = text_;

				if (labelFocus_ != null)
					labelFocus_.Text = text_;
			}
		}

		public void SetTextAlign(TextAlignment align)
		{
			if (label_ != null)
				label_.TextAlignment = align;

			if (labelFocus_ != null)
				labelFocus_.TextAlignment = align;
		}

		public void SetTextColor(Color3 color)
		{
			if (label_ != null)
				label_.TextColor = color;

			if (labelFocus_ != null)
				labelFocus_.TextColor = color;
		}

		public override void SetEnable(bool enable)
		{
			base.SetEnable(enable);

			if (hitArea_ != null)
				hitArea_.Enabled = enable;
		}
		
		/// <summary>
		/// Event that is fired when PushButton has been clicked.
		/// </summary>
		[NonSerializable]
		public UiActionEventHandler OnClick
		{
			get { return onClick_; }
			set
			{
				onClick_ = value;	// Public event target
				
				// Without a hit area the handler is stored but not wired to HandlerClickedAccept,
				// so OnClickedAccept does not call it.
				if (hitArea_ != null)
					HandlerClickedAccept = onClick_;	// Internal input callback
			}
		}

		#endregion

		#region constructor / destructor

		public PushButton(DisplayStage stage, string hitAreaLayerName, string labelLayerName, string graphicsLayerName, string graphicsHoverLayerName, string graphicsCheckMarkerLayerName, RenderableFont font, RenderableFont fontFocus)
			: base(stage)
		{
			// Init data members
			if (hitAreaLayerName != null)
			{
				hitArea_ = new HitTestArea(stage, hitAreaLayerName);
				AddChild(hitArea_);	// Must be added so it gets input events
				// Copies the current enabled state (true at construction); SetEnable keeps it in
				// sync afterwards.
				hitArea_.Enabled = IsEnabled();
			}

			gfxGrip_ = CreateChild(null, false);

			if (graphicsLayerName != null)
				gfx_ = gfxGrip_.CreateChild(graphicsLayerName, false);

			if (graphicsHoverLayerName != null)
				gfxFocus_ = gfxGrip_.CreateChild(graphicsHoverLayerName, false);

			if (graphicsCheckMarkerLayerName != null)
				gfxCheckMarker_ = gfxGrip_.CreateChild(graphicsCheckMarkerLayerName, false);

			if (labelLayerName != null)
			{
				label_ = gfxGrip_.CreateTextChild(labelLayerName, font, true);
				// Both labels use the same layer with different fonts; Update shows labelFocus_
				// over label_ when focused or checked.
				labelFocus_ = gfxGrip_.CreateTextChild(labelLayerName, fontFocus, true);

				// Align like a button by default
				label_.TextAlignment = TextAlignment.Center;
				labelFocus_.TextAlignment = TextAlignment.Center;
			}

			// OnEnterFocus plays this only when asked to and the id is non-empty.
			SoundIdHover = "default_button_hover";	// Just a default
		}

		#endregion

		#region private functions

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

			// Initialize intro effect
			gfxGrip_.DynaOpacity.InitializeLinear(GlowVelocity, true);
			if (gfxFocus_ != null)
			{
				gfxFocus_.Opacity = 0;
				gfxFocus_.DynaOpacity.InitializeLinear(GlowVelocity, true);
			}
			if (gfxCheckMarker_ != null)
			{
				gfxCheckMarker_.Opacity = 0;
				gfxCheckMarker_.DynaOpacity.InitializeLinear(GlowVelocity, true);
			}
			if (labelFocus_ != null)
			{
				labelFocus_.Opacity = 0;
				labelFocus_.DynaOpacity.InitializeLinear(GlowVelocity, true);
			}

			// Init position dynas for drifting effect
			if (SlideOffsetX != 0)
			{
				// Springs are set up only on axes with a nonzero offset.
				GfxGrip.DynaPosX.InitializeSpring(100, 5, 0.2f, true);
				GfxGrip.DynaPosX.SetCutoff(true, 1.0f, 0.1f);
			}

			if (SlideOffsetY != 0)
			{
				GfxGrip.DynaPosY.InitializeSpring(100, 5, 0.2f, true);
				GfxGrip.DynaPosY.SetCutoff(true, 1.0f, 0.1f);
			}
		}

		/// <summary>
		/// Runs per update and overwrites opacities each time: the focus graphic tracks focus, the
		/// check marker tracks Checked, and the grip uses 1 when enabled or DisabledOpacity
		/// otherwise (0.5 by default, 0.2 for SlideButton).
		/// </summary>
		protected override void Update(UpdateEventArgs e)
		{
			base.Update(e);

			// Make sure the GFX clips are showing correctly
			bool focus = HasFocus();

			if (labelFocus_ != null)
				labelFocus_.Opacity = ((checked_ || focus) ? 1 : 0);

			if (gfxFocus_ != null)
				gfxFocus_.Opacity = (focus ? 1 : 0);

			if (gfxCheckMarker_ != null)
				gfxCheckMarker_.Opacity = (checked_ ? 1 : 0);

			// Slide-offset "drift" effect when getting input focus
			GfxGrip.PosX = (focus ? slideOffsetX_ : 0);
			// Focused buttons move the grip by the slide offsets and unfocused ones return to 0.
			GfxGrip.PosY = (focus ? slideOffsetY_ : 0);

			// Enabled-disabled opacity effect
			gfxGrip_.Opacity = (IsEnabled() ? 1.0f : disabledOpacity_);
		}

		// InteractiveClip

		public override void OnEnterFocus(bool playSound)
		{
			base.OnEnterFocus(playSound);

			if (playSound && !String.IsNullOrEmpty(soundIdHover_))
				Stage.PlaySound(soundIdHover_);
		}

		/// <summary>
		/// Disabled buttons refuse focus; the base InteractiveClip always refuses.
		/// </summary>
		public override bool CanAcceptFocus()
		{
			return IsEnabled();
		}

		#endregion
	}
}
