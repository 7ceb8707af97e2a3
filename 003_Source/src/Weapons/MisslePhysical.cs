/*
 * Drives a physics-simulated missile. It gets a rigid body and is launched from the launcher's gun
 * position at the pattern's angle toward the shooting target, with speed from one of three models
 * chosen by pattern flags. It switches to Arming when it touches something other than its owner,
 * or once it has flown horizontally past the launcher's maximum damage range. On hit it applies
 * power-shot area damage, area damage whose far range a linked power slot can raise, or direct
 * damage to the struck target.
 */
using System;

using Engine.Framework;
using Engine.Physics;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;

using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Weapons
{
    class MisslePhysical : MissleBase
    {
        #region Internal (public) methods

        /// <summary>
        /// Body size, mass and offset are fixed for every missile of this type, not read from the
        /// pattern.
        /// </summary>
        internal override float RigidBodyRadius
        {
            get { return 0.75f; }
        }


        internal override void Initialize( GartaLix.ObjectSystem.Model.Weapons.PMissleLauncherBase weaponPattern, bool powerShoot )
        {
            base.Initialize( weaponPattern, powerShoot );

            UseRigidBody = true;
        }

        internal override void InitShoot( WeaponMissleLauncherBase launcher, DestroyableComponent target )
        {
            base.InitShoot( launcher, target );


            Vector3 targetPos = this.Launcher.ShootingTargetPosition;
            // Aim is measured from the owner's position on the ground plane, so only horizontal
            // distance counts. That distance is clamped to the damage range, so 30 with a range of
            // 2 to 20 becomes 20.
            Vector3 dir = targetPos - this.Launcher.Owner.GameObject.Position;
            dir.Y = 0.0f;
            float targetDist = dir.Length;
            targetDist = Functions.Clamp( targetDist, this.Launcher.DamageRangeMin, this.Launcher.DamageRangeMax );

            dir.Normalize();


            if( this.InternalRigidBody != null )
            {
                this.InternalRigidBody.FrictionCoefficient = 0.1f;
            }



            SetPhysicsPosition( this.Launcher.GunPosition );

            // The direction tilts the horizontal aim upward by the pattern angle, cos(angle) along
            // dir plus sin(angle) up, and is normalised before any speed scales it.
            float angle = this.GetLauncher().GetPattern().LauncherMissleAngle;
            Vector3 velocity = Functions.Cos( angle ) * dir + Functions.Sin( angle ) * Vector3.UnitY;
            velocity.Normalize();

            // Solves the flat-ground range formula d = v^2 sin(2θ)/g for v. With d = 10, g = 9.81
            // and θ = 0.6, 2θ = 1.2, sin ≈ 0.932, and v ≈ sqrt(105.3) ≈ 10.3.
            if( this.Launcher.Pattern.IsUsingCalculatedMissleVelocity == true )
            {
                Vector3 gravity3 = this.GameWorld.DynamicsWorld.Gravity;
                float gravity = gravity3.Length;

                // Only the speed uses the clamped 2θ; the launch direction keeps the unclamped
                // angle.
                float a = 2.0f * angle;
                // upper limit: 85 degrees
                a = Functions.Clamp( a, 0.1f, 1.4835298f );

                float absSpeed = Functions.Sqrt( targetDist * gravity / Functions.Sin( a ) );

                velocity *= absSpeed;
            }
            else
            if( this.Launcher.Pattern.IsUsingHorizontalMissleProjection == true )
            {
                // Speed is the distance divided by the time to fall the owner's height. Height 5
                // and g = 10 give a fall time of 1, so a target 10 away needs speed 10.
                float posY = this.Launcher.Owner.GameObject.Position.Y;
                Vector3 gravity3 = this.GameWorld.DynamicsWorld.Gravity;
                float gravity = gravity3.Length;
                float horProjectionSpeed = targetDist / Functions.Sqrt( 2.0f * posY / gravity );
                velocity *= horProjectionSpeed;
            }
            else
            {
                // Otherwise the pattern's fixed speed scales the unit direction.
                velocity *= this.Launcher.GetPattern().LauncherMissleVelocity;
            }


            SetPhysicsVelocity( velocity );



            this.LifeTimeMax = this.GetLauncher().GetPattern().LauncherMissleLifetime;

        }


        protected override void OnCollision( CollisionEventArgs e )
        {
            base.OnCollision( e );

            // Only a missile that is still Flying reacts to collisions; collisions with nothing or
            // with its own owner are ignored.
            if( State != MissleState.Flying )
                return;

            if( e.Collider == null )
                return;

            if( Launcher.Owner.GameObject == e.Collider )
                return;

            // This may be null when the collider has no DestroyableComponent; the missile arms
            // either way.
            this.HittedTarget = e.Collider.Components.TryGetItemOfType<DestroyableComponent>();


            SetState( MissleState.Arming );
        }



        protected override void OnHit( DestroyableComponent target )
        {
            // The rigid body is removed first, then one damage branch runs and base.OnHit finishes
            // the hit; the Cocon early return below skips base.OnHit.
            RemoveRigidBody();


            // A power shot takes its multiplier and close and far damage from the various settings
            // instead of the pattern's area values.
            if( IsPowerShoot == true )
            {
                // power shoot
                float mult = GameModel.ConfigRaw.GetVariousSettings().ChromePowershotMultiplier;
                float damClose = GameModel.ConfigRaw.GetVariousSettings().ChromePowershotDamageClose;
                float damFar = GameModel.ConfigRaw.GetVariousSettings().ChromePowershotDamageFar;

                Launcher.DoAreaDamage( GameObject.Position, mult, damClose, damFar, true );
            }
            else
            if( Launcher.GetPattern().IsUsingAreaDamage == true )
            {
                float damageRangeFar = Launcher.GetPattern().AreaDamageRangeFar;
                PowerEquipmentSlot powerSlot = Launcher.GetLinkedPowerSlot();
                // The far range is upgraded from the pattern value. Freezer and toxic mortar
                // turrets use the ProjectileExplosionArea upgrade; every other power type uses
                // ExplosionArea.
                if( powerSlot != null )
                {
                    switch( powerSlot.ObjectType )
                    {
                    case PowerDefinition.PowerType.TurretFreezer:
                    case PowerDefinition.PowerType.TurretToxicMortar:
                        damageRangeFar = PowerInfo.GetCalculatedUpgradeValue( powerSlot.ObjectType, PowerDefinition.PowerUpgradeType.ProjectileExplosionArea, damageRangeFar );
                        break;

                    default:
                        damageRangeFar = PowerInfo.GetCalculatedUpgradeValue( powerSlot.ObjectType, PowerDefinition.PowerUpgradeType.ExplosionArea, damageRangeFar );
                        break;
                    }
                }


                Launcher.DoAreaDamage( GameObject.Position, 1.0f, Launcher.GetPattern().AreaDamageRangeClose, damageRangeFar, false );
            }
            else
            {
                NPCController ownerNpc = GetLauncher().Owner as NPCController;
                Cocon cocon = target as Cocon;
                // The skip needs both casts to succeed, so a missile owned by an enemy, or one
                // hitting a non-Cocon target, still deals damage.
                if( cocon != null && ownerNpc != null && ownerNpc.IsPlayer == true )
                {
                    // only damage cocon if the owner is no player
                    return;
                }


                if( target != null )
                {
                    Launcher.DoDamageSimple( target, IsPowerShoot );
                }


                // Hit force pushes away from the owner's position, and only BulletRobot targets
                // get it, only while the global flag is on.
                if( GlobalConfig.USE_ENEMIES_GOT_HIT_FORCE == true )
                {
                    BulletRobot bulletRobot = target as BulletRobot;
                    if( bulletRobot != null )
                        bulletRobot.AddHitForce( Launcher.Owner.GameObject.Position );
                }
            }


            base.OnHit( target );

        }

        internal override void OnBlowByWeapon( Weapon weapon, Vector3 distance )
        {
            base.OnBlowByWeapon( weapon, distance );
            // unused: distance
        }
        #endregion Internal (public) methods



        #region Protected methods
        /// <summary>
        /// Returns null if the launcher is not a WeaponMissleLauncherPhysical.
        /// </summary>
        protected WeaponMissleLauncherPhysical GetLauncher()
        {
            return this.Launcher as WeaponMissleLauncherPhysical;
        }

        protected override float RigidBodyHeight
        {
            get { return 0.5f; }
        }

        protected override float RigidBodyMass
        {
            get { return 50.0f; }
        }

        protected override float RigidBodyOffsetY
        {
            get { return 0.0f; }
        }

        protected override void RigidBodySetup( RigidBody body )
        {
            base.RigidBodySetup( body );

            if( GetLauncher().GetPattern().CollideWithFloor == true )
            {
                body.CollisionDetection = false;
                body.CollisionResponse = false;
                body.CollisionMask = 0;
            }
            else
            {
                Console.WriteLine( "WARNING: CollideWithFloor=false for: " + GetLauncher().GetPattern().Name );

                body.CollisionMask = 0xffff;
                body.CollisionMask &= ~(1 << 4);
                body.CollisionMask &= ~(1 << 3);
                body.CollisionMask &= ~(1 << 15);
                body.CollisionMask &= ~(1 << 8);
            }


            // Gravity and friction are set after either collision branch, so both apply whatever
            // CollideWithFloor is.
            body.InfluencedByGravity = GetLauncher().GetPattern().LauncherMissleUseGravity;

            body.FrictionCoefficient = 10.0f;

        }
        #endregion Protected methods



        #region Internal (private) methods

        protected override void OnUpdate( UpdateEventArgs e )
        {
            // Returns before the base update when UseStrongStateOptimisation is true, and returns
            // after it if the missile has become inactive.
            if( UseStrongStateOptimisation() )
                return;


            base.OnUpdate( e );
            if( IsInactive )
                return;




            if( State == MissleState.Flying )
            {
                // While Flying, travelling farther horizontally from the launch point than
                // DamageRangeMax arms the missile: with a range of 20, at 21 units it arms. A
                // range of 0 or less turns the check off, and Y is ignored, so height gained on
                // the arc does not count.
                float maxDist = Launcher.DamageRangeMax;
                if( maxDist > 0.0f )
                {
                    Vector3 curPos = GameObject.Position;
                    Vector3 dirInit = curPos - InitialPos;
                    dirInit.Y = 0.0f;
                    float dist = dirInit.Length;
                    if( dist > maxDist )
                    {
                        SetState( MissleState.Arming );
                    }
                }
            }
        }

        #endregion Internal (private) methods
    }
}
