/*
 * Holds the editable settings of a joint-bound light and shows a preview of it in the editor
 * through a LightHolder. Each setter stores the value and then calls UpdatePreviewParameters.
 * OnUpdate moves the preview light to the game object's position plus the preview offset for the
 * current time. The fade durations are clamped because LightHolder divides by them to get its fade
 * speeds.
 */
using System.ComponentModel;
using System.Drawing.Design;

using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Imaging;
using Engine.Math;

using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem.Templates
{
    /// <summary>
    /// Template of a light bound to a joint (FxBinder's "light:" entries): its colour, intensity,
    /// reach and how fast it fades in and out.
    /// </summary>
    [GameObjectComponent]
    public class TemplateLight : TemplateWithPreview
    {
        [Category("(b) Light")]
        public Color3 Color
        {
            get { return color_; }
            set
            {
                color_ = value;
                UpdatePreviewParameters();
            }
        }

        [Category("(b) Light")]
        [Editor("Gde.Editors.NumberEditor, Gde", typeof(UITypeEditor))]
        public float Intensity
        {
            get { return intensity_; }
            set
            {
                intensity_ = value;
                UpdatePreviewParameters();
            }
        }

        [Category("(b) Light")]
        [Editor("Gde.Editors.NumberEditor, Gde", typeof(UITypeEditor))]
        public float Radius
        {
            get { return radius_; }
            set
            {
                radius_ = value;
                UpdatePreviewParameters();
            }
        }

        [Category("(e) Others")]
        public float GlobalFadeInDuration
        {
            get { return globalFadeInDuration_; }
            set
            {
                // Clamping keeps 1 / duration finite in LightHolder: 0 becomes 0.001, which is a
                // fade speed of 1000 per second, and 20 becomes 10.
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
        /// The preview is a LightHolder built from this template, so it reads colour, radius,
        /// intensity and fade durations straight from these properties.
        /// </summary>
        protected override FxInstance CreatePreviewInstance()
        {
            return new LightHolder(this);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            LightHolder previewInstance = GetPreviewObject() as LightHolder;
            // There is nothing to move when no preview exists or the preview is not a LightHolder.
            if (previewInstance == null) return;

            // e.Time is passed on, so the preview offset can change over time.
            previewInstance.SetPosition(GameObject.Position + GetPreviewPosition(e.Time));
        }

        private Color3 color_ = Color3.White;
        private float intensity_ = 1.0F;
        private float radius_ = 10.0F;
        private float globalFadeInDuration_ = 0.1F;
        private float globalFadeOutDuration_ = 0.3F;
    }
}  // namespace GartaLix.ObjectSystem.Templates
