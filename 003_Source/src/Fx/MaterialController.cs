/*
 * Animates a material's ambient, diffuse and emissive colours through three HSV colour
 * controllers. Initialize must run first: it stores the material, records its current colours as
 * the originals, and creates the controllers that every Set method and Update use. Callers set
 * target colours or return to the originals. Each Update advances only the enabled channels and
 * writes their colour into the material. All Enabled flags start false, so nothing is written
 * until a channel is switched on.
 */
using Engine.Graphics;
using Engine.Imaging;
using Engine.Framework;

namespace GartaLix.ObjectSystem.Fx
{
    public class MaterialController
    {
        /// <summary>
        /// This is the material that Update writes into. SetMaterial replaces it without touching
        /// the controllers.
        /// </summary>
        private Material material_;

        private bool enabledAmbient_;

        private bool enabledDiffuse_;

        private bool enabledEmissive_;

        private DynamicColorHsv ctrlAmbient_;

        private DynamicColorHsv ctrlDiffuse_;

        private DynamicColorHsv ctrlEmissive_;

        /// <summary>
        /// Colours captured by Initialize, or by SetMaterial when rememberOryginal is true. The
        /// SetOryginal methods use them as targets.
        /// </summary>
        Color3 oryginalAmbient_ = Color3.Black;

        Color3 oryginalDiffuse_ = Color3.Black;

        Color3 oryginalEmissive_ = Color3.Black;

        public bool EnabledAmbient
        {
            get
            {
                return enabledAmbient_;
            }
            set
            {
                enabledAmbient_ = value;
            }
        }

        public bool EnabledDiffuse
        {
            get
            {
                return enabledDiffuse_;
            }
            set
            {
                enabledDiffuse_ = value;
            }
        }

        public bool EnabledEmissive
        {
            get
            {
                return enabledEmissive_;
            }
            set
            {
                enabledEmissive_ = value;
            }
        }

        public DynamicColorHsv CtrlAmbient
        {
            get
            {
                return ctrlAmbient_;
            }
        }

        public DynamicColorHsv CtrlDiffuse
        {
            get
            {
                return ctrlDiffuse_;
            }
        }

        public DynamicColorHsv CtrlEmissive
        {
            get
            {
                return ctrlEmissive_;
            }
        }

        /// <summary>
        /// Throws if called before Initialize, because the controller is created there.
        /// </summary>
        public void SetAmbient(Color3 rgb, bool immediately)
        {
            ctrlAmbient_.SetRgb(rgb, immediately);
        }

        public void SetDiffuse(Color3 rgb, bool immediately)
        {
            ctrlDiffuse_.SetRgb(rgb, immediately);
        }

        public void SetEmissive(Color3 rgb, bool immediately)
        {
            ctrlEmissive_.SetRgb(rgb, immediately);
        }


        /// <summary>
        /// Moves back toward the colour recorded at Initialize or at the last remembering
        /// SetMaterial, which is not necessarily the material's current colour.
        /// </summary>
        public void SetOryginalAmbient(bool immediately)
        {
            ctrlAmbient_.SetRgb(oryginalAmbient_, immediately);
        }

        public void SetOryginalDiffuse(bool immediately)
        {
            ctrlDiffuse_.SetRgb(oryginalDiffuse_, immediately);
        }

        public void SetOryginalEmissive(bool immediately)
        {
            ctrlEmissive_.SetRgb(oryginalEmissive_, immediately);
        }

        public void Initialize(Material material, float velocity)
        {
            material_ = material;

            oryginalAmbient_ = material.AmbientColor;
            oryginalDiffuse_ = material.DiffuseColor;
            oryginalEmissive_ = material.EmissiveColor;

            // Each controller is seeded with the material's current colour, and all three share
            // one velocity.
            ctrlAmbient_ = new DynamicColorHsv(oryginalAmbient_, velocity, true);
            ctrlDiffuse_ = new DynamicColorHsv(oryginalDiffuse_, velocity, true);
            ctrlEmissive_ = new DynamicColorHsv(oryginalEmissive_, velocity, true);
        }

        /// <summary>
        /// Swaps the target material but keeps the controllers' state, so the next Update writes
        /// the colours already in progress into the new material's enabled channels. With
        /// rememberOryginal false, the SetOryginal methods still go back to the earlier material's
        /// colours.
        /// </summary>
        public void SetMaterial(Material material, bool rememberOryginal)
        {
            material_ = material;

            if (rememberOryginal)
            {
                oryginalAmbient_ = material.AmbientColor;
                oryginalDiffuse_ = material.DiffuseColor;
                oryginalEmissive_ = material.EmissiveColor;
            }
        }

        /// <summary>
        /// Disabled channels are neither advanced nor written, so the material keeps whatever
        /// colour that channel last had.
        /// </summary>
        public void Update(UpdateEventArgs e)
        {
            if (enabledAmbient_)
            {
                ctrlAmbient_.Update(e);
                material_.AmbientColor = ctrlAmbient_.GetRgb();
            }

            if (enabledDiffuse_)
            {
                ctrlDiffuse_.Update(e);
                material_.DiffuseColor = ctrlDiffuse_.GetRgb();
            }

            if (enabledEmissive_)
            {
                ctrlEmissive_.Update(e);
                material_.EmissiveColor = ctrlEmissive_.GetRgb();
            }
        }
    }
}
