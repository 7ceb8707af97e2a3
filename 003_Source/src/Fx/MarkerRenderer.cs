/*
 * A game-world component that projects up to six textured, tinted marker circles onto the scene
 * through a Cg shader in the Alphas render layer. The Elements collection is created on first
 * access. Adding or removing an element, or changing an element's properties, sets a dirty flag.
 * OnRenderLayer calls UpdateShaderParameters before each render, and that method rebuilds
 * textures, colors and texture matrices only while the flag is set. Changing ShaderPath disposes
 * and recreates the shader and sets the flag again, so the new shader receives the parameters.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Generics;
using System.ComponentModel;
using System.Drawing.Design;
using Engine.FileSystem;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.Fx
{
    [GameWorldComponent]
    public class MarkerRenderer : Component
    {
        public MarkerRenderer()
        {
            // Goes through the property setter, so the shader is created here and not on first
            // render.
            ShaderPath = "shaders\\Marker.cgfx";
        }

        /// <summary>
        /// Releases the shader and cull region and drops the element collection. After that,
        /// Elements throws and is not recreated.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (cullRegion_ != null)
                {
                    cullRegion_.Dispose();
                    cullRegion_ = null;
                }

                if (shader_ != null)
                {
                    shader_.Dispose();
                    shader_ = null;
                }

                elements_ = null;
                shaderPath_ = null;
                shaderTechniqueName_ = null;
            }

            base.Dispose(disposing);
        }

        [Category("Elements")]
        public MarkerElementCollection Elements
        {
            get
            {
                if (elements_ == null)
                {
                    // After Dispose nulls elements_, access throws, so no new collection or
                    // handler gets attached to a disposed component.
                    if (IsDisposed) { throw new ObjectDisposedException("this"); }
                    elements_ = new MarkerElementCollection();
                    elements_.CollectionChanged += HandleMarkerElementCollectionChanged;
                }

                return elements_;
            }
        }

        /// <summary>
        /// Path of the Cg effect file.
        /// </summary>
        [Category("Material")]
        [Editor("Gde.Editors.PathEditor, Gde", typeof(UITypeEditor))]
        [ShaderPath]
        [DisplayName("Shader")]
        public string ShaderPath
        {
            get { return shaderPath_; }
            // Assigning the current path does nothing. A null or empty path leaves no shader, and
            // OnRenderLayer then renders nothing.
            set
            {
                if (shaderPath_ != value)
                {
                    if (shader_ != null)
                    {
                        shader_.Dispose();
                        shader_ = null;
                    }

                    shaderPath_ = value;

                    if (!string.IsNullOrEmpty(shaderPath_))
                    {
                        shader_ = new Shader(shaderPath_);
                        // The new shader takes the stored technique name, and the dirty flag makes
                        // sure it receives the element parameters.
                        shader_.TechniqueName = shaderTechniqueName_;
                        needToUpdateShaderParams_ = true;
                    }
                }
            }
        }

        /// <summary>
        /// Technique of the Cg effect file. Default value is used by Shader.TechniqueName if null is set.
        /// </summary>
        [Category("Material")]
        [DefaultValue(null)]
        [DisplayName("ShaderTechnique")]
        public string ShaderTechniqueName
        {
            get { return shaderTechniqueName_; }
            set
            {
                // The name is stored as well as applied, so a shader created later by ShaderPath
                // picks it up.
                shaderTechniqueName_ = value;

                if (shader_ != null) { shader_.TechniqueName = shaderTechniqueName_; }
            }
        }

        /// <summary>
        /// Cg shader used for rendering.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public Shader Shader
        {
            get { return shader_; }
        }

        [Category("Appearance")]
        [Editor("Gde.Editors.FlagsEditor, Gde", typeof(UITypeEditor))]
        public RenderCategories RenderCategory
        {
            get { return renderCategory_; }
            set { renderCategory_ = value; }
        }

        [Editor("Gde.Editors.BooleanEditor, Gde", typeof(UITypeEditor))]
        [Category("Appearance")]
        public bool Visible
        {
            // The field defaults to false, so markers stay hidden until Show is called or Visible
            // is set.
            get { return visible_; }
            set { visible_ = value; }
        }

        public void Show()
        {
            visible_ = true;
        }

        public void Hide()
        {
            visible_ = false;
        }

        [Editor("Gde.Editors.CollectionEditor, Gde", typeof(UITypeEditor))]
        [TypeConverter(typeof(ExpandableListConverter))]
        public sealed class MarkerElementCollection : OrderedCollection<MarkerElement>
        {
            public MarkerElementCollection() { }
        }

        protected override void OnRenderLayer(RenderEventArgs e)
        {
            base.OnRenderLayer(e);

            // Rendering needs the Alphas layer, a visible component, a shader and at least one
            // element.
            if ((e.Layer == layerMask_) && (visible_ == true) && (shader_ != null) && (elements_ != null) && (elements_.Count > 0))
            {
                UpdateShaderParameters();

                // Lighting and pre- and post-processing are off, and the render is limited to this
                // component's category and layer. The whole scene is then drawn with the marker
                // shader, which projects the markers onto it.
                RenderOptions options = e.RenderOptions;
                options.PreProcessEnabled = false;
                options.PostProcessEnabled = false;
                options.DepthBias = depthBias_;
                options.SlopeScaledDepthBias = slopeScaledDepthBias_;
                options.LightingEnabled = false;
                options.LayerMask = layerMask_;
                options.RenderMask = renderCategory_;
                GameWorld.Scene.Render(e.Renderer, e.Camera, null, shader_, options);
            }
        }
        
        /// <summary>
        /// Subscribes on add and unsubscribes on remove, so only elements in the collection flag
        /// edits. Every collection change also sets the dirty flag.
        /// </summary>
        private void HandleMarkerElementCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            MarkerElement element = (MarkerElement)e.Element;

            if (e.Action == CollectionChangeAction.Add)
            {
                element.PropertyChanged += HandleMarkerElementPropertyChanged;
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                element.PropertyChanged -= HandleMarkerElementPropertyChanged;
            }

            needToUpdateShaderParams_ = true;
        }

        private void HandleMarkerElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            needToUpdateShaderParams_ = true;
        }

        /// <summary>
        /// Uses six fixed shader slots. Slots without an element get a null texture, black color
        /// and zero intensity, and elements beyond the sixth get no slot.
        /// </summary>
        private void UpdateShaderParameters()
        {
            if (needToUpdateShaderParams_)
            {
                Vector4[] colorsAndIntensities = new Vector4[6];
                Matrix4[] textureMatrices = new Matrix4[6];

                for (int i = 0; i < 6; i++)
                {
                    Map colorMap = i < elements_.Count ? AssetBuilder.BuildTexture(elements_[i].ColorMapPath) : null;

                    if (colorMap != null)
                    {
                        // Clamping to the border keeps the marker texture from repeating outside
                        // its circle.
                        colorMap.SetWrapMode(WrapMode.ClampToBorder);
                    }

                    Vector3 center = i < elements_.Count ? elements_[i].Center : Vector3.Zero;
                    float radius = i < elements_.Count ? elements_[i].Radius : 0.0f;
                    Color3 color = i < elements_.Count ? elements_[i].Color : Color3.Black;
                    float intensity = i < elements_.Count ? elements_[i].Intensity : 0.0f;
                    float angle = i < elements_.Count ? elements_[i].Angle : 0.0f;
                    
                    // Maps a point to texture coordinates in five steps: subtract the center's X
                    // and Z, divide by the radius so the circle spans -1..1, rotate by -angle,
                    // halve with the second axis flipped, and shift by 0.5. For example, with
                    // center (10,_,4), radius 2 and angle 0, the point (12,4) becomes (2,0), then
                    // (1,0), then (0.5,0), then (1,0.5), and the center maps to (0.5,0.5).
                    AffineTransform textureTransform = AffineTransform.Concat(
                        AffineTransform.Translation(new Vector3(-center.X, -center.Z, 0.0f)),
                        AffineTransform.Scaling(new Vector3(1.0f / radius, 1.0f / radius, 1.0f)),
                        AffineTransform.Rotation(Axis.Z, -angle),
                        AffineTransform.Scaling(new Vector3(0.5f, -0.5f, 1.0f)), 
                        AffineTransform.Translation(new Vector3(0.5f, 0.5f, 0.0f)));

                    shader_.SetParameterMap("Texture" + i, colorMap);
                    colorsAndIntensities[i] = new Vector4(color.R, color.G, color.B, intensity);
                    textureMatrices[i] = Matrix4.FromAffineTransform(textureTransform);
                }

                shader_.SetParameterVector4Array("Color", colorsAndIntensities);
                shader_.SetParameterMatrix4Array("TextureMatrix", textureMatrices);
                shader_.SetParameterInt32("NumberOfTextures", elements_.Count);
                // Clearing the flag lets later frames reuse the uploaded parameters until an
                // element or the shader changes.
                needToUpdateShaderParams_ = false;
            }
        }

        /// <summary>
        /// This one constant serves as both the layer that OnRenderLayer responds to and the layer
        /// mask passed to the render.
        /// </summary>
        private const RenderLayers layerMask_ = RenderLayers.Alphas;
        /// <summary>
        /// Depth bias when a fragment is tested for occlusion. Used to prevent z-cull and z-fighting artifacts.
        /// </summary>
        private const float depthBias_ = -4.0f;
        /// <summary>
        /// Factor applied to the slope to dynamically increase depth bias to prevent z-cull and z-fighting artifacts.
        /// </summary>
        private const float slopeScaledDepthBias_ = -0.1f;

        private MarkerElementCollection elements_;
        private string shaderPath_;
        private string shaderTechniqueName_;
        private RenderCategories renderCategory_ = RenderCategories.Marker;
        private Shader shader_;

        private bool visible_;

        private ConvexPolyhedron cullRegion_;

        /// <summary>
        /// The flag is set by collection changes, element property changes and new shaders, and
        /// cleared once parameters are uploaded.
        /// </summary>
        private bool needToUpdateShaderParams_;
    }
}
