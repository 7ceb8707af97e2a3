/*
 * Turns steering input into the object's facing and into shooting callbacks. A desired yaw comes
 * from SetInputYaw or, while a lock target is set, from the direction to that target. The
 * spring-smoothed yaw is then written into the orientation together with a sinusoidal pitch and
 * roll wobble. InitializeLate sets up the yaw controller for steerable objects, and GetRobotYaw
 * reads the orientation directly until that has happened. On each unpaused, active update of a
 * steerable object, the yaw logic runs first, then the controller, then edge detection on the
 * shoot flags.
 */
using System;
using Engine;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Imaging;
using System.ComponentModel;
using GartaLix.ObjectSystem.Weapons;
using Engine.Physics;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem
{
	[GameObjectComponent]
	public abstract class SteerableObject : AnimatedObject
	{
		private Vector3		moveDir_ = Vector3.Zero;

		// Human controlled state
		public Vector3		SteerVelocity = Vector3.Zero;
		public bool			UseVelocitySteering = false;

		public bool			SteerForward = false;
		public bool			SteerActionShoot = false;

		public bool			SteerActionShootSecondary = false;
		/// <summary>
		/// Last frame's shoot flags, used to detect presses and releases. They are stored at the
		/// end of each update that gets past the early returns.
		/// </summary>
		private bool		steerActionShootPrevState_ = false;
		private bool		steerActionShootSecondaryPrevState_ = false;

		public bool			SteerActionWalkToPos = false;

		[Browsable(false)]
		[NonSerializable()]
		internal Vector3	MoveDir
		{
			get { return moveDir_; }
			set { moveDir_ = value;  moveDir_.Normalize(); }
		}


		/// <summary>
		/// The spring parameters are linear DynamicFloats themselves so they can change gradually,
		/// and they are reapplied to robotYaw_ on every controller update.
		/// </summary>
		private DynamicFloat	yawCtrlInvMass_	= DynamicFloat.Zero;
		private DynamicFloat	yawCtrlTensile_	= DynamicFloat.Zero;
		private DynamicFloat	yawCtrlDamping_	= DynamicFloat.Zero;
		internal DynamicFloat	WobbleAmplitude = DynamicFloat.Zero;
		private DynamicFloat	robotYaw_		= DynamicFloat.Zero;
		private bool			yawControllerInitialized_ = false;

		
		private float inputYaw_ = 0.0f;

		/// <summary>
		/// While a target is set, UpdateYawLogic faces it and ignores inputYaw_. lockDistance_ is
		/// only stored and returned here.
		/// </summary>
		private BaseComponent	lockTarget_ = null;		// Cil, na ktery je tato jednotka lockla - pokud nechceme menit yaw
		private float			lockDistance_;


		public BaseComponent	GetLockTarget()
		{
			return lockTarget_;
		}

		public float	GetLockDistance()
		{
			return lockDistance_;
		}

		public void	SetLockTarget(BaseComponent target, float lockDistance)
		{
			lockTarget_ = target;
			lockDistance_ = lockDistance;
		}


		internal abstract bool IsSteerable();

		/*
		** Springy behaviour
		*/

		[Category("Springy behaviour"), Browsable(false)]
		public new bool AbsoluteValues { get { return base.AbsoluteValues; } set { base.AbsoluteValues = value; } }

		[Category("Springy behaviour"), Browsable(false)]
		public new bool EnableSpringyPosition { get { return base.EnableSpringyPosition; } set { base.EnableSpringyPosition = value; } }
		[Category("Springy behaviour"), Browsable(false)]
		public new bool EnableSpringyRotation { get { return base.EnableSpringyRotation; } set { base.EnableSpringyRotation = value; } }
		[Category("Springy behaviour"), Browsable(false)]
		public new bool EnableSpringyScale { get { return base.EnableSpringyScale; } set { base.EnableSpringyScale = value; } }
		[Category("Springy behaviour"), Browsable(false)]
		public new bool EnableSpringyDissolve { get { return base.EnableSpringyDissolve; } set { base.EnableSpringyDissolve = value; } }


		protected override void	InitializeLate()
		{
			base.InitializeLate();

			// Aktivuj Yaw controller

			if (IsSteerable())
			{
				InitYawController(10.0f, 2.0f, 0.5f);
			}

			// Runs for every object, steerable or not.
			RegisterPathfinderBindingUpdate(1.0f, 1.0f);
		}


		protected void	InitYawController(float invMass, float tensileConst, float dampingFactor)
		{
			if (!IsSteerable()) return;

			// Makes GetRobotYaw switch from reading the orientation to reading the spring.
			yawControllerInitialized_ = true;

			// Smooth controller for yaw value

			yawCtrlInvMass_ = default(DynamicFloat);
			yawCtrlTensile_ = default(DynamicFloat);
			yawCtrlDamping_ = default(DynamicFloat);
			robotYaw_ = default(DynamicFloat);

			yawCtrlInvMass_.InitializeLinear(10.0f, true);
			yawCtrlTensile_.InitializeLinear(1.0f, true);
			yawCtrlDamping_.InitializeLinear(1.0f, true);

			yawCtrlInvMass_.SetValue(invMass);
			yawCtrlTensile_.SetValue(tensileConst);
			yawCtrlDamping_.SetValue(dampingFactor);

			// Resetting makes each parameter start at its given value instead of ramping up from
			// the linear start.
			yawCtrlInvMass_.Reset();
			yawCtrlTensile_.Reset();
			yawCtrlDamping_.Reset();

			robotYaw_.InitializeSpring(yawCtrlInvMass_.GetValue(), yawCtrlTensile_.GetValue(), yawCtrlDamping_.GetValue(), true);	// Inicializuj yaw regulator

			// Wobble controller

			WobbleAmplitude = default(DynamicFloat);
			WobbleAmplitude.InitializeLinear(1.0f, true);

			if (GameObject != null)
			{
				YawPitchRoll initialOrient = YawPitchRoll.FromMatrix(GameObject.Orientation);
				inputYaw_ = initialOrient.Yaw;
				// Sets the spring to the current facing so the object does not swing on its first
				// update.
				robotYaw_.SetValue(initialOrient.Yaw); robotYaw_.Reset();
			}
		}


		/// <summary>
		/// Subclasses may return false; the yaw logic still sets targets, but the orientation is no
		/// longer written.
		/// </summary>
		protected virtual bool	IsYawControllerEnabled
		{
			get { return true; }
		}


		protected void	UpdateYawLogic(float inputYaw)
		{
			if (lockTarget_ != null)
			{
				Vector3 dirToLockTarget = lockTarget_.GameObject.Position - GameObject.Position;
				// Only the horizontal bearing to the target counts.
				dirToLockTarget.Y = 0;

				YawPitchRoll newYaw = YawPitchRoll.FromForward(dirToLockTarget);
				SetNewDestYaw(newYaw.Yaw, false);
			}
			else
			{
				SetNewDestYaw(inputYaw, false);
			}
		}


		private void	UpdateYawController(UpdateEventArgs e)
		{
			if (!IsYawControllerEnabled) return;

			float timeStep = e.TimeStep;

			// Plynula zmena parametru yawController

			yawCtrlInvMass_.Update(timeStep);
			yawCtrlTensile_.Update(timeStep);
			yawCtrlDamping_.Update(timeStep);

			// Smooth yaw controller

			robotYaw_.InitializeSpring(yawCtrlInvMass_.GetValue(), yawCtrlTensile_.GetValue(), yawCtrlDamping_.GetValue(), false);

			robotYaw_.Update(timeStep);

			// Urci rotaci kostky podle yawController
			WobbleAmplitude.Update(timeStep);
			float g_wobbleAmplitude = WobbleAmplitude.GetValue();

			YawPitchRoll orient = YawPitchRoll.FromMatrix(GameObject.Orientation);
			float yawValue = robotYaw_.GetValue();

			orient.Yaw		= yawValue;
			// Pitch and roll use different frequencies and are phase-shifted by RandomTimeOffset.
			// With an amplitude of 0.1, each swings within ±0.1π rad (±18°), and an amplitude of 0
			// keeps the object level.
			orient.Pitch	= g_wobbleAmplitude * (float)Math.PI * Functions.Sin(5.33f * e.Time + 2.75f * RandomTimeOffset);
			orient.Roll		= g_wobbleAmplitude * (float)Math.PI * Functions.Sin(6.77f * e.Time + 1.33f * RandomTimeOffset);

			GameObject.Orientation	= Matrix3.FromYawPitchRoll(orient);
		}


		protected override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);

			if (IsGamePaused) return;
			if (IsPassive) return;

			if (!IsSteerable()) return;

				UpdateYawLogic(inputYaw_);
				UpdateYawController(e);

				// Aktion Trigger
				if (SteerActionShoot == true && steerActionShootPrevState_ == false)
				{
					OnInputActionStartShooting();	
				}
				else if (SteerActionShoot == false && steerActionShootPrevState_ == true)
				{
					OnInputActionStopShooting();	
				}

				// Aktion Secondary Trigger
				if (SteerActionShootSecondary == true && steerActionShootSecondaryPrevState_ == false)
				{
					OnInputActionStartShootingSecondary();
				}
				else if (SteerActionShootSecondary == false && steerActionShootSecondaryPrevState_ == true)
				{
					OnInputActionStopShootingSecondary();
				}

			steerActionShootPrevState_			= SteerActionShoot;
			steerActionShootSecondaryPrevState_ = SteerActionShootSecondary;
		}


		protected virtual float		GetRotationSpeed() { return GlobalConfig.AI_ROTATION_SPEED; }


		internal void	ShakeRobotYaw()
		{
			float angle = 15.0f;

			// Kicks the yaw spring's velocity by 15 in a randomly chosen direction, so the facing
			// swings and then settles back toward its target.
			if (Functions.Random(0, 1) == 1)
			{
				robotYaw_.SetVelocity(angle);
			}
			else
			{
				robotYaw_.SetVelocity(-angle);
			}
		}

		internal float	GetRobotYaw()
		{
			if (yawControllerInitialized_)
			{
				return robotYaw_.GetValue();
			}
			else
			{
				// Before the controller is initialised, the yaw is read straight from the current
				// orientation.
				return YawPitchRoll.FromMatrix(GameObject.Orientation).Yaw;
			}
		}

		internal void	SetInputYaw(float yaw)
		{
			inputYaw_ = yaw;
		}


		private void	SetNewDestYaw(float yaw, bool immed)
		{
			// The immed path sets the yaw and resets the spring at once. The other path passes the
			// new yaw through Helpers.CycleValueFreeRange against the current spring value with a
			// 2π period.
			if (immed)
			{
				robotYaw_.SetValue(yaw);
				robotYaw_.Reset();
			}
			else
			{
				robotYaw_.SetValue(Helpers.CycleValueFreeRange(yaw, robotYaw_.GetValue(), 2.0f * (float)Math.PI));
			}
		}


		/// <summary>
		/// These four hooks are empty here; subclasses override them to react to the shoot edges
		/// found in OnUpdate.
		/// </summary>
		protected virtual void	OnInputActionStartShooting()
		{

		}

		protected virtual void	OnInputActionStopShooting()
		{

		}

		protected virtual void	OnInputActionStartShootingSecondary()
		{

		}

		protected virtual void	OnInputActionStopShootingSecondary()
		{

		}
	}
}
