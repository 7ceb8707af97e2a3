using System;
using System.ComponentModel;
using System.Drawing.Design;

using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.Colliders
{
	using Engine;
	using Engine.Framework;
	using Engine.ObjectSystem;
	using Engine.Physics;


	/// <summary>
	/// Abstract base class that should be systemated in model classes, called sphere colliders.
	/// The properties of the sphere collider are not be configured in the gde. It displays a limited number of properties in the property grid.
	/// 
	/// </summary>
	public abstract class PredefinedSphereCollider : SphereCollider
	{
		/// <summary>
		/// Gets or sets the ElrelinCollisionCategorys, a zombie planet specific collistion category enum.
		/// </summary>
		[ReadOnly(true),Category("Collision"),Editor("Gde.Editors.FlagsEditor, Gde", typeof (UITypeEditor)),NonSerializable()]
		public ElrelinCollisionCategories ElrelinCollisionCategory
		{
			// Both enums are cast by their underlying value, so each flag here is the same bit in
			// the engine's CollisionCategories. Bits that have no name in either enum pass through
			// unchanged.
			get { return (ElrelinCollisionCategories)this.CollisionCategory; }
			// The value goes through the hiding CollisionCategory below into the base, so this
			// view and the engine view always read the same bits.
			set { this.CollisionCategory = (Engine.Physics.CollisionCategories)value; }
		}

		/// <summary>
		/// Gets or sets the collision mask.
		/// </summary>
		/// <value>The collision mask.</value>
		[ReadOnly(true), Category( "Collision" ), Editor( "Gde.Editors.FlagsEditor, Gde", typeof( UITypeEditor ) ), NonSerializable()]
		public ElrelinCollisionCategories ElrelinCollisionMask
		{
			// This uses the same value-for-value cast as ElrelinCollisionCategory, applied to the
			// mask.
			get { return ( ElrelinCollisionCategories )this.CollisionMask; }
			set { this.CollisionMask = ( Engine.Physics.CollisionCategories )value; }
		}

		/// <summary>
		/// Gets or sets the collision category.
		/// </summary>
		[Browsable(false),NonSerializable()]
		public new CollisionCategories CollisionCategory
		{
			// This is hidden from the grid because ElrelinCollisionCategory shows the same bits.
			// It keeps no state of its own and only forwards to the base, so callers holding a
			// SphereCollider reference see the same value.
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
		/// Gets or sets a value indicating whether collision detection is enabled.
		/// 
		/// Objects defined here are important for the target line checks. if collision is turned on, the zombie is not always in the way of the target line.
		/// This can be a problem for weapons.
		/// 
		/// </summary>
		[ReadOnly(true),NonSerializable()]
		public new bool CollisionDetection
		{
			// ReadOnly only limits the property grid. Code can still set this, and the value lands
			// in the base property.
			get
			{
				return base.CollisionDetection;
			}
			set
			{
				base.CollisionDetection = value;
			}
		}

		/// <summary>
		/// Gets or sets the collision mask.
		/// </summary>
		[Browsable(false),NonSerializable()]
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

		/// <summary>
		/// Gets or sets a value indicating whether the collider has collision response.
		/// </summary>
		[ReadOnly(true),NonSerializable()]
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

		/// <summary>
		/// Gets or sets the friction coefficient.
		/// </summary>
		[ReadOnly(true),NonSerializable()]
		public new float FrictionCoefficient
		{
			// Like the other hiding members, this only changes the attributes and keeps the base
			// member's storage.
			get
			{
				return base.FrictionCoefficient;
			}
			set
			{
				base.FrictionCoefficient = value;
			}
		}

		/// <summary>
		/// Gets or sets the restitution coefficient.
		/// </summary>
		[ReadOnly(true),NonSerializable()]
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
		/// <summary>
		/// Gets or sets the sphere center.
		/// </summary>
		[ReadOnly(true),NonSerializable()]
		public new Engine.Math.Vector3 Center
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
		/// Gets or sets a value indicating whether the collider shall be fit to its model (if existing).
		/// </summary>
		[ReadOnly(true),NonSerializable()]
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
		/// <summary>
		/// Gets or sets the sphere radius.
		/// </summary>
		[ReadOnly(true),NonSerializable()]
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
		/// <summary>
		/// Gets or sets the surface layer depth.
		/// </summary>
		[ReadOnly(true),NonSerializable()]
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


	}
}
