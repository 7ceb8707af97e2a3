/*
 * Fades a game object's mesh through a smoothed opacity. SetVanish sets the target, and each
 * update advances it and applies it in one of three ways: a shader dissolve, scaling from the
 * captured original scale, or on/off visibility. A VanishExternalDetector whose game object name
 * matches ExternalDetector drives it.
 */
using Engine;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;
using System.ComponentModel;

using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.VanishSystem
{
    [GameObjectComponent]
    public class VanishUser : Component
    {
        public enum VanishBehavior
        {
            Dissolve,
            Scale,
            StiffVisibility
        }

        [DisplayName("External detector")]
        [TypeConverter(typeof(GameObjectNameConverter))]
        public string ExternalDetector
        {
            get { return externalDetector_; }
            set { externalDetector_ = value; }
        }

        [DisplayName("Vanishing Behavior")]
        public VanishBehavior VanishingBehavior
        {
            get { return behavior_; }
            set { behavior_ = value; }
        }

        DynamicFloat userOpacity_ = DynamicFloat.Zero;
        string externalDetector_ = "";
        VanishBehavior behavior_;
        Vector3 basicScale_ = new Vector3(1.0f, 1.0f, 1.0f);
        bool basicScaleCaptured_ = false;

        public VanishUser()
        {
            userOpacity_ = new DynamicFloat(1.0f);
            userOpacity_.InitializeLinear(1.5f, false);

            if ((base.GameObject == null) || base.GameObject.MeshRenderer == null) return;

            basicScale_ = base.GameObject.LocalScale;
        }

        public void SetVanish(bool vanish, float vanishingDegree)
        {
            // A degree of 0 shrinks Scale users to zero and hides StiffVisibility users, while
            // unvanishing restores 1.
            userOpacity_.SetValue(vanish ? vanishingDegree : 1.0f);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if ((base.GameObject == null) || base.GameObject.MeshRenderer == null) return;

            // The scale is captured on the first update that has a mesh renderer, before Scale
            // behavior changes it, so later frames scale from the original.
            if (!basicScaleCaptured_)
            {
                basicScale_ = base.GameObject.LocalScale;
                basicScaleCaptured_ = true;
            }

            userOpacity_.Update(e.TimeStep);

            switch (behavior_)
            {
                case VanishBehavior.Dissolve:
                    // Dissolve is the smoothed inverse of opacity: opacity 0.5 gives 0.5, and
                    // opacity 0.25 gives smoothstep of 0.75, which is 0.84375.
                    float dist = Functions.SmoothStep(0.0f, 1.0f, 1.0f - userOpacity_.GetValue());
                    Helpers.SetDissolveWithShaderTechnique(base.GameObject.MeshRenderer, dist, true);
                    break;
                case VanishBehavior.Scale:
                    // Because the lower edge is 0.01, any opacity at or below it gives a zero
                    // scale.
                    base.GameObject.LocalScale = basicScale_ * Functions.SmoothStep(0.01f, 1.0f, userOpacity_.GetValue());
                    break;
                case VanishBehavior.StiffVisibility:
                    // Visibility switches at half opacity.
                    base.GameObject.MeshRenderer.Visible = userOpacity_.GetValue() > 0.5f ? true : false;
                    break;
            }

        }

    }
}
