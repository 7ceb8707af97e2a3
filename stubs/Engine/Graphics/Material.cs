// Stand-in for the absent engine: materials, shaders and texture maps, which keep their settings and draw nothing.
using System;
using System.Collections.Generic;
using Engine.Imaging;
using Engine.Math;

namespace Engine.Graphics
{
    public class Material
    {
        private readonly List<Map> colorMaps_ = new List<Map>();

        public Material()
        {
            AmbientColor = Color3.White;
            DiffuseColor = Color3.White;
            EmissiveColor = Color3.Black;
            Opacity = 1.0f;
        }

        public string Name { get; set; }

        public Shader Shader { get; set; }

        public BlendMode BlendMode { get; set; }

        public Color3 AmbientColor { get; set; }

        public Color3 DiffuseColor { get; set; }

        public Color3 EmissiveColor { get; set; }

        public float Opacity { get; set; }

        public bool DoubleSided { get; set; }

        public Map ColorMap
        {
            get { return (colorMaps_.Count > 0) ? colorMaps_[0] : null; }
            set
            {
                if (colorMaps_.Count > 0)
                {
                    colorMaps_[0] = value;
                }
                else
                {
                    colorMaps_.Add(value);
                }
            }
        }

        public List<Map> ColorMaps
        {
            get { return colorMaps_; }
        }
    }

    public class MaterialCollection : NamedCollection<Material>
    {
        public MaterialCollection()
            : base(material => material.Name)
        {
        }
    }

    public class Shader : IDisposable
    {
        public Shader(string path)
        {
        }

        public string TechniqueName { get; set; }

        public int LayerMask { get; set; }

        public static implicit operator Shader(string path)
        {
            return (path != null) ? new Shader(path) : null;
        }

        public void SetParameterInt32(string name, int value)
        {
        }

        public void SetParameterSingle(string name, float value)
        {
        }

        public void SetParameterVector2(string name, Vector2 value)
        {
        }

        public void SetParameterVector4Array(string name, Vector4[] value)
        {
        }

        public void SetParameterMatrix4Array(string name, Matrix4[] value)
        {
        }

        public void SetParameterMap(string name, Map value)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Map
    {
        private readonly Texture texture_;

        public Map(Texture texture)
        {
            texture_ = texture;
            Name = (texture != null) ? texture.Name : null;
        }

        protected Map(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Texture TextureImage
        {
            get { return texture_ ?? this as Texture; }
        }

        public static implicit operator Map(string path)
        {
            return (path != null) ? new Texture(path) : null;
        }

        public void SetWrapMode(WrapMode wrapMode)
        {
        }
    }

    public class Texture : Map
    {
        private readonly System.Drawing.Image baseImage_;

        public Texture(string path)
            : base(path)
        {
        }

        public Texture(System.Drawing.Image image)
            : base((string)null)
        {
            baseImage_ = image;
        }

        public System.Drawing.Image BaseImage
        {
            get { return baseImage_; }
        }
    }
}
