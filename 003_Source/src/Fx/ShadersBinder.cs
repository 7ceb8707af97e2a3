/*
 * A component that applies a list of material descriptors to its game object's model.
 * UpdateShaders runs every descriptor against the current GameObject. It is triggered on load,
 * when the GameObject or its model changes, and when the whole collection is assigned; editing
 * items inside the existing collection does not trigger it. AvailableMaterials lists the model's
 * material names, so the editor shows which names descriptors can target.
 */
using System;
using System.ComponentModel;
using Engine;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.Fx
{
    /// <summary>
    /// Binds shaders and color maps to the materials of the game object's model.
    /// </summary>
    [GameObjectComponent]
    public class ShadersBinder : Engine.ObjectSystem.Component
    {
        MaterialDescriptorCollection descriptors_ = new MaterialDescriptorCollection();

        #region properties


        [ItemTypes(new Type[] { typeof(MaterialDescriptor) })]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Category("Data")]
        [DisplayName("Material descriptors")]
        public MaterialDescriptorCollection MaterialDescriptor
        {
            get { return descriptors_; }
            set
            {
                descriptors_ = value;
                UpdateShaders();
            }
        }
        [Category("Information")]
        [NonSerializable]
        [DisplayName("Available materials")]
        public string AvailableMaterials
        {
            get { return GetMaterialsInfo(); }
        }
        #endregion

        #region component method overriding

        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);
            UpdateShaders();
        }
        #endregion

        /// <summary>
        /// Returns quietly until the component has a GameObject with a geometric object and a
        /// material collection; each descriptor then checks its own material.
        /// </summary>
        public void UpdateShaders()
        {
            //  If the current processed GameObject isn't existing return.
            if (GameObject == null)
            {
                return;
            }
            if (GameObject.GeometricObject == null)
            {
                return;
            }
            if (GameObject.GeometricObject.Materials == null)
            {
                return;
            }
            // Descriptors apply in list order, so if two name the same material, the later one
            // wins for every setting it writes.
            foreach (MaterialDescriptor md in descriptors_)
            {
                md.UpdateShaderBinding(GameObject);
            }

        }

        #region private method


        private string GetMaterialsInfo()
        {
            //  If the current processed GameObject isn't existing return.
            if (GameObject == null)
            {
                return "";
            }
            if (GameObject.GeometricObject == null)
            {
                return "";
            }
            MaterialCollection gos = GameObject.GeometricObject.Materials;
            if (gos == null)
            {
                return "";
            }
            // Builds a comma-separated list. Example: materials hull, glass and trim give "hull,
            // glass, trim"; an empty collection gives "".
            string s = "";
            int max = gos.Count;
            for (int i = 0; i < max; i++)
            {
                Material g = gos[i];
                s += g.Name;
                if (i < max - 1)
                {
                    s += ", ";
                }
            }
            return s;
        }
        #endregion

        protected override void OnGameObjectChanged(EventArgs e)
        {
            base.OnGameObjectChanged(e);
            UpdateShaders();
        }

        protected override void OnGameObjectModelChanged(EventArgs e)
        {
            base.OnGameObjectModelChanged(e);
            UpdateShaders();
        }
    }
}
