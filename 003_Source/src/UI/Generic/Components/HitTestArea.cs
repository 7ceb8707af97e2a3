/*
 * An invisible rectangular hit region that tracks whether the mouse is over its bound geometry
 * layer. It passes focus and mouse capture to its InteractiveClip parent. Each UpdateInput pass
 * maps the mouse from normalized screen coordinates into the clip's local space and tests it
 * against the layer's edges. The result counts only when the area is enabled and no other clip has
 * already captured the mouse in that pass. Depending on ChangeFocusOnMouseOver, focus moves to the
 * parent either when the mouse enters or when the left button is held over the area.
 */
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Input;
using Engine.Imaging;
using Engine.Math;
using Engine.Framework;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Generic.Components
{
	public class HitTestArea : DisplayClip
	{
		#region Static Fields (1) 

		/// <summary>
		/// When true, the area is drawn half-transparent and its layer is tinted by hover state.
		/// </summary>
		private static readonly bool HIT_TEST_DEBUG = false;

		#endregion Static Fields 

		#region Application Methods 

		public HitTestArea(DisplayStage stage, string geometryLayerName)
			: base(stage)
		{
			// Without a layer name no geometry is bound, and IsPosInArea then always reports
			// false.
			if (!string.IsNullOrEmpty(geometryLayerName))
			{
				BindGeometryLayer(geometryLayerName);
			}

			Opacity = HIT_TEST_DEBUG ? 0.5f : 0;
			useOpacityOptimisation_ = false;
		}

		#endregion Application Methods 

		#region DisplayClip Overrides 

		protected override void UpdateInput(UpdateInputUiEventArgs e)
		{
			base.UpdateInput(e);

			localMousePos_ = CalculateLocalMousePos();
			// The previous value is kept to detect the moment the mouse enters.
			bool valueBeforeCalc = isMouseOver_;
			// Reset each pass, so a disabled area or a stage with input off always reports
			// not-over.
			isMouseOver_ = false;

			InteractiveClip interactiveParent = Parent as InteractiveClip;

			if (Enabled && Stage.InputEnabled)
			{
				// If an earlier clip already took the mouse this pass, this area does not count as
				// hovered.
				if (e.MouseCapturer == null) isMouseOver_ = IsPosInArea(localMousePos_);
				else isMouseOver_ = false;

				if (changeFocusOnMouseOver_)
				{
					// Focus moves only on the false-to-true transition, not on every frame the
					// mouse stays inside.
					if ((valueBeforeCalc != isMouseOver_ && isMouseOver_) && (interactiveParent != null))
					{
						e.InputManager.SetFocusedItem(interactiveParent);
					}
				}
				else
				{
					if (isMouseOver_ && InputHandler.IsMouseButtonDown(MouseButton.Left) && (interactiveParent != null))
					{
						e.InputManager.SetFocusedItem(interactiveParent);
					}
				}
			}

			if (isMouseOver_)
			{
				// Claims the mouse for the parent so areas handled later in the same pass see a
				// capturer. When the parent is not an InteractiveClip, null is written.
				e.MouseCapturer = interactiveParent;
			}

			if (HIT_TEST_DEBUG && GeomLayer != null)
			{
				GeomLayer.Color = isMouseOver_ ? new Color3(1, .5f, .5f) : new Color3(.75f, .75f, .75f);
			}
		}

		#endregion DisplayClip Overrides 

		#region Fields (4) 

		private bool changeFocusOnMouseOver_ = true;

		private bool isEnabled_ = true;
		private bool isMouseOver_;
		private Vector2 localMousePos_ = Vector2.Zero;

		#endregion Fields 

		#region Properties (3) 

		[NonSerializable]
		public bool Enabled
		{
			get
			{
				// The stored flag only matters when mouse UI is switched on globally and the stage
				// is in Mouse input mode; otherwise the area is disabled.
				if (!GlobalConfig.USE_MOUSE_IN_UI) return false;

				// Enabled is only true if all required conditions are fulfilled
				if (Stage.InputMgr.GetInputMode() != InputHandlerUi.InputMode.Mouse) return false;

				// and finally return the state value
				return isEnabled_;
			}
			set { isEnabled_ = value; }
		}

		[NonSerializable]
		public bool ChangeFocusOnMouseOver
		{
			get { return changeFocusOnMouseOver_; }
			set { changeFocusOnMouseOver_ = value; }
		}

		#endregion Properties 

		#region Methods (4) 


		// Public Methods (1) 

		public bool IsMouseOver()
		{
			return isMouseOver_;
		}

		// Private Methods (3) 

		private Vector2 CalculateLocalMousePos()
		{
			// The 0–1 mouse position is scaled to the reference screen size, so 0.5 becomes half
			// the reference width or height.
			Vector2 mousePos = Helpers.GetMousePos01();
			mousePos.X *= GlobalConfig.REFERENCE_SCREEN_SIZE_X;
			mousePos.Y *= GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
			AffineTransform transformation = Transformation;
			// Inverting the clip's transformation maps reference-screen coordinates back into this
			// clip's local space, where the layer edges are expressed.
			transformation.Invert();
			Vector3 transformHelper = (Vector3)mousePos;
			transformHelper.X = mousePos.X;
			transformHelper.Y = mousePos.Y;
			transformHelper.Transform(transformation);
			return new Vector2(transformHelper.X, transformHelper.Y);
		}

		private bool IsPosInArea(Vector2 pos)
		{
			if (GeomLayer == null)
			{
				return false;
			}

			// Edges are inclusive, so a point lying exactly on Top, Bottom, Left or Right counts
			// as inside; Top is treated as the smaller Y value.
			if (pos.Y < GeomLayer.Top)
			{
				return false;
			}
			if (pos.Y > GeomLayer.Bottom)
			{
				return false;
			}
			if (pos.X < GeomLayer.Left)
			{
				return false;
			}
			if (pos.X > GeomLayer.Right)
			{
				return false;
			}

			return true;
		}

		#endregion Methods 
	}
}
