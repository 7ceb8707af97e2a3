/*
 * Debug component that swings its game object back and forth along Z around its start position.
 * During helper drawing it casts a physics ray along world +X from the current position. The line
 * is drawn green when nothing is hit and red when the cast returns an object, using the category,
 * mask and length set in the editor. OnStart records the start position that OnUpdate offsets
 * from, so the sweep is centered on where the object began.
 */
using System;
using System.Linq;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Framework;
using Engine.Math;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.Tests
{
    [GameObjectComponent]
    public class RaycastTester : Component
    {
        #region Public Properties / Attributes
        [System.ComponentModel.Editor("Gde.Editors.FlagsEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.DisplayName("Collision category")]
        [System.ComponentModel.Category("Ray cast test")]
        public CollisionCategories CollisionCategory
        {
            get { return collisionCategory_; }
            set { collisionCategory_ = value; }
        }

        [System.ComponentModel.Editor("Gde.Editors.FlagsEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.DisplayName("Collision mask")]
        [System.ComponentModel.Category("Ray cast test")]
        public CollisionCategories CollisionMask
        {
            get { return collisionMask_; }
            set { collisionMask_ = value; }
        }

        [System.ComponentModel.DisplayName("Ray length")]
        [System.ComponentModel.Category("Ray cast test")]
        public float RayLength
        {
            get { return rayLength_; }
            set { rayLength_ = value; }
        }
        #endregion
        #region Private Member Variables
        CollisionCategories collisionCategory_ = CollisionCategories.Category0;
        /// <summary>
        /// The default mask includes all sixteen categories, so the ray can hit an object in any
        /// category.
        /// </summary>
        CollisionCategories collisionMask_ = CollisionCategories.Category0 | CollisionCategories.Category1 | CollisionCategories.Category2 | CollisionCategories.Category3 |
            CollisionCategories.Category4 | CollisionCategories.Category5 | CollisionCategories.Category6 | CollisionCategories.Category7 |
            CollisionCategories.Category8 | CollisionCategories.Category9 | CollisionCategories.Category10 | CollisionCategories.Category11 |
            CollisionCategories.Category12 | CollisionCategories.Category13 | CollisionCategories.Category14 | CollisionCategories.Category15;
        /// <summary>
        /// Length of the ray along +X in world units, 10 by default.
        /// </summary>
        float rayLength_ = 10.0f;

        Vector3 initialPos_ = Vector3.Zero;
        #endregion

        #region Public Methods
        #endregion
        #region Private Methods
        #endregion

        #region Overriden Methods
        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);

            initialPos_ = GameObject.Position;
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (GameObject == null) { return; }

            // The offset is 20·sin(1.2·t), so the object swings between 20 below and 20 above its
            // start Z, completing one full cycle every 2π/1.2 ≈ 5.24 time units.
            GameObject.Position = initialPos_ + new Vector3(0.0f, 0.0f, 20.0f*Functions.Sin(1.2f * e.Time));
        }

        protected override void OnDrawHelper(DebugDrawEventArgs e)
        {
            base.OnDrawHelper(e);

            if (GameObject == null) { return; }

            // The ray always points along world +X, whatever the object's facing.
            Vector3 startingPoint = GameObject.Position;
            Vector3 endingPoint = startingPoint + Vector3.UnitX * rayLength_;

            ContactPoint contact;
            // Only whether an object is returned decides the color; the contact point is not used.
            GameObject hitObject = GameWorld.PhysicsRayCaster.Cast(startingPoint, endingPoint, collisionCategory_, collisionMask_, out contact);

            Color4 rayCastLineColor = new Color4(0.0f, 1.0f, 0.0f, 1.0f);

            if (hitObject != null)
            {
                rayCastLineColor = new Color4(1.0f, 0.0f, 0.0f, 1.0f);
            }

            e.DebugDrawer.DrawLine(startingPoint, endingPoint, rayCastLineColor);
        }
        #endregion
    }
}
