/*
 * Describes how to rebind one named material on a game object's model: a shader path, up to two
 * color maps, a blend mode and a diffuse color. UpdateShaderBinding looks up the material by name
 * and overwrites those settings. It does nothing when either name is empty or no material matches.
 * MaterialDescriptorCollection is a list of descriptors shown expandable in the editor, and
 * MaterialDescriptorConverter makes each descriptor expandable in the property grid.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Engine.ObjectSystem;
using Engine.Graphics;

using FS = Engine.FileSystem;
using Framework = Engine.Framework;
using Imaging = Engine.Imaging;

namespace GartaLix.ObjectSystem.Fx
{
	/// <summary>
	/// Describes the shader, color maps and colors bound to a named material.
	/// </summary>
	[Framework.SerializableType]
    [TypeConverter(typeof(MaterialDescriptorConverter))]
    public class MaterialDescriptor
    {
        string materialName_;
        string shaderName_;
        string colorMap1_;
        string colorMap2_;
        /// <summary>
        /// These defaults are written to the material even when never edited, so an untouched
        /// descriptor sets the blend mode to Off and the diffuse color to black.
        /// </summary>
        Imaging.BlendMode blendMode_ = Imaging.BlendMode.Off;
        Imaging.Color3 diffuseColor_ = Imaging.Color3.Black;

        #region Public properties


        [DisplayName("Material name")]
        [Category("Data")]
        public string MaterialName
        {
            get { return materialName_; }
            set { materialName_ = value; }
        }

        [DisplayName("Shader name")]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [FS.ShaderPath]
        [Category("Data")]
        public string ShaderName
        {
            get { return shaderName_; }
            set { shaderName_ = value; }
        }

        [DisplayName("Blend mode")]
        [Category("Data")]
        public Imaging.BlendMode BlendMode
        {
            get { return blendMode_; }
            set { blendMode_ = value; }
        }
        [Category("Data")]
        [DisplayName("Diffuse color")]
        public Imaging.Color3 DiffuseColor
        {
            get { return diffuseColor_; }
            set { diffuseColor_ = value; }
        }

        [DisplayName("Color map 1")]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Category("Data")]
        [FS.ImagePath]
        public string ColorMap1
        {
            get { return colorMap1_; }
            set { colorMap1_ = value; }
        }

        [DisplayName("Color map 2")]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [FS.ImagePath]
        [Category("Data")]
        public string ColorMap2
        {
            get { return colorMap2_; }
            set { colorMap2_ = value; }
        }


        [Framework.NonSerializable]
        [Browsable(false)]
        public string Name
        {
            // Read-only label built as "material: " plus the material name; it is excluded from
            // serialization and hidden in the editor.
            get { return "material: " + materialName_; }
        }

        #endregion

        #region Public & internal methods

        internal void UpdateShaderBinding(GameObject go)
        {
            if (string.IsNullOrEmpty(materialName_))
            {
                return;
            }
            if (string.IsNullOrEmpty(shaderName_))
            {
                return;
            }

            // A name the model does not contain leaves the model unchanged.
            Material mat = go.GeometricObject.Materials.FindByName(materialName_);
            if (mat == null)
                return;
            // A new Shader is created from the path on every call.
            mat.Shader = new Shader(shaderName_);
            // Existing maps are cleared before adding, so the material keeps only this
            // descriptor's maps. Example: with only ColorMap2 set, the material ends up with one
            // map, ColorMap2's texture, at the first position.
            mat.ColorMaps.Clear();
            if (!string.IsNullOrEmpty(ColorMap1))
            {
                mat.ColorMaps.Add(Framework.AssetBuilder.BuildTexture(ColorMap1));
            }
            if (!string.IsNullOrEmpty(ColorMap2))
            {
                mat.ColorMaps.Add(Framework.AssetBuilder.BuildTexture(ColorMap2));
            }
            mat.BlendMode = blendMode_;
            mat.DiffuseColor = diffuseColor_;

            return;
        }

        #endregion

    }

    #region MaterialDescriptorCollection

    [TypeConverter(typeof(Engine.ExpandableListConverter))]
    public class MaterialDescriptorCollection : List<MaterialDescriptor>
    {
    }
    #endregion


    #region MaterialDescriptorConverter

    /// <summary>
    /// Shows material descriptors as expandable objects in the property editor.
    /// </summary>
    public class MaterialDescriptorConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is MaterialDescriptor)
            {
                MaterialDescriptor mat = (MaterialDescriptor)value;
                // String conversion returns the descriptor's ToString() text; every other
                // conversion goes to the base converter.
                return mat.ToString();
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }

    #endregion

}
