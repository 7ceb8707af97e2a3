/*
 * Engine component that defines a flat rectangular area around its game object for the minimap,
 * exposing it as an oriented Box and pushing its size into a sibling BoxRenderer. Width and Height
 * edits refresh the renderer at once, and OnLoad refreshes once more and hides the renderer
 * outside design mode.
 */
using System.ComponentModel;
using Engine;
using Engine.Graphics;
using Engine.ObjectSystem;
using Engine.Math;

namespace GartaLix.ObjectSystem.Tools
{
	[GameObjectComponent]
	public class MiniMapBoundingBox : Engine.ObjectSystem.Component
	{
		/// <summary>
		/// Full extents: Width is stored in X and Height in Z, while Y keeps its initial 10.
		/// </summary>
		Vector3 boxDimensions = Vector3.UnitY * 10;

		Box internalBox_ = new Box();

		BoxRenderer boxRender_;

		[Category("Box Parameters")]
		[DisplayName("Width")]
		public float Width
		{
			get { return boxDimensions.X; }
			set { boxDimensions.X = value; RefreshMinimapBox(); }
		}
		[Category("Box Parameters")]
		[DisplayName("Height")]
		public float Height
		{
			get { return boxDimensions.Z; }
			set { boxDimensions.Z = value; RefreshMinimapBox(); }
		}

		public Engine.Math.Box MathBox
		{
			get
			{
				if (GameObject != null)
				{
					// Built from the object's position and rotation basis with half of
					// boxDimensions as the third argument; internalBox_ is rebuilt on every read.
					internalBox_ = new Box(GameObject.Position, GameObject.Transformation.Basis, boxDimensions * 0.5f);
				}
				else
				{
					internalBox_ = new Box(Vector3.Zero, Matrix3.Identity, Vector3.Zero);
				}

				return internalBox_;
			}
		}

		public Vector3 Postition
		{
			get
			{
				if (GameObject != null)
					return GameObject.Position;
				return Vector3.Zero;
			}
		}

		public AffineTransform Transformation
		{
			get
			{
				if (GameObject != null)
					return GameObject.Transformation;
				return AffineTransform.Identity;
			}
		}

		private void RefreshMinimapBox()
		{
			if (GameObject == null) return;
			boxRender_ = GameObject.Components.TryGetItemOfType<BoxRenderer>();
			if (boxRender_ != null)
			{
				boxRender_.Dimensions = MathBox.Dimensions;
			}
		}

        protected override void OnLoad(LoadEventArgs e)
		{
			base.OnLoad(e);

			RefreshMinimapBox();
			if(!e.DesignMode && boxRender_ != null)
				boxRender_.Visible = false;
		}

	}
}
