/*
 * Groups one MaterialController per material so that a single call changes every material at once.
 * Initialize wraps each material of a collection, passing the same velocity to each, and every
 * other method loops over that list and forwards its arguments unchanged. Until Initialize runs,
 * the list is empty and every call does nothing. Calling Initialize again appends a second set of
 * controllers rather than replacing the first.
 */
using System.Collections.Generic;
using Engine.Graphics;
using Engine.Framework;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.Fx
{
    public class MaterialsGroupController
    {
        #region variables
        /// <summary>
        /// Filled only by Initialize, in the collection's enumeration order; the other methods
        /// iterate it in that order.
        /// </summary>
        List<MaterialController> materialsControllers_ = new List<MaterialController>();
        #endregion

        /// <summary>
        /// Each material gets a fresh controller with the shared velocity, so every material in the
        /// group uses the same velocity value.
        /// </summary>
        public void Initialize(MaterialCollection materials, float velocity)
        {
            foreach (Material mat in materials)
            {
                MaterialController c = new MaterialController();
                c.Initialize(mat, velocity);
                materialsControllers_.Add(c);
            }
        }

        public void SetEnableAmbient(bool enable)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.EnabledAmbient = enable;
            }
        }

        public void SetEnableDiffuse(bool enable)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.EnabledDiffuse = enable;
            }
        }

        public void SetEnableEmissive(bool enable)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.EnabledEmissive = enable;
            }
        }

        /// <summary>
        /// The immediately flag is passed through to each controller as given; this group adds no
        /// timing of its own.
        /// </summary>
        public void SetOryginalAmbient(bool immediately)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.SetOryginalAmbient(immediately);
            }
        }

        public void SetOryginalDiffuse(bool immediately)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.SetOryginalDiffuse(immediately);
            }
        }

        public void SetOryginalEmissive(bool immediately)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.SetOryginalEmissive(immediately);
            }
        }

        /// <summary>
        /// The same colour goes to every material; per-material colours need separate controllers.
        /// </summary>
        public void SetAmbient(Color3 rgb, bool immediately)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.SetAmbient(rgb, immediately);
            }
        }

        public void SetDiffuse(Color3 rgb, bool immediately)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.SetDiffuse(rgb, immediately);
            }
        }

        public void SetEmissive(Color3 rgb, bool immediately)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.SetEmissive(rgb, immediately);
            }
        }

        /// <summary>
        /// Forwards the frame's update arguments to each controller in list order.
        /// </summary>
        public void Update(UpdateEventArgs e)
        {
            foreach (var mat in materialsControllers_)
            {
                mat.Update(e);
            }
        }
    }
}
