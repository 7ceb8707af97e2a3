/*
 * A clip that draws a string with a font instead of showing its layer. The bound layer stays
 * hidden unless text-area debugging is on, and serves only as a positioned box. PaintText, reached
 * through RecursivelyPaintTexts, draws at the cached transform origin using the inherited
 * calculated opacity.
 */
using System;
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.Imaging;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;
using Console = System.Console;



namespace GartaLix.ObjectSystem.UI.Generic
{
	namespace Components
	{
		public class TextClip : DisplayClip
		{
			protected RenderableFont	font_;
			protected TextAlignment		textAlignment_;
			protected Color3			textColor_ = Color3.White;
			protected string			text_ = "";


			public TextClip(DisplayStage stage, RenderableFont font) : base(stage)
			{
				font_ = font;
			}

			protected override void PaintText()
			{
				base.PaintText();

				// Uses the same threshold as layer visibility, so text disappears when a layer in
				// the same place would.
				if ( CalculatedOpacity <= MIN_OPACITY ) {
					return;
				}

				Vector2 posToDrawAt;
				Vector2 dimensions;

				// position
				AffineTransform transform = Transformation;
				Vector3 translation = transform.Origin;
				// The draw position is the origin of the clip's cached transform.
				posToDrawAt	= new Vector2(translation.X, Transformation.Origin.Y);

				// for font clip bounds
				if ( GeomLayer != null ) {
					// With a layer, the alignment offset of the layer's location is added, and the
					// text is laid out within the layer's width and height.
					posToDrawAt.X += GeomLayer.X;
					posToDrawAt.Y += GeomLayer.Y;
					dimensions = new Vector2(GeomLayer.Width, GeomLayer.Height);

					font_.Type(text_, posToDrawAt.X, posToDrawAt.Y, dimensions.X, dimensions.Y, textAlignment_, textColor_, CalculatedOpacity);
				}
				// regular font clip bounds
				else {
					// Without a layer, the text is drawn at the origin with no bounding box.
					font_.Type(text_, posToDrawAt.X, posToDrawAt.Y, textAlignment_, textColor_, CalculatedOpacity);
				}
			}

			#region Accessors/Mutators

			/// <summary>
			/// The layer is hidden unless DEBUG_DISPLAY_TEXT_AREAS is set, in which case the text
			/// area is shown.
			/// </summary>
			protected override bool GeometryAlwaysHidden
			{
				get {
					if ( !GlobalConfig.DEBUG_DISPLAY_TEXT_AREAS ) {
						return true;
					}

					return false;
				}
			}

			/// <summary>
			/// Returning 1 keeps the layer's authored opacity out of the text; only DynaOpacity,
			/// pulsing and parents affect it.
			/// </summary>
			protected override float GrabOryginalOpacity()
			{
				// opacity handled by font
				return 1.0f;
			}

			public virtual string Text
			{
				get				{ return text_; }
				set				{ text_ = value; }
			}
			public TextAlignment TextAlignment
			{
				get				{ return textAlignment_; }
				set				{ textAlignment_ = value; }
			}
			public Color3 TextColor
			{
				get				{ return textColor_; }
				set				{ textColor_ = value; }
			}
			public RenderableFont Font
			{
				get				{ return font_; }
				set				{ font_ = value; }
			}

			#endregion Accessors/Mutators
		}
	}
}
