/*
 * Wraps a CylinderCollider so that its collision settings appear in the editor but cannot be
 * changed there. The category and mask are exposed again as ElrelinCollisionCategories by casting
 * to and from the base CollisionCategories. Every other collider property shown here is redeclared
 * with new and marked NonSerializable, and each one forwards straight to the base value. Because
 * these members are new rather than override, code that holds a CylinderCollider reference reaches
 * the base members directly, so logic added to these setters would not run on that path.
 */
using System;
using Engine.Math;
using Engine;
using System.ComponentModel;
using Engine.Physics;
using GartaLix.ObjectSystem.Model;
using Engine.ObjectSystem;
using Engine.Framework;

namespace GartaLix.ObjectSystem.Colliders
{
    public abstract class PredefinedCylinderCollider : CylinderCollider
    {
        /// <summary>
        /// ReadOnly(true) lets the flags editor display the value but not change it; the getter and
        /// setter are plain numeric enum casts, so each flag keeps its bit value in both enum
        /// types.
        /// </summary>
        [NonSerializable] 
        [Editor("Gde.Editors.FlagsEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ReadOnly(true)]
        [Category("Collision")]
        public ElrelinCollisionCategories ElrelinCollisionCategory
        {
            // Reads through the redeclared CollisionCategory below, which forwards to base, so
            // this property and the base one always agree.
            get { return (ElrelinCollisionCategories)CollisionCategory; }
            set { CollisionCategory = (CollisionCategories)value; }
        }

        /// <summary>
        /// Uses the same cast mapping as ElrelinCollisionCategory, applied to CollisionMask
        /// instead.
        /// </summary>
        [NonSerializable]
        [Editor("Gde.Editors.FlagsEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ReadOnly(true)]
        [Category("Collision")]
        public ElrelinCollisionCategories ElrelinCollisionMask
        {
            get { return (ElrelinCollisionCategories)CollisionMask; }
            set { CollisionMask = (CollisionCategories)value; }
        }

        #region HIDDEN???
        /// <summary>
        /// Browsable(false) keeps the raw CollisionCategories value out of the property grid, so
        /// only the typed ElrelinCollisionCategory copy is listed; CollisionMask below is hidden
        /// the same way.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public new CollisionCategories CollisionCategory
        {
            get
            {
                return base.CollisionCategory;
            }
            set
            {
                base.CollisionCategory = value;
            }
        }

        /// <summary>
        /// The remaining redeclarations only add ReadOnly(true): the grid still lists them but
        /// blocks edits, while code can still assign them through the forwarding setter.
        /// </summary>
        [NonSerializable]
        [ReadOnly(true)]
        public new bool CollisionDetection
        {
            get
            {
                return base.CollisionDetection;
            }
            set
            {
                base.CollisionDetection = value;
            }
        }

        [NonSerializable]
        [Browsable(false)]
        public new CollisionCategories CollisionMask
        {
            get
            {
                return base.CollisionMask;
            }
            set
            {
                base.CollisionMask = value;
            }
        }

        [NonSerializable] 
        [ReadOnly(true)]
        public new bool CollisionResponse
        {
            get
            {
                return base.CollisionResponse;
            }
            set
            {
                base.CollisionResponse = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new float FrictionCoefficient
        {
            get
            {
                return base.FrictionCoefficient;
            }
            set
            {
                base.FrictionCoefficient = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new float RestitutionCoefficient
        {
            get
            {
                return base.RestitutionCoefficient;
            }
            set
            {
                base.RestitutionCoefficient = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new Axis Axis
        {
            get
            {
                return base.Axis;
            }
            set
            {
                base.Axis = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new Vector3 Center
        {
            get
            {
                return base.Center;
            }
            set
            {
                base.Center = value;
            }
        }

        /// <summary>
        /// FitToModel is passed to base unchanged; nothing in this class recomputes Radius or
        /// Height when it is set.
        /// </summary>
        [NonSerializable] 
        [ReadOnly(true)]
        public new bool FitToModel
        {
            get
            {
                return base.FitToModel;
            }
            set
            {
                base.FitToModel = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new float Radius
        {
            get
            {
                return base.Radius;
            }
            set
            {
                base.Radius = value;
            }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new float SurfaceLayerDepth
        {
            get
            {
                return base.SurfaceLayerDepth;
            }
            set
            {
                base.SurfaceLayerDepth = value;
            }
        }


        #endregion
    }
}
