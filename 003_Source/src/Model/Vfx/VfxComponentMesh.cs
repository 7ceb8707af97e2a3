/*
 * Visual-effect definition component that holds a single mesh file path, edited through a path
 * editor in the tool. The path defaults to an empty string rather than null.
 */
using System;
using System.ComponentModel;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.Model.Vfx
{
    public class VfxComponentMesh : VfxDefinitionComponent
    {
        string meshFileName_ = "";
        [Category("Data")]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DisplayName("Mesh file name")]
        public string MeshFileName
        {
            get { return meshFileName_; }
            set { meshFileName_ = value; }
        }
    }
}
