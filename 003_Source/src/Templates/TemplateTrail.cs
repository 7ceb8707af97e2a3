/*
 * Editor template that holds every setting of a trail effect and creates a TrailInstance as its
 * preview. Each setter stores its value and then calls UpdatePreviewParameters, so an edit in the
 * property grid reaches the preview immediately. The instance reads the trail, material and
 * display values in its UpdateParameters, and feeds the global fade durations into its opacity
 * controller. On each update the template moves the preview to the game object's position plus a
 * time-dependent offset from GetPreviewPosition, which gives the trail motion to draw.
 */
using System.ComponentModel;
using System.Drawing.Design;

using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.Physics;
using Engine.ObjectSystem;
using Engine.Imaging;
using Engine.Math;

using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Templates
{
    [GameObjectComponent]
    public class TemplateTrail : TemplateWithPreview
    {
			/// <summary>
			/// Copied to the trail modifier by TrailInstance.UpdateParameters, together with the
			/// other "(b) Trail" values below.
			/// </summary>
			[Category("(b) Trail")]
			[Editor("Gde.Editors.NumberEditor, Gde", typeof(UITypeEditor))]
			public float MinVertexDistance
			{
				get { return minVertexDistance_; }
				set
				{
					minVertexDistance_ = value;
					UpdatePreviewParameters();
				}
			}

			[Category("(b) Trail")]
			[Editor("Gde.Editors.NumberEditor, Gde", typeof(UITypeEditor))]
			public float Width
			{
				get { return width_; }
				set
				{
					width_ = value;
					UpdatePreviewParameters();
				}
			}

			[Editor("Gde.Editors.NumberEditor, Gde", typeof(UITypeEditor))]
			[Category("(b) Trail")]
			public float FadeInDuration
			{
				get { return fadeInDuration_; }
				set
				{
					fadeInDuration_ = value;
					UpdatePreviewParameters();
				}
			}

			[Editor("Gde.Editors.NumberEditor, Gde", typeof(UITypeEditor))]
			[Category("(b) Trail")]
			public float FadeOutDuration
			{
				get { return fadeOutDuration_; }
				set
				{
					fadeOutDuration_ = value;
					UpdatePreviewParameters();
				}
			}

			[Category("(b) Trail")]
			public int SegmentLimit
			{
				get { return segmentLimit_; }
				set
				{
					segmentLimit_ = value;
					UpdatePreviewParameters();
				}
			}

			/// <summary>
			/// Path passed to AssetBuilder.BuildTexture each time the instance updates its
			/// parameters. It stays null until set.
			/// </summary>
			[Editor("Gde.Editors.PathEditor, Gde", typeof(UITypeEditor))]
			[Category("(c) Material")]
			public string ColorMap
			{
				get { return colorMap_; }
				set
				{
					colorMap_ = value;
					UpdatePreviewParameters();
				}
			}

			/// <summary>
			/// Applied to the preview material along with ColorMap. Lighting, AffectedByFog,
			/// DepthMask and DepthTest go to the geometric object instead.
			/// </summary>
			[Category("(c) Material")]
			public BlendMode BlendMode
			{
				get { return blendMode_; }
				set
				{
					blendMode_ = value;
					UpdatePreviewParameters();
				}
			}

			[Editor("Gde.Editors.BooleanEditor, Gde", typeof(UITypeEditor))]
			[Category("(d) Display")]
			public bool Lighting
			{
				get { return lighting_; }
				set
				{
					lighting_ = value;
					UpdatePreviewParameters();
				}
			}

			[Category("(d) Display")]
			[Editor("Gde.Editors.BooleanEditor, Gde", typeof(UITypeEditor))]
			public bool AffectedByFog
			{
				get { return affectedByFog_; }
				set
				{
					affectedByFog_ = value;
					UpdatePreviewParameters();
				}
			}

			[Category("(d) Display")]
			public DepthMask DepthMask
			{
				get { return depthMask_; }
				set
				{
					depthMask_ = value;
					UpdatePreviewParameters();
				}
			}

			[Editor("Gde.Editors.BooleanEditor, Gde", typeof(UITypeEditor))]
			[Category("(d) Display")]
			public bool DepthTest
			{
				get { return depthTest_; }
				set
				{
					depthTest_ = value;
					UpdatePreviewParameters();
				}
			}

			[Category("(e) Others")]
			public float GlobalFadeInDuration
			{
				get { return globalFadeInDuration_; }
				set
				{
					// The instance divides 1 by this value, so it is clamped to between 0.001 and
					// 10. For example, 0 becomes 0.001, giving a rate of 1000, and 25 becomes 10.
					globalFadeInDuration_ = Functions.Clamp(value, 0.001F, 10.0F);
					UpdatePreviewParameters();
				}
			}

			[Category("(e) Others")]
			public float GlobalFadeOutDuration
			{
				get { return globalFadeOutDuration_; }
				set
				{
					globalFadeOutDuration_ = Functions.Clamp(value, 0.001F, 10.0F);
					UpdatePreviewParameters();
				}
			}

			/// <summary>
			/// Called by the base template to build the preview, which receives this template and
			/// reads its values directly.
			/// </summary>
			protected override FxInstance CreatePreviewInstance()
			{
				return new TrailInstance(this);
			}

			protected override void OnUpdate(UpdateEventArgs e)
			{
				base.OnUpdate(e);

				// The cast yields null when no preview exists or it is another type, and the
				// update then stops here.
				TrailInstance previewInstance = GetPreviewObject() as TrailInstance;
				if (previewInstance == null) return;

				// Preview placement is fed from the game time, so the preview trail keeps moving
				// while nothing is edited.
				previewInstance.SetPosition(GameObject.Position + GetPreviewPosition(e.Time));
			}

			/// <summary>
			/// Defaults are a trail depth mask, depth test on, additive blending, width and vertex
			/// spacing of 1, and no segment limit value.
			/// </summary>
			private DepthMask depthMask_ = DepthMask.Trail;
			private bool depthTest_ = true;
			private bool lighting_;
			private bool affectedByFog_;
			private float minVertexDistance_ = 1.0F;
			private float width_ = 1.0F;
			private float fadeInDuration_ = 0.1F;
			private float fadeOutDuration_ = 1.0F;
			private int segmentLimit_;
			private string colorMap_;
			private BlendMode blendMode_ = BlendMode.Additive;
			/// <summary>
			/// Field initializers bypass the setter clamp. These defaults, 0.1 for fade-in and 0.3
			/// for fade-out, already fall inside the clamp range.
			/// </summary>
			private float globalFadeInDuration_ = 0.1F;
			private float globalFadeOutDuration_ = 0.3F;
    }
}  // namespace GartaLix.ObjectSystem.Templates
