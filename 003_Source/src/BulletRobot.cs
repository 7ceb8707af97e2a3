/*
 * Drives a character through a physics rigid body instead of moving it directly. The body is built
 * on demand from abstract size and mass values and sits raised above the object's position by a
 * height offset. Each fixed update turns steering input into a horizontal velocity that combines
 * smoothed speed, blowing, a pull toward a cooperative partner and a lock-target distance
 * correction, then copies the body position back to the object. Hit knockback and one-time actions
 * can block velocity writes for a while, and falling to the level's dead height calls a hook.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Engine;
using Engine.Math;
using Engine.Physics;
using Engine.Framework;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;


namespace GartaLix.ObjectSystem
{
	[GameObjectComponent]
	public abstract class BulletRobot : SteerableObject
	{
		private bool useRigidBody_ = false;
		/// <summary>
		/// Fallback dead height used when no LevelManager is found during late initialization.
		/// </summary>
		private float deadLevel_ = -100;

		[Browsable( false )][NonSerializable]
		internal bool UseRigidBody
		{
			get { return useRigidBody_; }
			set
			{
				useRigidBody_ = value;
				RecreateRigidBody();
			}
		}

		Engine.Physics.RigidBody body_;

		[NonSerializable][Browsable( false )]
		internal Engine.Physics.RigidBody InternalRigidBody { get { return body_; } }

		/// <summary>
		/// Ramp factor for speed, sent toward 1 while steering forward and toward 0 otherwise, so
		/// movement starts smoothly.
		/// </summary>
		GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat speedSmoothStarter_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();

		/// <summary>
		/// The last two body positions sampled in OnUpdate; the distance between them drives
		/// animation.
		/// </summary>
		Vector3 prevPos0_ = Vector3.Zero;
		Vector3 prevPos1_ = Vector3.Zero;

		[Browsable( false )][NonSerializable]
		internal virtual float SpeedModifiers
		{
			get { return 1.0F; }
		}

		[Browsable( false )][NonSerializable]
		internal virtual float BaseSpeed
		{
			get { return 1.0f; }
		}

		internal abstract float RigidBodyRadius { get; }
		protected abstract float RigidBodyHeight { get; }
		protected abstract float RigidBodyMass { get; }

		[Browsable( false )][NonSerializable]
		internal virtual bool RigidBodyShapeCapsule
		{
			get { return true; }
		}

		[Browsable( false )][NonSerializable]
		internal bool VelocityAutoXZ
		{
			get { return false; }
			set { }
		}

		[Browsable( false )][NonSerializable]
		internal bool IsMoving
		{
			get
			{
				if ( body_ == null )
					return false;
				if ( Math.Abs( body_.Speed ) < GlobalConfig.ROBOT_STATIC_TREASHOLD )
					return false;
				return true;
			}
		}

		[Browsable( false )][NonSerializable]
		internal bool IsRigidBodyStatic
		{
			get
			{
				if ( body_ == null )
					return false;
				if ( body_.RigidBodyType != RigidBodyType.Static )
					return false;
				return true;
			}
		}

		protected void MakeRigidBodyStatic()
		{
			if ( body_ == null )
				return;
			// Mass is zeroed too, matching how RecreateRigidBody treats a zero-mass body as
			// static.
			body_.RigidBodyType = RigidBodyType.Static;
			body_.Mass = 0;
		}

		[Browsable( false )][NonSerializable]
		protected virtual float RigidBodyOffsetY
		{
			get
			{
				// The body's centre is raised by this amount above the object's position; a
				// capsule with height 1.0 and radius 0.5 gives 1.5.
				if ( RigidBodyShapeCapsule )
					return RigidBodyHeight + RigidBodyRadius;
				else
					return RigidBodyHeight;
			}
		}

		[Browsable( false )][NonSerializable]
		internal override float ApproachRadius
		{
			get { return RigidBodyRadius; }
		}

		BulletRobot cooperativeModePartner_ = null; // in singleplayer should be always null

		[Browsable( false )][NonSerializable]
		internal BulletRobot CooperativeModePartner
		{
			get { return cooperativeModePartner_; }
			set { cooperativeModePartner_ = value; }
		}

		protected override void InitializeLate()
		{
			base.InitializeLate();

			// obtain "Dead" level
			LevelManager levelMgr = GameWorld.Components.TryGetItemOfType<LevelManager>();
			if ( levelMgr != null )
				deadLevel_ = levelMgr.DeadLevel;

			speedSmoothStarter_.InitializeLinear( 7.0f, true );
		}

		protected virtual bool ShouldUseRepulsion()
		{
			return true;
		}

		protected virtual bool ShouldAvoid( DestroyableComponent entityToAvoid )
		{
			return true;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
				RemoveRigidBody();
			base.Dispose( disposing );
		}

		protected virtual bool ShouldUseCollision()
		{
			return !IsPassive;
		}

		protected void RemoveRigidBody()
		{
			if ( body_ == null )
				return;
			// The body is taken out of the world that holds it before being disposed, so the
			// simulation no longer references it.
			if ( body_.Owner != null )
				body_.Owner.RigidBodies.Remove( body_ );
			body_.Dispose();
			body_ = null;
		}

		protected void RecreateRigidBody()
		{
			if ( GameWorld == null || GameWorld.DynamicsWorld == null )
				return;

			// The old body is always removed first, so turning the flag off or entering a state
			// without collision leaves the object with no body.
			RemoveRigidBody();
			if ( !useRigidBody_ )
				return;

			if ( !ShouldUseCollision() )
				return;

			// A mass of zero yields a static body, any other mass a dynamic one.
			bool passive = RigidBodyMass == 0;
			RigidBodyType type = passive ? RigidBodyType.Static : RigidBodyType.Dynamic;
			if ( RigidBodyShapeCapsule )
				body_ = RigidBody.CreateCapsule( "BulletRobot_capsule", type, RigidBodyRadius, RigidBodyHeight );
			else
				body_ = RigidBody.CreateCylinder( "BulletRobot_cylinder", type, RigidBodyRadius, RigidBodyHeight );
			if ( body_ == null )
			{
				LogWarning( "Unable to create bullet body." );
				return;
			}

			body_.Mass = RigidBodyMass;
			GameWorld.DynamicsWorld.RigidBodies.Add( body_ );

			body_.CollisionResponse = true; // had to set this for phx2 0.8.8, else rigidBody ignored Manipulator's collision
			body_.SimulationEnabled = true;
			body_.CollisionDetection = true;
			body_.InfluencedByGravity = true;

			body_.CollisionCategory = 32768;
			body_.CollisionMask = 36874;

			// Zeroing the angular factor stops physics from rotating the body; orientation is
			// copied from the object instead.
			Vector3 p = body_.AngularFactor;
			p.X = 0;
			p.Y = 0;
			p.Z = 0;
			body_.AngularFactor = p;

			body_.Position = GameObject.Position + RigidBodyOffsetY * Vector3.UnitY;
			body_.Orientation = GameObject.Orientation;

			// Derived setup runs after the defaults above, so overrides can change any of them.
			RigidBodySetup( body_ );

			// Both previous positions are reset to the new body position so the animation delta
			// does not jump after a rebuild.
			prevPos0_ = body_.Position;
			prevPos1_ = body_.Position;
		}

		protected virtual void RigidBodySetup( RigidBody body )
		{
		}

		protected override void OnFixedUpdate( UpdateEventArgs e )
		{
			base.OnFixedUpdate( e );
			if ( IsGamePaused )
				return;
			if ( IsPassive )
				return;
			if ( body_ == null )
				return;

			bool accelUp = SteerForward;
			if ( accelUp )
			// acceleration up
				speedSmoothStarter_.SetValueWithDelay( 1.0F, 0 );
			else
			{ // acceleration down
				speedSmoothStarter_.SetValueWithDelay( 0.0F, 0 );
				speedSmoothStarter_.Reset();
			}
			speedSmoothStarter_.Update( e.TimeStep );


			Vector3 velocityVector;
			// Speed is 40 times the modifiers times the ramp; with modifiers 1.0 and the ramp at
			// 0.5 this is 20.
			float speed = 40F * SpeedModifiers * speedSmoothStarter_.GetValue();
			Vector3 correctMove = MoveDir;
			Vector3 isomerizedMove;


			isomerizedMove = correctMove * speed;
			if ( UseVelocitySteering )
				isomerizedMove = speedSmoothStarter_.GetValue() * Vector3.TruncateLength( SteerVelocity, speed );
			isomerizedMove += BlowingVelocity;
			// Blowing velocity is consumed once per fixed step and cleared, so it must be set
			// again each step to keep acting.
			BlowingVelocity = Vector3.Zero;

			if ( cooperativeModePartner_ != null )
			{
				if ( GlobalConfig.USE_SAFE_DISTANCE_CIRCLE )
					isomerizedMove += speedSmoothStarter_.GetValue() * CalculateMoveToPartner_ByCircle( isomerizedMove );
				else
					isomerizedMove += CalculateMoveToPartner( isomerizedMove );
			}
			isomerizedMove += CalculateMoveToLockTarget( isomerizedMove );

			// Confusion reverses the whole combined move, including blowing and the partner and
			// lock corrections.
			if ( IsConfused )
				isomerizedMove = -isomerizedMove;
			// Only X and Z are replaced, keeping the body's vertical velocity for gravity and
			// falls; a zero move leaves the current velocity untouched.
			if ( isomerizedMove.LengthSquared > 0 )
			{
				body_.WakeUp();
				velocityVector = body_.LinearVelocity;
				velocityVector.X = isomerizedMove.X;
				velocityVector.Z = isomerizedMove.Z;
				SetPhysicsVelocity( velocityVector );
			}

			UpdatePhysicPosition();

			if ( body_.Position.Y <= deadLevel_ )
				OnDeadLevelReached();
		}

		protected override void OnUpdate( UpdateEventArgs e )
		{
			base.OnUpdate( e );
			if ( body_ == null )
				return;

			prevPos1_ = prevPos0_;
			prevPos0_ = body_.Position;
		}

		// animation dependency
		protected float GetDeltaPosForAnimation()
		{
			Vector3 deltaPos = prevPos0_ - prevPos1_;
			float deltaPosForAnim = deltaPos.Length;
			return deltaPosForAnim;
		}

		Vector3 CalculateMoveToLockTarget( Vector3 move )
		{
			BaseComponent target = GetLockTarget();
			if ( target == null )
			{
				return Vector3.Zero;
			}

			// Distance is measured on the XZ plane. With the target 5 away and a lock distance of
			// 3 the result is 40 toward the target; at distance 1 it is 40 away from it.
			Vector3 toSource = target.GameObject.Position - GameObject.Position;
			toSource.Y = 0;
			float dist = toSource.Length;
			float dif = dist - GetLockDistance();

			Vector3 dir = toSource;
			dir.Normalize();

			return 20.0f * dif * dir;
		}

		Vector3 CalculateMoveToPartner( Vector3 move )
		{
			Vector3 vel = Vector3.Zero;

			// Works in camera space: the partner offset and the own move are projected onto the
			// camera forward axis and onto that axis turned 90 degrees about Y.
			Vector3 fwd = GameWorld.Camera.Transformation.Forward;
			Vector3 side = GameWorld.Camera.Transformation.Forward;
			side.Rotate( Axis.Y, 90.0F * Functions.PI_OVER_180 );
			Vector3 mePartner = cooperativeModePartner_.GameObject.Position - GameObject.Position;
			float mePartner_SideProj = Vector3.Dot( mePartner, side );
			float mePartner_FwdProj = Vector3.Dot( mePartner, fwd );
			float me_SideProj = Vector3.Dot( move, side );
			float me_FwdProj = Vector3.Dot( move, fwd );

			float COOPERATIVE_MODE_FORCE_FACTOR = 10.0F;

			// I want to be CLOSER to partner
			if ( me_SideProj < 0 )
			{
				if ( mePartner_SideProj > GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_X )
				{
					float dif = mePartner_SideProj - GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_X;
					vel += COOPERATIVE_MODE_FORCE_FACTOR * dif * side;
				}
			}
			else if ( me_SideProj > 0 )
			{
				if ( mePartner_SideProj < -GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_X )
				{
					float dif = mePartner_SideProj + GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_X;
					vel += COOPERATIVE_MODE_FORCE_FACTOR * dif * side;
				}
			}

			if ( me_FwdProj < 0 )
			{
				if ( mePartner_FwdProj > GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_Y )
				{
					float dif = mePartner_FwdProj - GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_Y;
					vel += COOPERATIVE_MODE_FORCE_FACTOR * dif * fwd;
				}
			}
			else if ( me_FwdProj > 0 )
			{
				if ( mePartner_FwdProj < -GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_Y )
				{
					float dif = mePartner_FwdProj + GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE_Y;
					vel += COOPERATIVE_MODE_FORCE_FACTOR * dif * fwd;
				}
			}

			return vel;
		}

		Vector3 CalculateMoveToPartner_ByCircle( Vector3 move )
		{
			float MEET_UP_FACTOR = 0.87F;           // [0; 1]
			Vector3 toPartner = cooperativeModePartner_.GameObject.Position - GameObject.Position;
			float toPartnerLen = toPartner.Length;
			// No pull while within 87% of the safe distance. Past that the pull grows with the
			// square of the excess: an excess of 5 gives 0.4 * 25 = 10, capped at
			// MOVE_TO_PARTNER_LIMIT.
			float dif = toPartnerLen - MEET_UP_FACTOR * GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE;
			if ( dif <= 0.0f )
				return Vector3.Zero;

			Vector3 moveToPartnerDir = toPartner;
			moveToPartnerDir.Normalize();
			float len = 0.4f * dif * dif;
			if ( len > GlobalConfig.MOVE_TO_PARTNER_LIMIT )
				len = GlobalConfig.MOVE_TO_PARTNER_LIMIT;
			Vector3 moveToPartner = len * moveToPartnerDir;

			float moveDot = Vector3.Dot( moveToPartner, move );

			// The cosine of 90 degrees is about zero, so the pull is returned only when it points
			// against the current move, that is, when moving away from the partner.
			float cosAngle = Functions.Cos( 90.0F * Functions.PI_OVER_180 );
			if ( moveDot >= cosAngle )
				return Vector3.Zero;

			return moveToPartner;
		}

		protected virtual void OnDeadLevelReached()
		{
		}

		public void SetPhysicsPosition( Vector3 pos )
		{
			// With a body the target is raised by the height offset and the object follows through
			// UpdatePhysicPosition; without one the object is placed directly.
			if ( body_ != null )
				body_.Position = pos + RigidBodyOffsetY * Vector3.UnitY;
			else if ( GameObject != null )
				GameObject.Position = pos;
			UpdatePhysicPosition();
		}

		// IMPORTANT: use this method to apply force to physical rigid body, to support blowing
		//   (blowing intercepts moves set by 'input'; use only BlowingVelocity to be sure
		//   that the blowing works correctly)
		internal void SetPhysicsVelocity( Vector3 velocity )
		{
			if ( body_ == null )
				return;

			// Writes are dropped while either one-time action is registered, which keeps knockback
			// from being overwritten by steering.
			if ( IntervalActionsMgr.HasOneTimeAction( IntervalActionId.DisableSteerByVelocity ) )
				return;
			if ( IntervalActionsMgr.HasOneTimeAction( IntervalActionId.DisableInputByWeapon ) )
				return;

			body_.WakeUp();
			body_.LinearVelocity = velocity;
		}


		internal Vector3 GetPhysicsVelocity()
		{
			if ( body_ == null )
				return Vector3.Zero;

			return body_.LinearVelocity;
		}

		void UpdatePhysicPosition()
		{
			if ( body_ == null )
				return;

			Vector3 pos = body_.Position - RigidBodyOffsetY * Vector3.UnitY;
			GameObject.Position = pos;
			SetMarkersPosition( pos );
		}

		public void AddHitForce( Vector3 hitSourcePos )
		{
			if ( body_ == null )
				return;
			// Horizontal push away from the hit source. Y is cleared after normalizing, so the
			// push is weaker the more vertical the offset was. The velocity reset that follows
			// goes through SetPhysicsVelocity and is skipped if a blocking action is already
			// registered.
			Vector3 dir = GameObject.Position - hitSourcePos;
			dir.Normalize();
			dir.Y = 0;

			// this is (at least atm) standard action of fast_smooth_acceleration, make it "easier"
			SetPhysicsVelocity( Vector3.Zero );

			body_.WakeUp();
			body_.ApplyLinearImpulse( 3000 * 0.1F * dir );

			// since then we better wont obtain any velocity by fast_smooth_acceleration (clearly, moves come any way)
			IntervalActionsMgr.RegisterOneTimeAction( IntervalActionId.DisableSteerByVelocity, 2.0F, 0.0F );
		}
	}
}
