/*
 * Test component for an animation and for emissive colour. On start it builds a manual animation
 * controller from the rigged mesh's "open_hack" animation and keeps the mesh's material
 * collection. Each update sets the animation's time progress to 1 while W is held and to 0
 * otherwise, then updates the controller. It also cycles the emissive colour of the fourth
 * material using three sine waves of different frequencies.
 */
using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Input;
using Engine.Framework;
using Engine.Imaging;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem.Tests
{
    [GameObjectComponent]
    public class TestA : Component
    {
        //================================================================================
        //################################################################################
        MaterialCollection materials_;
        Material mat0_;
        ManualAnimationController animCtrl_;
        Color3 emissiveColor_ = Color3.Black;
        /// <summary>
        /// The animation controller is set up before the geometry checks, so it works even when the
        /// object has no geometry or no materials.
        /// </summary>
        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);
            InitAnimationController();
            // Without geometry both material fields stay null, which turns off the colour cycling
            // in OnUpdate.
            if (null == GameObject.MeshRenderer.GeometricObject)
                return;
            this.materials_ = GameObject.MeshRenderer.GeometricObject.Materials;
            if (materials_.Count == 0)
                return;

            // mat0_ being set is what lets OnUpdate run the colour cycling.
            this.mat0_ = materials_[0];

        }
        //================================================================================
        //--------------------------------------------------------------------------------
        void InitAnimationController()
        {
            if (GameObject.RiggedMeshRenderer == null)
                return;

            var anim = this.GameObject.RiggedMeshRenderer.MotionMixer.Animations.TryGetNamedItem("open_hack");
            if (anim == null)
                return;

            // Animation on the rigged renderer is turned off when the debug flag is set.
            this.GameObject.RiggedMeshRenderer.Animated = !GlobalConfig.DEBUG_NO_ANIMATIONS;

            this.animCtrl_ = new ManualAnimationController(this.GameWorld, anim, 0.5f);
        }
        //================================================================================
        //--------------------------------------------------------------------------------
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            if (animCtrl_ != null)
            {
                // The target progress is set every frame, 1 while W is held and 0 once it is
                // released, and the controller is then updated with this frame's arguments.
                var set1 = InputHandler.IsKeyDown(KeyCode.W);
                if (set1)
                    animCtrl_.SetTimeProgress01(1f);
                else
                    animCtrl_.SetTimeProgress01(0f);

                animCtrl_.Update(e);
            }

            if (mat0_ == null)
                return;

            // Each channel is 0.5 + 0.5·sin(f·t), so it stays between 0 and 1, and the different
            // frequencies keep the channels out of step. Example: at time 0 all three channels are
            // 0.5.
            emissiveColor_.R = 0.5f + 0.5f * Functions.Sin(2.3f * e.Time);
            emissiveColor_.G = 0.5f + 0.5f * Functions.Sin(1.7f * e.Time);
            emissiveColor_.B = 0.5f + 0.5f * Functions.Sin(1.3f * e.Time);

            // Index 3 needs at least four materials; with fewer, no colour is written.
            if (this.materials_.Count > 3)
                this.materials_[3].EmissiveColor = this.emissiveColor_;

        }
        //================================================================================
    }
}
