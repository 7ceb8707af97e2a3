/*
 * Drives a SpatialObject's position and rotation through per-axis DynamicFloat channels, each run
 * as a spring or at a linear velocity. Initialize must be called first with the object: it
 * captures the current pose as a base, gives every channel default spring settings and sets up the
 * scale and dissolve channels. Callers then set targets or velocities through the SetSpringy and
 * Shake methods. Update steps the enabled position and rotation channels each frame and writes
 * them back, either as offsets from the base pose or as absolute values. While a group is
 * disabled, the setters write the object directly instead.
 */
using System;
using Engine;
using Engine.Math;
using Engine.Graphics;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
public class TransformationController
{

	//**************************************************************************
	public bool AbsoluteValues
	{
		// When true, channel values are used as the final position and rotation; when false, they
		// are offsets added to the pose captured by ResetInitialPosition and ResetInitialRotation.
		get { return absoluteValues_; }
		set { absoluteValues_ = value; }
	}

	//**************************************************************************
	public bool CycleRotations
	{
		// Read only by the SetSpringyRotation overloads, and only while springy rotation is on.
		get { return cycleRotations_; }
		set { cycleRotations_ = value; }
	}
	
	//**************************************************************************
	public bool EnableSpringyPosition
	{
		// False by default: until it is set, Update leaves position alone and SetSpringyPosition
		// writes the object directly.
		get { return affectPosition_; }
		set { affectPosition_ = value; }
	}

	//**************************************************************************
	public bool EnableSpringyRotation
	{
		// False by default: until it is set, Update leaves rotation alone and SetSpringyRotation
		// writes the orientation at once.
		get { return affectRotation_; }
		set { affectRotation_ = value; }
	}

	//**************************************************************************
	public void Initialize(SpatialObject controlledObject )
	{
		// A null object is stored and reported, and Update then returns early. The Set and Reset
		// methods use the object without a null check, so they need a non-null object from this
		// call.
		controlledObject_ = controlledObject;

		if( controlledObject_ == null )
		{
			Console.WriteLine("[TransformationController] controlledObject_ = null");
			return;
		}
		
		// Captures the current pose as the base to which offsets are added while AbsoluteValues is
		// false.
		ResetInitialPosition();
		ResetInitialRotation();

		// The arguments are inverse mass, tensile constant and damping factor. Rotation and scale
		// get a larger tensile constant (6) and damping (1.0) than position (3 and 0.5).
		SetSpringyParams(TransformFlags.Position, 
		                 10.0f, 
		                 3.0f, 
		                 0.5f,
		                 true 
		                 );
		                 
		SetSpringyParams(TransformFlags.Rotation,
		                 10.0f, 
		                 6.0f,
		                 1.0f,
		                 true 
		                 );
		                 
		SetSpringyParams(TransformFlags.Scale,
		                 10.0f, 
		                 6.0f, 
		                 1.0f,
		                 true 
		                 );

		posX_.SetCutoff(true, 0.001f, 0.0001f);
		posY_.SetCutoff(true, 0.001f, 0.0001f);
		posZ_.SetCutoff(true, 0.001f, 0.0001f);

		rotX_.SetCutoff(true, 0.005f, 0.0001f);
		rotY_.SetCutoff(true, 0.005f, 0.0001f);
		rotZ_.SetCutoff(true, 0.005f, 0.0001f);

		scaleX_.SetCutoff(true, 0.001f, 0.0001f);
		scaleY_.SetCutoff(true, 0.001f, 0.0001f);
		scaleZ_.SetCutoff(true, 0.001f, 0.0001f);

		// Scale is the only group given an explicit value, 1, before its Reset.
		scaleX_.SetValue(1.0f);
		scaleY_.SetValue(1.0f);
		scaleZ_.SetValue(1.0f);

		scaleX_.Reset();
		scaleY_.Reset();
		scaleZ_.Reset();

		// Dissolve moves linearly at velocity 1 rather than as a spring.
		dissolve_.InitializeLinear(1.0f, true);
	}

	//**************************************************************************
	public void Update( UpdateEventArgs e )
	{
		if( controlledObject_ == null )
		{
			return;
		}

		// TimeStep drives every channel update for this frame.
		float dT = e.TimeStep;

		// Only position and rotation are advanced and written here; Update does not touch the
		// scale and dissolve channels.
		if( affectPosition_ )
		{
			posX_.Update(dT);
			posY_.Update(dT);
			posZ_.Update(dT);

			UpdatePosition();
		}
		
		if( affectRotation_ )
		{
			rotX_.Update(dT);
			rotY_.Update(dT);
			rotZ_.Update(dT);

			UpdateRotation();
		}
	}

	//**************************************************************************
	internal void UpdatePosition()
	{
		Vector3 newPos = new Vector3( posX_.GetValue(),  posY_.GetValue(), 
		                              posZ_.GetValue() );

		// For example, a base of (5,0,2) and channel values (0,1,0) place the object at (5,1,2);
		// with AbsoluteValues on, it goes to (0,1,0).
		if( false == absoluteValues_ )
		{
			newPos += initialPos_;
		}

		controlledObject_.Position = newPos;
	}

	//**************************************************************************
	internal void UpdateRotation()
	{
		// The base rotation's Euler order is reused for both the sum and the matrix conversion.
		Euler newEuler = new Euler( rotX_.GetValue(),  rotY_.GetValue(),  
		                            rotZ_.GetValue(), initialRot_.Order );

		if( false == absoluteValues_ )
		{
			newEuler += new Euler(initialRot_.X, initialRot_.Y, initialRot_.Z, initialRot_.Order);
		}

		controlledObject_.Orientation = Matrix3.FromEuler(newEuler);
	}

	//**************************************************************************
	internal void SetSpringyParams( TransformFlags flags, 
				                    float invMass, float tensileConst, float dampingFactor,
				                    bool reset)
	{
		// Each of the ten channels is configured when its own bit is set in flags, so one call can
		// cover any mix of channels.
		if( ( flags & TransformFlags.PosX ) != 0 )
		{
			posX_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}

		if( ( flags & TransformFlags.PosY ) != 0 )
		{
			posY_.InitializeSpring( invMass, tensileConst, dampingFactor, reset );
		}

		if( ( flags & TransformFlags.PosZ ) != 0 )
		{
			posZ_.InitializeSpring( invMass, tensileConst, dampingFactor, reset );
		}

		if( ( flags & TransformFlags.RotX ) != 0 )
		{
			rotX_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}

		if( ( flags & TransformFlags.RotY ) != 0 )
		{
			rotY_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}

		if( ( flags & TransformFlags.RotZ ) != 0 )
		{
			rotZ_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}

		if( ( flags & TransformFlags.ScaleX ) != 0 )
		{
			scaleX_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}

		if( ( flags & TransformFlags.ScaleY ) != 0 )
		{
			scaleY_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}

		if( ( flags & TransformFlags.ScaleZ ) != 0 )
		{
			scaleZ_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}
		
		if( ( flags & TransformFlags.Dissolve ) != 0 )
		{
			dissolve_.InitializeSpring( invMass, tensileConst, dampingFactor, reset);
		}
	}

	//**************************************************************************
	internal void SetLinearParams( TransformFlags flags, 
	                               float linearVelocity,
	                               bool reset )
	{
		// Works like SetSpringyParams, but switches the chosen channels to linear motion at the
		// given velocity.
		if( ( flags & TransformFlags.PosX ) != 0 )
		{
			posX_.InitializeLinear( linearVelocity, reset);
		}

		if( ( flags & TransformFlags.PosY ) != 0 )
		{
			posY_.InitializeLinear( linearVelocity, reset );
		}

		if( ( flags & TransformFlags.PosZ ) != 0 )
		{
			posZ_.InitializeLinear( linearVelocity, reset );
		}

		if( ( flags & TransformFlags.RotX ) != 0 )
		{
			rotX_.InitializeLinear( linearVelocity, reset);
		}

		if( ( flags & TransformFlags.RotY ) != 0 )
		{
			rotY_.InitializeLinear( linearVelocity, reset);
		}

		if( ( flags & TransformFlags.RotZ ) != 0 )
		{
			rotZ_.InitializeLinear( linearVelocity, reset);
		}

		if( ( flags & TransformFlags.ScaleX ) != 0 )
		{
			scaleX_.InitializeLinear( linearVelocity, reset);
		}

		if( ( flags & TransformFlags.ScaleY ) != 0 )
		{
			scaleY_.InitializeLinear( linearVelocity, reset);
		}

		if( ( flags & TransformFlags.ScaleZ ) != 0 )
		{
			scaleZ_.InitializeLinear( linearVelocity, reset);
		}
		
		if( ( flags & TransformFlags.Dissolve ) != 0 )
		{
			dissolve_.InitializeLinear( linearVelocity, reset);
		}
	}
	
	//**************************************************************************
	internal void SetSpringyPosition(Vector3 value, float delay)
	{
		// With springs off, the value becomes the object's position immediately, with no delay and
		// without adding initialPos_.
		if( false == affectPosition_ )
		{
			controlledObject_.Position = value;
			return;
		}
		
		// Targets are set per axis; while AbsoluteValues is false they are offsets from
		// initialPos_, and they take effect as Update steps the springs.
		posX_.SetValueWithDelay(value.X, delay);
		posY_.SetValueWithDelay(value.Y, delay);
		posZ_.SetValueWithDelay(value.Z, delay);
	}

	//**************************************************************************
	internal void SetSpringyRotation(float x, float y, float z, float delay)
	{
		if( false == affectRotation_ )
		{
			// With springs off, the angles are applied at once in Config.DefaultEulerOrder,
			// ignoring the delay and the initial rotation.
			Euler newEuler = new Euler(x, y, z, GartaLix.ObjectSystem.Utils.Config.DefaultEulerOrder);
			controlledObject_.Orientation = Matrix3.FromEuler(newEuler);
			return;
		}

		if( cycleRotations_ )
		{
			// Each target is passed through CycleValueFreeRange together with the channel's
			// current value and a 2π period before it is stored.
			x = Helpers.CycleValueFreeRange(x, rotX_.GetValue(), 2.0f * (float)Math.PI);
			y = Helpers.CycleValueFreeRange(y, rotY_.GetValue(), 2.0f * (float)Math.PI);
			z = Helpers.CycleValueFreeRange(z, rotZ_.GetValue(), 2.0f * (float)Math.PI);
		}

		rotX_.SetValueWithDelay(x, delay);
		rotY_.SetValueWithDelay(y, delay);
		rotZ_.SetValueWithDelay(z, delay);
	}

	//**************************************************************************
	internal void SetSpringyRotation(TransformFlags flags, float value, float delay)
	{
		// Only the axes whose bits are in flags change, and each of them receives this one value.
		if( affectRotation_ )
		{
			if( ( flags & TransformFlags.RotX ) != 0 )
			{
				if( cycleRotations_ )
				{
					value = Helpers.CycleValueFreeRange(value, rotX_.GetValue(), 2.0f * (float)Math.PI);
				}
				
				rotX_.SetValueWithDelay(value, delay);
			}
			
			if( ( flags & TransformFlags.RotY ) != 0 )
			{
				if( cycleRotations_ )
				{
					value = Helpers.CycleValueFreeRange(value, rotY_.GetValue(), 2.0f * (float)Math.PI);
				}
				
				rotY_.SetValueWithDelay(value, delay);
			}
			
			if( ( flags & TransformFlags.RotZ ) != 0 )
			{
				if( cycleRotations_ )
				{
					value = Helpers.CycleValueFreeRange(value, rotZ_.GetValue(), 2.0f * (float)Math.PI);
				}
				
				rotZ_.SetValueWithDelay(value, delay);
			}
		}
		else
		{
			// Without springs, the current orientation is decomposed, only the flagged components
			// are replaced, and the result is written back immediately.
			Euler newEuler = Euler.FromMatrix(controlledObject_.Orientation, Config.DefaultEulerOrder);
			
			if( ( flags & TransformFlags.RotX ) != 0 )
			{
				newEuler.X = value;
			}

			if( ( flags & TransformFlags.RotY ) != 0 )
			{
				newEuler.Y = value;
			}

			if( ( flags & TransformFlags.RotZ ) != 0 )
			{
				newEuler.Z = value;
			}
			
			controlledObject_.Orientation = Matrix3.FromEuler(newEuler);
		}
	}

	//**************************************************************************
	internal void ShakeSpringyPosition(float velocityX, float velocityY, 
	                                   float velocityZ)
	{
		// Pushes the position springs by setting their velocities directly; does nothing while
		// springy position is off.
		if( false == affectPosition_ )
		{
			return;
		}

		posX_.SetVelocity(velocityX);
		posY_.SetVelocity(velocityY);
		posZ_.SetVelocity(velocityZ);
	}

	//**************************************************************************
	internal bool IsShakingPosition()
	{
		// Returns true as soon as any axis is not resting; IsShakingRotation and IsShakingScale
		// follow the same pattern for their channels.
		if( false == posX_.IsResting() )
		{
			return true;
		}

		if( false == posY_.IsResting() )
		{
			return true;
		}

		if( false == posZ_.IsResting() )
		{
			return true;
		}

		return false;
	}

	//**************************************************************************
	internal bool IsShakingRotation()
	{
		if( false == rotX_.IsResting() )
		{
			return true;
		}

		if( false == rotY_.IsResting() )
		{
			return true;
		}

		if( false == rotZ_.IsResting() )
		{
			return true;
		}

		return false;
	}

	//**************************************************************************
	internal bool IsShakingScale()
	{
		if( false == scaleX_.IsResting() )
		{
			return true;
		}

		if( false == scaleY_.IsResting() )
		{
			return true;
		}

		if( false == scaleZ_.IsResting() )
		{
			return true;
		}

		return false;
	}

	//**************************************************************************
	internal void ResetInitialPosition()
	{
		// Reads the object's current position, which includes any offset that UpdatePosition has
		// already written.
		initialPos_ = controlledObject_.Position;
	}

	//**************************************************************************
	internal void ResetInitialRotation()
	{
		// Stored in Config.DefaultEulerOrder, which UpdateRotation then reuses through
		// initialRot_.Order.
		initialRot_ = Euler.FromMatrix( controlledObject_.Orientation, 
			                            Config.DefaultEulerOrder );
	}

	//**************************************************************************
	internal void ResetSpringyPosition()
	{
		// Does nothing while springy position is off; otherwise it resets the channels and writes
		// the resulting position at once.
		if( false == affectPosition_ )
		{
			return;
		}
		
		posX_.Reset();
		posY_.Reset();
		posZ_.Reset();

		UpdatePosition();
	}

	//**************************************************************************
	internal void ResetSpringyRotation()
	{
		if( false == affectRotation_ )
		{
			return;
		}
		
		rotX_.Reset();
		rotY_.Reset();
		rotZ_.Reset();
		// Writes the orientation right away instead of waiting for the next Update.
		UpdateRotation();
	}

	private Vector3 initialPos_ = new Vector3();
	private Euler initialRot_ = new Euler();

	private DynamicFloat posX_ = new DynamicFloat();
	private DynamicFloat posY_ = new DynamicFloat();
	private DynamicFloat posZ_ = new DynamicFloat();

	private DynamicFloat rotX_ = new DynamicFloat();
	private DynamicFloat rotY_ = new DynamicFloat();
	private DynamicFloat rotZ_ = new DynamicFloat();

	private DynamicFloat scaleX_ = new DynamicFloat();
	private DynamicFloat scaleY_ = new DynamicFloat();
	private DynamicFloat scaleZ_ = new DynamicFloat();
	
	private DynamicFloat dissolve_ = new DynamicFloat();

	/// <summary>
	/// Every behaviour flag starts false, so the controller applies nothing in Update until these
	/// flags are enabled.
	/// </summary>
	private bool affectPosition_ = false;
	private bool affectRotation_ = false;
	private bool absoluteValues_ = false;
	private bool cycleRotations_ = false;

	private SpatialObject controlledObject_ = null;
};
}
