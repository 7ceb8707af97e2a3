/*
 * Builds an unlit, additive, double-sided trail effect on load and parents it to the owning
 * object's geometry, so the trail moves with it.
 */
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Math;

namespace GartaLix.ObjectSystem.Tests
{
    /// <summary>
    /// Test component that attaches a trail effect to its game object.
    /// </summary>
    [GameObjectComponent]
    public class VfxTester : Component
    {

        protected override void OnLoad(LoadEventArgs e)
        {

            base.OnLoad(e);

            NullObject gfx = GameObject.GeometricObject;

            // Objects without geometry have nothing to attach the trail to, so no trail is created
            // for them.
            if (gfx == null)
                return;

            GeometricObject trailGfx = new GeometricObject();
            trailGfx.Lighting = false;

            // Trail width is 0.4 and fade-out time is 1.0. The minimum distance between trail
            // vertices is 0.2.
            Trail trail = new Trail();
            trail.Width = 0.4f;
            trail.MinVertexDistance = 0.2f;
            trail.FadeOutDuration = 1.0f;
            trailGfx.Modifiers.Add(trail);

            Material trailMaterial = new Material();
            trailMaterial.BlendMode = Engine.Imaging.BlendMode.Additive;
            trailMaterial.Shader = "shaders\\Trail.cgfx";
            trailMaterial.ColorMap = "effects\\particle_cloud1.png";
            trailMaterial.DoubleSided = true;
            trailGfx.Materials.Add(trailMaterial);


            // The trail goes into the scene first. The parent link to gfx is set after that.
            GameWorld.Scene.Objects.Add(trailGfx);

            //attach to the object's graphics
            trailGfx.Parent = gfx;
        }
    }


}
