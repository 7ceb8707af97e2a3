/*
 * Post-process radial blur component that owns a shader loaded from ShaderPath. It keeps that
 * shader in the scene's post-process list exactly while a game world is assigned and Visible is
 * true. Each setter that changes a shader input pushes the new value to the live shader, and
 * changing ShaderPath replaces the shader and sends all current inputs again. Angle and
 * NumberOfSamples also rebuild a table of sine and cosine pairs spread across the angle, which is
 * sent as one array parameter. The camera's aspect ratio is pushed before every render.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Engine;
using Engine.FileSystem;
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using Component = Engine.ObjectSystem.Component;

namespace GartaLix.ObjectSystem.Fx
{
    [GameWorldComponent]
    public class RadialBlur : Component
    {
        RenderLayers layerMask_ = RenderLayers.BehindGUIUntargeted;
        /// <summary>
        /// Default sample count; NumberOfSamples keeps the value at 1 or above.
        /// </summary>
        int nSamples_ = 24;


        public RadialBlur()
        {
            // The shader is created right away, but it isn't added to the scene because visibility
            // starts false and no world is assigned yet.
            ShaderPath = "shaders\\PostProcessRadialBlurSaturation.cgfx";
        }

        /// <summary>
        /// Called when disposing resources.
        /// </summary>
        /// <param name="disposing">Whether Dispose() has been called (otherwise destructor).</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                if (shader_ != null)
                {
                    // Only a visible shader in a world was added to the list, so only then does it
                    // need removing before disposal.
                    if (GameWorld != null && visible_)
                        GameWorld.Scene.PostProcessShaders.Remove(shader_);

                    shader_.Dispose();
                    shader_ = null;
                }

                shaderPath_ = null;
                shaderTechniqueName_ = null;
                sinCosTable_ = null;
            }
            base.Dispose(disposing);
        }

        [Category("Material"), DisplayName("Shader")]
        [ShaderPath]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
           "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string ShaderPath
        {
            get { return shaderPath_; }
            set
            {
                // Setting the same path again does nothing, so the shader isn't reloaded.
                if (shaderPath_ != value)
                {
                    if (shader_ != null)
                    {
                        // If one GameWorld is assigned and the renderon is visible, remove the shader
                        if (GameWorld != null && visible_)
                        {
                            GameWorld.Scene.PostProcessShaders.Remove(shader_);
                        }

                        shader_.Dispose();
                        shader_ = null;
                    }

                    shaderPath_ = value;

                    // A null or empty path leaves the component without a shader. Parameter
                    // setters then only store their values, and UpdateSinCosTable drops the table.
                    if (!string.IsNullOrEmpty(shaderPath_))
                    {
                        // A new shader gets every current input, because the parameters set on the
                        // old shader are lost with it.
                        shader_ = new Shader(shaderPath_);
                        shader_.TechniqueName = shaderTechniqueName_;
                        shader_.LayerMask = (int)LayerMask;
                        shader_.SetParameterVector2("Center", Center);
                        shader_.SetParameterSingle("Angle", Angle);
                        shader_.SetParameterInt32("NumberOfSamples", nSamples_);
                        UpdateSinCosTable();

                        if (GameWorld != null && visible_)
                        {
                            GameWorld.Scene.PostProcessShaders.Add(shader_);
                        }

                    }
                }
            }
        }


        string shaderPath_;
        string shaderTechniqueName_;
        [Category("Material"), DisplayName("ShaderTechnique")]
        [DefaultValue(null)]
        public string ShaderTechniqueName
        {
            get { return shaderTechniqueName_; }
            set
            {
                // The value is stored even with no shader, so a shader created later through
                // ShaderPath picks it up.
                shaderTechniqueName_ = value;
                if (shader_ != null)
                    shader_.TechniqueName = shaderTechniqueName_;
            }
        }


        Shader shader_;
        /// <summary>
        /// Gets the generated shader.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public Shader Shader
        {
            get { return shader_; }
        }



        [Category("Appearance")]
        public RenderLayers LayerMask
        {
            get { return layerMask_; }
            set
            {
                // Stored first so that later shaders are created with it too.
                layerMask_ = value;
                if (shader_ != null)
                {
                    shader_.LayerMask = (int)layerMask_;
                }
            }
        }



        Vector2 center_;
        [Category("Appearance"),]
        public Vector2 Center
        {
            get { return center_; }
            set
            {
                // Only a real change is sent to the shader.
                if (center_ != value)
                {
                    center_ = value;

                    if (shader_ != null)
                        shader_.SetParameterVector2("Center", center_);
                }

            }
        }

        float angle_ = 0;
        [Category("Appearance")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
      "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [FullAngle]
        [TypeConverter(typeof(DegreeConverter))]
        public float Angle
        {
            get { return angle_; }
            set
            {
                // A change of angle also rebuilds the sample table, since every entry depends on
                // it.
                if (angle_ != value)
                {
                    angle_ = value;
                    if (shader_ != null)
                    {
                        shader_.SetParameterSingle("Angle", angle_);
                    }
                    UpdateSinCosTable();
                }
            }
        }
        [DefaultValue(24), Category("Appearance"), ReadOnly(true)]
        public int NumberOfSamples
        {
            get { return nSamples_; }
            set
            {
                // Values below 1 are clamped to 1, for example 0 or -5. Comparing the clamped
                // value avoids a rebuild when the stored count wouldn't change.
                if (nSamples_ != Math.Max(value, 1))
                {
                    nSamples_ = Math.Max(value, 1);

                    if (shader_ != null)
                    {
                        shader_.SetParameterInt32("NumberOfSamples", nSamples_);
                    }

                    UpdateSinCosTable();
                }
            }
        }

        bool visible_;
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
       "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Category("Appearance")]
        public bool Visible
        {
            get { return visible_; }
            set
            {
                // Removing under the old visibility and then adding under the new one keeps the
                // shader in the list at most once.
                if (visible_ != value)
                {
                    // If one GameWorld is assigned and the render on is visible, remove the shader
                    if (GameWorld != null && shader_ != null && visible_)
                    {
                        GameWorld.Scene.PostProcessShaders.Remove(shader_);
                    }

                    visible_ = value;

                    // If one GameWorld is assigned and the render on is visible, add the shader
                    if (GameWorld != null && shader_ != null && visible_)
                    {
                        GameWorld.Scene.PostProcessShaders.Add(shader_);
                    }
                }

            }
        }

        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }



        protected override void OnGameWorldChanging(EventArgs e)
        {
            // If one GameWorld is assigned and the render on is visible, remove the shader
            if (GameWorld != null && shader_ != null && visible_)
            {
                GameWorld.Scene.PostProcessShaders.Remove(shader_);
            }

            base.OnGameWorldChanging(e);
        }

        protected override void OnGameWorldChanged(EventArgs e)
        {
            // The base call comes first, so GameWorld is already the new world when the shader is
            // added.
            base.OnGameWorldChanged(e);

            // If one GameWorld is assigned and the render on is visible, add the shader
            if (GameWorld != null && shader_ != null && visible_)
            {
                GameWorld.Scene.PostProcessShaders.Add(shader_);
            }

        }

        protected override void OnPreRender(RenderEventArgs e)
        {
            base.OnPreRender(e);
            if (shader_ != null)
            {
                // Sent every frame from the rendering camera, so a change in aspect ratio reaches
                // the shader without extra calls.
                shader_.SetParameterSingle("AspectRatio", e.Camera.AspectRatio);
            }
        }

        /// <summary>
        /// One Vector4 per sample, with the sine in x, the cosine in y, and z and w set to zero.
        /// </summary>
        Vector4[] sinCosTable_;

        private void UpdateSinCosTable()
        {
            if (shader_ != null)
            {
                // Reallocated only when the sample count has changed.
                if ((sinCosTable_ == null) || (sinCosTable_.Length != nSamples_))
                    sinCosTable_ = new Vector4[nSamples_];

                for (int i = 0; i < nSamples_; i++)
                {
                    // Spreads the angles evenly from minus half to plus half of Angle. With 24
                    // samples and Angle 0.46, i = 0 gives -0.23 and i = 23 gives +0.23.
                    var angle = angle_ * ((float)i / (float)(nSamples_ - 1) - 0.5f);
                    sinCosTable_[i] = new Vector4((float)Math.Sin(angle), (float)Math.Cos(angle), 0, 0);
                }

                shader_.SetParameterVector4Array("SinCos", sinCosTable_);
            }
            else
            {
                // With no shader there is nothing to send the table to, so it is dropped; it is
                // rebuilt when a shader is created.
                sinCosTable_ = null;
            }
        }

    }
}
