/*
 * Re-exposes the base mesh collider's collision settings for the editor. Category and mask appear
 * as the game-specific flag enum and are edited with a flags editor, while the engine-typed
 * versions are hidden from the property grid. Every property passes straight through to base
 * storage, so both views of category and mask always read and write the same value. All of them
 * are marked NonSerializable, and most are read-only in the property grid.
 */
using System;
using System.ComponentModel;

using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.Math;
using Engine.Physics;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.GameData;


namespace GartaLix.ObjectSystem.Colliders
{
    public abstract class PredefinedMeshCollider : MeshCollider
    {
        [Category("Collision")]
        [ReadOnly(true)]
        [Editor(@"Gde.Editors.FlagsEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [NonSerializable]
        public ElrelinCollisionCategories ElrelinCollisionCategory
        {
            // A plain cast keeps the raw bits, so a flag set here shows up as the same bit in
            // CollisionCategory.
            get { return (ElrelinCollisionCategories)base.CollisionCategory; }
            set { base.CollisionCategory = (CollisionCategories)value; }
        }

        [NonSerializable]
        [Browsable(false)]
        public new CollisionCategories CollisionCategory
        {
            get { return base.CollisionCategory; }
            set { base.CollisionCategory = value; }
        }


        [NonSerializable]
        [ReadOnly(true)]
        public new bool CollisionDetection
        {
            get { return base.CollisionDetection; }
            set { base.CollisionDetection = value; }
        }

        [Category("Collision")]
        [Editor(@"Gde.Editors.FlagsEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ReadOnly(true)]
        [NonSerializable]
        public ElrelinCollisionCategories ElrelinCollisionMask
        {
            get { return (ElrelinCollisionCategories)base.CollisionMask; }
            // Same bit-preserving cast as the category, applied to the mask.
            set { base.CollisionMask = (CollisionCategories)value; }
        }

        [NonSerializable]
        [Browsable(false)]               
        public new CollisionCategories CollisionMask
        {
            get { return base.CollisionMask; }
            set { base.CollisionMask = value; }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new bool CollisionResponse
        {
            get { return base.CollisionResponse; }
            set { base.CollisionResponse = value; }
        }
        
        [NonSerializable]
        [ReadOnly(true)]
        public new float FrictionCoefficient
        {
            get { return base.FrictionCoefficient; }
            set { base.FrictionCoefficient = value; }
        }

        [NonSerializable]
        [ReadOnly(true)]
        public new float RestitutionCoefficient
        {
            get { return base.RestitutionCoefficient; }
            set { base.RestitutionCoefficient = value; }
        }


    }

}
