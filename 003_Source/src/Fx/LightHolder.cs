/*
 * Holds a light's colour, radius, position and fading intensity for an fx instance built from a
 * TemplateLight. Intensity is a DynamicFloat that moves linearly towards a target. OnStart aims it
 * at the template's intensity using the fade-in speed, and OnStop aims it at zero using the
 * fade-out speed. OnUpdate advances it by the time step and copies the world position of the bound
 * spatial object. Both Initialize overloads end in InitLight, so the light starts switched off.
 */
using Engine.Framework;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Templates;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Fx
{
    /// <summary>
    /// A light bound to a spatial object of a model (FxBinder's "light:" entries): it follows the
    /// spatial object and fades its intensity in and out as the fx is turned on and off.
    /// </summary>
    public class LightHolder : FxInstance
    {
        private TemplateLight template_;
        private Vector3 position_ = Vector3.Zero;
        private Color3 color_ = Color3.Black;
        private float radius_;
        private DynamicFloat intensityCtrl_ = DynamicFloat.Zero;

        public LightHolder(TemplateLight template)
        {
            template_ = template;
        }

        internal override void Initialize(GameWorld gameWorld, GameObject gameObject)
        {
            base.Initialize(gameWorld, gameObject);

            InitLight();
        }

        internal override void Initialize(GameWorld gameWorld, RiggedObject riggedObject)
        {
            base.Initialize(gameWorld, riggedObject);

            InitLight();
        }

        private void InitLight()
        {
            intensityCtrl_ = new DynamicFloat();
            intensityCtrl_.SetValue(0.0F);
            // The speed is 1 / duration, so a change of one intensity unit takes the fade
            // duration; a 0.1 s fade-in gives 10 per second. TemplateLight clamps the durations to
            // at least 0.001, so this never divides by zero.
            intensityCtrl_.InitializeLinear(1.0F / template_.GlobalFadeInDuration, true);

            UpdateParameters();

            // OnStop sets a zero target while the value is already zero, so the light starts dark
            // and stays dark until OnStart.
            TurnedOn = false;
            OnStop();
        }

        internal override void UpdateParameters()
        {
            base.UpdateParameters();

            color_ = template_.Color;
            radius_ = template_.Radius;
        }

        internal void SetPosition(Vector3 position)
        {
            position_ = position;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The fade-in speed is set again on every start because OnStop replaces it with the
            // fade-out speed.
            intensityCtrl_.InitializeLinear(1.0F / template_.GlobalFadeInDuration, true);
            intensityCtrl_.SetValue(template_.Intensity);
        }

        protected override void OnStop()
        {
            base.OnStop();

            intensityCtrl_.InitializeLinear(1.0F / template_.GlobalFadeOutDuration, true);
            intensityCtrl_.SetValue(0.0F);
        }

        internal override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            intensityCtrl_.Update(e.TimeStep);

            // When there is no spatial object, the light keeps its last position.
            SpatialObject spatialObject = GetSpatialObject();
            if (spatialObject != null)
                SetPosition(spatialObject.WorldPosition);
        }

        internal override void TurnOnOffForEditor(bool turnOn)
        {
            base.TurnOnOffForEditor(turnOn);

            // Unlike OnStart and OnStop, the editor toggle sets the target directly and resets the
            // controller, and it leaves the fade speed as it was.
            intensityCtrl_.SetValue(turnOn ? template_.Intensity : 0.0F);
            intensityCtrl_.Reset();
        }
    }
}  // namespace GartaLix.ObjectSystem.Fx
