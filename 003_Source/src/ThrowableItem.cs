/*
 * Turns a map object into an item a player can pick up and throw, such as a barrel. When the
 * pattern allows throwing, OnMoveInit and OnMoveAccept switch its collider and launch it along the
 * flattened aim direction at 45 degrees upward. While it is thrown, OnUpdate spins the mesh and
 * either settles the item once it slows (non-exploding items) or counts down a lifetime that ends
 * in BlowUp. Exploding items blow up on a qualifying collision or when that time runs out by
 * taking twice their maximum life points, and OnLifePointsReachesZero drops the wreck to the
 * floor. Respawnable items are restored to their start position through an interval action once
 * they reach ReadyToReuse.
 */
using System;
using System.ComponentModel;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Physics;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;
using GartaLix.ObjectSystem.Weapons;
using Engine.Graphics;

namespace GartaLix.ObjectSystem
{
    [GameObjectComponent]
    public class ThrowableItem : MobileItem
    {
		/// <summary>
		/// These overrides take the item out of potential-field AI, steering, the HP bar and
		/// upgrade slots.
		/// </summary>
		protected override bool IsUsingPotentialAi()
		{
			return false;
		}

		internal override bool IsSteerable()
		{
			return false;
		}

		protected override bool IsUsingHpBar()
		{
			return false;
		}

		internal override bool IsUsingUpgradeSlots()
		{
			return false;
		}

		/// <summary>
		/// Interaction is allowed only when the pattern marks the item as throwable.
		/// </summary>
		internal override bool IsAbleToInteract()
		{
			return GetPattern().CanBeThrown;
		}

		/// <summary>
		/// Casts with as, so a pattern of any other type yields null.
		/// </summary>
		public GartaLix.ObjectSystem.Model.Patterns.PThrowableItem GetPattern()
		{
			return Pattern as PThrowableItem;
		}



        public override bool ShouldDisplayLabel
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Passive items make OnCollision return before any of its checks.
        /// </summary>
        protected override bool ShouldUseCollision()
        {
            return !IsPassive;
        }
        #region Variables

        internal override ElrelinCollisionCategories GhostCollisionMask
        {
            get
            {
                return ElrelinCollisionCategories.All;
            }
        }

        /// <summary>
        /// Set by OnMoveAccept. It is cleared when the rigid body is gone, when a non-exploding
        /// item slows to slidingSpeedLimit_, or by RestartObject. It gates spinning, the lifetime
        /// countdown and BlowUp.
        /// </summary>
        private bool isThrown_ = false;
        /// <summary>
        /// The holder that threw the item. OnCollision ignores contacts with its game object, so
        /// the throw does not hit the thrower.
        /// </summary>
        private DestroyableComponent launcher_;

        // -----
        /// <summary>
        /// For respawnable barrels.
        /// </summary>
        private Vector3 backupPosition_ = Vector3.Zero;

        /// <summary>
        /// Seconds of flight before BlowUp is called. It is copied into flyTime_ on every throw.
        /// </summary>
        private static readonly float throwableLifetime_ = 5;

        private float throwingRange_;
        /// <summary>
        /// Speed at or below which a thrown non-exploding item counts as landed.
        /// </summary>
        private float slidingSpeedLimit_ = 1;
        #endregion

        #region Public properties /////////////////////////////////////////////

        /// <summary>
        /// Range of flying after throw.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        public float ThrowingRange
        {
            get { return throwingRange_; }
        }

        /// <summary>
        /// To block shooting to this object.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        public override bool IsZombie
        {
            // Always true, so the item is blocked as a target for shooting.
            get { return true; ;}
        }

        [Browsable(false)]
        [NonSerializable]
        internal override float WeaponRangeToShow
        {
            get { return 0f; }
        }

        [Browsable(false)]
        [NonSerializable]
        internal override float WeaponMinRangeToShow
        {
            get { return 0f; }
        }

        [Browsable(false)]
        [NonSerializable]
        public override float PowerUpMagnetRadius
        {
            get { return 0f; }
        }

        internal override float SafeDistance
        {
            get { return GlobalConfig.PUT_TOWER_SAFE_DISTANCE; }
        }
        #endregion

        #region Variables for rotating
        /// <summary>
        /// Axies of a object.
        /// </summary>
        private Vector3 flyRotationVector_ = Vector3.Zero;
        /// <summary>
        /// Angular speed during flight.
        /// </summary>
		private float flyRotation_ = 0;
        /// <summary>
        /// Angular distance of the object
        /// </summary>
		private float flyCurrentRotation_ = 0;
		/// <summary>
		/// object flying time
		/// </summary>
		private float flyTime_ = 0;
        #endregion
        #region Init
        public ThrowableItem()
        {

        }
        #endregion

        #region Initializing methods

        protected override void InitializeEarly(LoadEventArgs e)
        {
            base.InitializeEarly(e);

            #region Initialize sounds
            // Sound files are chosen by pattern name, so each throwable pattern needs its own
            // wreck_ and throw_ files under sounds\barrels.
            InitSound("wreck", "sounds\\barrels\\wreck_" + Pattern.PatternName + ".wav", 10, 0.7f);
            InitSound("throw", "sounds\\barrels\\throw_" + Pattern.PatternName + ".wav", 10, 0.7f);
            #endregion Initialize sounds
        }
        protected override void InitializeLate()
        {
            base.InitializeLate();
            

            UseRigidBody = true;
            isThrown_ = false;
            // Recorded after base setup. RestartObject moves the item back here.
            backupPosition_ = GameObject.Position;

            // Turns off freezing, disarming, vulnerability, stun and damage over time for this
            // item.
            IsFreezable = false;
            IsDisarmable = false;
            CanBeVulnerable = false;
            IsStunable = false;
            IsTakingDamageOvertime = false;


            // Registers OnIntervalRestartObject on the respawn interval. The callback itself
            // checks for ReadyToReuse, so it does nothing while the item is intact.
            if (GetPattern().IsRespawnable)
            {
                IntervalActionsMgr.RegisterContinuousAction(GetPattern().RespawnInterval,
                    GetPattern().RespawnInterval * 0.25f, OnIntervalRestartObject, null);
            }


            // The angle is HalfPi * 0.5, a quarter of pi (45 degrees), the same angle OnMoveAccept
            // uses, so ThrowingRange matches the real launch. The speed v is the force multiplier.
            // Since sin(2 * 45 degrees) is 1, the range is v² / g. For example, with v = 10 and g
            // = 9.81 that is about 10.2, before any friction.
            float angle = Functions.HalfPi * 0.5f;
            Vector3 vel = Functions.Cos(angle) * Vector3.UnitX + Functions.Sin(angle) * Vector3.UnitY;
            vel.Normalize();
            vel *= GlobalConfig.THROWABLE_ITEM_FORCE_MULTIPLIER;
            throwingRange_ = vel.LengthSquared * Functions.Sin(2 * angle) / GameWorld.DynamicsWorld.Gravity.Length;
            // Adds the collider's diameter on top of the range.
            throwingRange_ += RigidBodyRadius*2;
        }

        #endregion

        #region Events

        /// <summary>
        /// Only a player NPCController can target the item, and only if the pattern allows it. Any
        /// other source, null included, gets false.
        /// </summary>
        internal override bool IsValidAsTarget(WeaponOwner source)
		{
            NPCController player = source as NPCController;
            if (player != null && player.IsPlayer && GetPattern().CanBeTarget)
            {
                return true;
            }

            return false;
		}

		#region OnMoveInit

        /// <summary>
        /// A non-throwable item returns without calling base, so the base move setup never runs for
        /// it. A throwable one is put in its resting collider setup first.
        /// </summary>
        internal override void OnMoveInit()
        {
            if (GetPattern().CanBeThrown == false)
            {
                return;
            }

            ChangeColliderProperties(false);

            base.OnMoveInit();
        }

        #endregion

        #region OnMoveAccept

        internal override void OnMoveAccept(Vector3 towerPos, Vector3 vShootingDir, UpgradeSlot slot, bool playSounds, DestroyableComponent holder)
        {
            // Set before the throwable check so both paths turn physics back on, since holding the
            // item in hand switched it off.
            UseRigidBody = true;

            if (GetPattern().CanBeThrown == false)
            {
                base.OnMoveAccept(towerPos, vShootingDir, slot, playSounds, holder);
                return;
            }

            launcher_ = holder;

            //change states

            isThrown_ = true;
            // Leaving InHand re-enables the rigid body in OnChangeGameplayState.
            // OnLifePointsReachesZero also acts only in the Default state.
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);

            //enable interactions
            if (GetPattern().IsExplodingOnHit)
            {
                // Only exploding items switch to the thrown collider. Non-exploding ones keep the
                // resting setup applied in OnMoveInit.
                ChangeColliderProperties(true);
            }


            //compute velocity
            Vector3 flatVShootingDir = vShootingDir;
            // Zeroing Y makes the throw ignore the aim's pitch. Only the horizontal heading is
            // kept.
            flatVShootingDir.Y = 0;
            flatVShootingDir.Normalize();
            
            // Same 45-degree elevation as in InitializeLate. After normalizing, the launch speed
            // equals THROWABLE_ITEM_FORCE_MULTIPLIER.
            float horizontalAngle = Functions.HalfPi * 0.5f;
            Vector3 vel = Functions.Cos(horizontalAngle) * flatVShootingDir + Functions.Sin(horizontalAngle) * Vector3.UnitY;
            vel.Normalize();
            vel *= GlobalConfig.THROWABLE_ITEM_FORCE_MULTIPLIER;
            SetPhysicsVelocity(vel);

            //play sounds
            PlaySound("throw");

            //init rotation
            flyRotationVector_ = new Vector3(0,
                RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 1f),
                RndManager.GetRandomSingle(RndManager.GenType.Animations, 0.5f, 1f));
            // The spin axis has no X part and random Y and Z parts between 0.5 and 1. flyRotation_
            // is added to the angle once per update, whatever the time step.
            flyRotation_ = RndManager.GetRandomSingle(RndManager.GenType.Animations,
				0.3f, 0.6f);
			// Restarts the lifetime for this throw.
			flyTime_ = throwableLifetime_;
        }
        #endregion

        #region OnUpdate

        protected override void OnUpdate(UpdateEventArgs e)
        {
            // In that optimised state neither base nor thrown handling runs this frame.
            if (UseStrongStateOptimisation())
            {
                return;
            }

            base.OnUpdate(e);

            #region Handle moving mode
            // With the rigid body gone, the flight can't be tracked, so the thrown state is
            // dropped.
            if (isThrown_ && InternalRigidBody == null)
            {
                isThrown_ = false;
                return;
            }

            // if non explodable and throwed and slowed - restore collider
            if (isThrown_ && GetPattern().IsExplodingOnHit == false && InternalRigidBody != null && InternalRigidBody.Speed <= slidingSpeedLimit_)
            {
                // A non-exploding item that has slowed down has landed. It stops spinning and
                // returns to its resting collider.
                isThrown_ = false;

                ChangeColliderProperties(false);
                // Non-pushable items are frozen where they land.
                if (GetPattern().CanBePushed == false)
                {
                    MakeRigidBodyStatic();
                }
            }
            else if (isThrown_)// else if for not immediate colliding
            {
                #region Rotate object
                flyCurrentRotation_ += flyRotation_;
                // Only the mesh model's orientation is turned here. The rigid body is not rotated.
                Matrix3 tmpOrient = GameObject.MeshRenderer.Model.Orientation;
                tmpOrient.Rotate(flyRotationVector_, flyCurrentRotation_);
                GameObject.MeshRenderer.Model.Orientation = tmpOrient;
                #endregion

                #region Explosion

				// With a lifetime of 5 and a time step of 0.016, flyTime_ first drops below zero
				// on the 313th update, and BlowUp is called once. After that, flyTime_ stays
				// negative, so this block is skipped.
				if (flyTime_ >= 0)
				{
					flyTime_ -= e.TimeStep;
					if (flyTime_ < 0)
					{
						BlowUp();
					}
				}

                #endregion
            }
            #endregion

        }
        #endregion

        #region RigidBodySetup
        protected override void RigidBodySetup(Engine.Physics.RigidBody body)
        {
            base.RigidBodySetup(body);

            // Friction is applied each time a body is set up.
            body.FrictionCoefficient = GlobalConfig.THROWABLE_ITEM_FRICTION;

            // The null check covers patterns of another type. A thrown item is skipped so its
            // launched body stays dynamic.
            if (GetPattern() != null && GetPattern().CanBePushed == false && isThrown_ == false)
            {
                MakeRigidBodyStatic();
            }
        }
        #endregion

        #region OnCollision

        protected override void OnCollision(CollisionEventArgs e)
        {
            base.OnCollision(e);

            if (ShouldUseCollision() == false)
            {
                return;
            }

            if (e.Collider == null)
            {
                return;
            }

            // Contacts with the thrower never trigger a blow-up.
            if (launcher_ != null)
            {
                if (e.Collider == launcher_.GameObject)
                {
                    return;
                }
            }

            //disable hit if colliding with terrain
            PatternOwner po = e.Collider.Components.TryGetItemOfType<PatternOwner>();
            // Objects without a PatternOwner count as terrain. For unit vectors the cross
            // product's length is the sine of the angle between them, so a normal of (0,1,0) gives
            // 0 and goes on, while a wall normal of (1,0,0) gives (0,0,1), length 1, and cancels
            // the hit. Only contacts that are near horizontal, within about 0.57 degrees, reach
            // BlowUp.
            if (po == null)
            {
                foreach (ContactPoint contact in e.ContactPoints)
                {
                    Vector3 crossProduct = Vector3.Cross(contact.WorldNormal, Vector3.UnitY);
                    if (crossProduct.Length > 0.01f)
                    {
                        return;
                    }
                }
            }


            // BlowUp itself checks the thrown and exploding flags, so collisions while the item
            // rests change nothing.
            BlowUp();
        }

        internal void BlowUp()
        {
            if (isThrown_ && GetPattern().IsExplodingOnHit)
            {
                // Twice the maximum life is more than the item can hold, which brings its life
                // points to zero.
                LifePoints.DecreaseByValue(this.MaxLifePoints * 2, new GameplayStatusEventArgs(null));
            }
        }

        #endregion

        #region OnDamage

        internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
        {
            return (base.OnDamageByWeapon(weapon, damage, isPowerShot, isElementalDamage));
        }

        #endregion

        #region OnLifePointsReachesZero

        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            // Items in hand or already in another state skip the wreck handling.
            if (GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
            {
                return;
            }
            //set position on floor under
            SetPhysicsPosition(new Vector3(GameObject.Position.X, LevelMgr.FloorLevel + 0.005f, GameObject.Position.Z));

			StartShooting();
            StopShooting();

            // The wreck sound plays after the item is placed just above floor level.
            PlaySound("wreck");

			base.OnLifePointsReachesZero(e);
        }

        #endregion

        #endregion


        #region Changing collider states
        /// <summary>
        /// Sizes the collider from the rigid body on every call. The radius is doubled, and the
        /// centre is raised half the height. Without a ThrowableCollider nothing changes.
        /// </summary>
        internal void ChangeColliderProperties(bool isThrown)
        {
            ThrowableCollider collider = GameObject.Components.TryGetItemOfType<ThrowableCollider>();
            if (collider == null)
            {
                return;
            }

            collider.Radius = RigidBodyRadius * 2;
            collider.Height = RigidBodyHeight;
            // For example, a height of 2 gives a centre of (0,1,0), so the collider spans 0 to 2
            // above the object's origin.
            collider.Center = 0.5f * collider.Height * Vector3.UnitY;

            if (isThrown)
            {
                // In flight the item acts as a physics bullet. Its mask starts from All, then
                // drops physical weapons, AI raycasts, player weapons and players.
                collider.CollisionCategory = (CollisionCategories)ElrelinCollisionCategories.BulletPhys;
                collider.CollisionMask = (CollisionCategories)ElrelinCollisionCategories.All;

                //remove bullet sensing
                collider.CollisionMask &= ~(CollisionCategories)ElrelinCollisionCategories.PhysicalWeapon;
                //and ray possibility to interact
                collider.CollisionMask &= ~(CollisionCategories)ElrelinCollisionCategories.RaycastAi;
                //weapon can reach straightly
                collider.CollisionMask &= ~(CollisionCategories)ElrelinCollisionCategories.PlayersWeapon;
                //remove weapon bearer collision
                collider.CollisionMask &= ~(CollisionCategories)ElrelinCollisionCategories.Player;

                collider.CollisionResponse = true;
            }
            else
            {
                // At rest the item is a plain destroyable that senses every category.
                collider.CollisionCategory = (CollisionCategories)ElrelinCollisionCategories.Destroyable;
                collider.CollisionMask = (CollisionCategories)ElrelinCollisionCategories.All;

                // With no collision response, the resting collider only reports contacts.
                collider.CollisionResponse = false;
            }
        }

        #endregion

        #region Barrels respawn

        internal void RestartObject()
        {
            // Setting the Default state first turns the rigid body back on before it is moved.
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);

            GameObject.Position = backupPosition_;

            isThrown_ = false;
            // The game object and the physics body are both moved, and velocity is cleared, so the
            // body does not carry over any earlier motion.
            SetPhysicsPosition(backupPosition_);

            SetPhysicsVelocity(Vector3.Zero);
            InternalRigidBody.WakeUp();


            // The collider goes back to resting mode and life is refilled last.
            ChangeColliderProperties(false);
            SetFullLifePoints();
        }

        internal void OnIntervalRestartObject(IntervalActionEventArgs e)
        {
            // Restarts only items that have finished being destroyed and whose pattern is still
            // respawnable.
            if (GetGameplayState() == GameplayStatesUser.GameplayStates.ReadyToReuse && GetPattern().IsRespawnable)
            {
                RestartObject();
            }
        }


        public override bool IsCheckingPlaceToDrop()
        {
            return false;
        }
        
        #endregion


        protected override void OnChangeGameplayState(GameplayStatesUser.GameplayStates prevState, GameplayStatesUser.GameplayStates newState)
        {
			// Physics is off only while the item is held. Every other state turns it on before
			// base handling runs.
			if (newState == GartaLix.ObjectSystem.GameplayStatesUser.GameplayStates.InHand)
			{
				UseRigidBody = false;
			}
			else
			{
				UseRigidBody = true;
			}
            base.OnChangeGameplayState(prevState, newState);
        }
    }
}
