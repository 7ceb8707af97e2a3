/*
 * Drives one trail effect in the scene. On initialization it builds a trail modifier, a material
 * using the trail shader, and a geometric object that holds both, adds that object to the scene,
 * and copies the template's settings onto all three. A linear opacity controller handles fading:
 * starting switches it to the template's global fade-in rate and sets it to 1, and stopping
 * switches it to the fade-out rate and sets it to 0. Each update advances the controller, scales
 * its value by the parent's dissolve, and hides the object below a minimum opacity. It also
 * restarts the trail when the trail becomes visible again and moves the object to the spatial
 * object's world position. One of the Initialize overloads must run before any update, because the
 * scene objects are only created there.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Templates;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Fx
{
    public class TrailInstance : FxInstance
    {
			private TemplateTrail template_;
			private GeometricObject geometricObject_;
			private Trail trail_;
			private Material material_;
			/// <summary>
			/// Holds a placeholder until InitTrail replaces it with a fresh controller.
			/// </summary>
			private DynamicFloat opacityCtrl_ = DynamicFloat.Zero;

			public static readonly float MIN_OPACITY = GlobalConfig.MIN_OPACITY;

			public TrailInstance(TemplateTrail template)
			{
				template_ = template;
			}

			internal override void Initialize(GameWorld gameWorld, GameObject gameObject)
			{
				base.Initialize(gameWorld, gameObject);

				InitTrail();
			}

			internal override void Initialize(GameWorld gameWorld, RiggedObject riggedObject)
			{
				base.Initialize(gameWorld, riggedObject);

				InitTrail();
			}

			/// <summary>
			/// Shared by both Initialize overloads after their base call. It ends with TurnedOn
			/// false and OnStop, so a new trail starts switched off with its controller set toward
			/// 0.
			/// </summary>
			private void InitTrail()
			{
				trail_ = new Trail();

				material_ = new Material();
				material_.Shader = "shaders\\Trail.cgfx";

				geometricObject_ = new GeometricObject();
				geometricObject_.Modifiers.Add(trail_);
				geometricObject_.Materials.Add(material_);

				GameWorld.Scene.Objects.Add(geometricObject_);

				// Opacity is zeroed before the controller is seeded from it, so the controller
				// starts at 0.
				material_.Opacity = 0.0F;

				opacityCtrl_ = new DynamicFloat();
				opacityCtrl_.SetValue(material_.Opacity);
				// The argument is the reciprocal of the duration: a 0.1 duration gives 10. The
				// template clamps durations to at least 0.001, so this never divides by zero.
				opacityCtrl_.InitializeLinear(1.0F / template_.GlobalFadeInDuration, true);

				UpdateParameters();

				TurnedOn = false;
				OnStop();
			}

			/// <summary>
			/// The null checks let this run before InitTrail has created the scene objects. The
			/// color map texture is rebuilt on every call.
			/// </summary>
			internal override void UpdateParameters()
			{
				base.UpdateParameters();

				if (geometricObject_ != null)
				{
					geometricObject_.Lighting = template_.Lighting;
					geometricObject_.AffectedByFog = template_.AffectedByFog;
					geometricObject_.DepthMask = template_.DepthMask;
					geometricObject_.DepthTest = template_.DepthTest;
				}

				if (trail_ != null)
				{
					trail_.MinVertexDistance = template_.MinVertexDistance;
					trail_.Width = template_.Width;
					trail_.FadeInDuration = template_.FadeInDuration;
					trail_.FadeOutDuration = template_.FadeOutDuration;
					trail_.SegmentLimit = template_.SegmentLimit;
				}

				if (material_ != null)
				{
				    material_.ColorMap = AssetBuilder.BuildTexture(template_.ColorMap);
					material_.DoubleSided = true;
					material_.BlendMode = template_.BlendMode;
				}

			}

			internal object GetParent()
			{
				if (geometricObject_ == null) return null;
				return (SpatialObject)geometricObject_.Parent;
			}

			internal void SetParent(SpatialObject parent)
			{
				if (geometricObject_ != null)
					geometricObject_.Parent = parent;
			}

			internal Vector3 GetPosition()
			{
				if (geometricObject_ == null) return Vector3.Zero;
				return geometricObject_.Position;
			}

			internal void SetPosition(Vector3 position)
			{
				if (geometricObject_ != null)
					geometricObject_.Position = position;
			}

			protected override void OnStart()
			{
				base.OnStart();

				opacityCtrl_.InitializeLinear(1.0F / template_.GlobalFadeInDuration, true);
				opacityCtrl_.SetValue(1.0F);

			}

			protected override void OnStop()
			{
				base.OnStop();

				opacityCtrl_.InitializeLinear(1.0F / template_.GlobalFadeOutDuration, true);
				opacityCtrl_.SetValue(0.0F);
			}

			internal override void OnUpdate(UpdateEventArgs e)
			{
				base.OnUpdate(e);

				opacityCtrl_.Update(e.TimeStep);

				// Controller value times the remaining non-dissolved share. For example, a
				// controller at 0.8 with a parent dissolve of 0.25 gives 0.8 × 0.75 = 0.6.
				float opacity = opacityCtrl_.GetValue() * (1.0F - GetDissolveFromParent());

				material_.Opacity = opacity;
				geometricObject_.Visible = material_.Opacity > MIN_OPACITY;

				// reset holds the previous enabled state. The trail is cleared only on the frame
				// it goes from disabled to enabled, and is left alone while it stays enabled.
				bool reset = trail_.Enabled;
				trail_.Enabled = geometricObject_.Visible;

				if (!reset && trail_.Enabled)
					trail_.Reset();

				// Without a spatial object the trail keeps its last position.
				SpatialObject spatialObject = GetSpatialObject();
				if (spatialObject != null)
					SetPosition(spatialObject.WorldPosition);
				
			}



			/// <summary>
			/// Sets opacity, visibility and the trail directly, bypassing the controller. The next
			/// OnUpdate recomputes all three from the controller.
			/// </summary>
			internal override void TurnOnOffForEditor(bool turnOn)
			{
				base.TurnOnOffForEditor(turnOn);

				material_.Opacity = turnOn ? 1.0F : 0.0F;
				geometricObject_.Visible = turnOn;
				trail_.Enabled = turnOn;

			}
    }
}  // namespace GartaLix.ObjectSystem.Fx
