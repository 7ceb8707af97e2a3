using System.ComponentModel;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem
{
	/// <summary>
	/// Defines a <see cref="Trigger"/> component type which toggles its target switch when something collides with it.
	/// </summary>
	public class Trigger : DestroyableComponent
	{
		#region Fields

		ComponentBinder<SpringySwitch> targetBinder_ = new ComponentBinder<SpringySwitch>();


		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the target object.
		/// </summary>
		[DisplayName("Target object")]
		[Category("Target")]
		[TypeConverter(typeof(GameObjectNameConverter))]
		public string TargetObject
		{
			get { return targetBinder_.TargetName; }
			set { targetBinder_.TargetName = value; }
		}
		#endregion



		#region Methods

		/// <summary>
		/// Initializes the component. Called only once.
		/// </summary>
		protected override void InitializeLate()
		{
			base.InitializeLate();

			// Bound after base late initialization. Target stays null until this runs, which
			// OnCollision allows for.
			targetBinder_.Bind(this);
		}

		/// <summary>
		/// Called when this <see cref="Trigger"/> has collisions with another body.
		/// Override to react on collisions with this component.
		/// </summary>
		/// <param name="e">Event arguments. Is never null.</param>
		protected override void OnCollision(CollisionEventArgs e)
		{
			base.OnCollision(e);

			// Null while no target name is set or the name has not resolved to a SpringySwitch.
			if (targetBinder_.Target != null)
			{
				// Switching off and then on means every collision ends with the switch on, passing
				// through off first even when it was already on.
				targetBinder_.Target.SetStitchState(false);
				targetBinder_.Target.SetStitchState(true);
			}

			
		}

		#region Component Overrides
		/// <summary>
		/// Called every time the component updates
		/// </summary>
		/// <param name="e">Event arguments. Is never null.</param>
		protected override void OnUpdate( UpdateEventArgs e )
		{
			base.OnUpdate( e );

		}
		#endregion
		#endregion
	}
}
