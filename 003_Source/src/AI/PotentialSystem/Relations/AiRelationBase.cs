/*
 * Models a directed relation from a source AI user to a target AI user over a PotentialAiLink. It
 * holds up to two force descriptors, one attractive and one other, and reads their calculated
 * forces as zero when a descriptor is absent. Update is the per-tick entry point and runs two
 * countdown timers: one gates the raycast line-of-sight tests for movement and attack, the other
 * gates refreshing the descriptors. Each timer is refilled with max(0, base + distanceFactor *
 * link distance + randomFactor * random value). Subclasses configure the relation through the
 * internal setters and then call base.Update, which returns false while a movement obstacle is
 * cached.
 */
using System;
using Engine.Framework;
using Engine.Generics;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using Engine.Graphics;
using Engine.Physics;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    public abstract class AiRelationBase
    {
        private AiUserBase source_;
        private AiUserBase target_;
        private PotentialAiLink link_;
        /// <summary>
        /// Holds the result of the last movement raycast. While it is set, Update returns false.
        /// </summary>
        private bool obstacleForMovement_;
        private bool obstacleForAttack_;
        private AiForceBase forceDescriptorAttractive_;
        private AiForceBase forceDescriptorOther_;

        public AiUserBase Source { get { return source_; } }
        public AiUserBase Target { get { return target_; } }
        public AiUserComponent SourceAsUserComponent { get { return source_ as AiUserComponent; } }
        public AiUserComponent TargetAsUserComponent { get { return target_ as AiUserComponent; } }
        public PotentialAiLink Link { get { return link_; } }
        public bool ObstacleForMovement { get { return obstacleForMovement_; } }
        public bool ObstacleForAttack { get { return obstacleForAttack_; } }
        public Vector3 ForceAttractive
        {
            get
            {
                if ( forceDescriptorAttractive_ == null )
                {
                    return Vector3.Zero;
                }
                else
                {
                    return forceDescriptorAttractive_.CalculatedForce;
                }
            }
        }
        public Vector3 ForceOther
        {
            get
            {
                if ( forceDescriptorOther_ == null )
                {
                    return Vector3.Zero;
                }
                else
                {
                    return forceDescriptorOther_.CalculatedForce;
                }
            }
        }
        public bool HasForceDesriptorAttractive() { return forceDescriptorAttractive_ != null; }
        public bool HasForceDesriptorOther() { return forceDescriptorOther_ != null; }
        public AiForceBase ForceDescriptorAttractive { get { return forceDescriptorAttractive_; } }
        public AiForceBase ForceDescriptorOther { get { return forceDescriptorOther_; } }

        public static readonly float DRAW_FORCE_MULTIPLER = 0.15f;

        /// <summary>
        /// Below this link distance, CheckObstaclesByRayCast reports no obstacle without casting a
        /// ray.
        /// </summary>
        private static readonly float MIN_DISTANCE_TO_RAYCAST = 3.0f;

        private bool raycastTestMovementEnabled_;
        private bool raycastTestAttackEnabled_;
        private bool raycastCollideWithDestroyable_;
        private float raycastTimerFactorBase_;
        private float raycastTimerFactorDistance_;
        private float raycastTimerFactorRandom_;

        /// <summary>
        /// Counts down by TimeStep and triggers the raycast tests when it drops below zero.
        /// </summary>
        private float raycastTestDelay_;
        /// <summary>
        /// Holds the delay value right after the last refill, so DrawHelper can fade the debug line
        /// by the time elapsed since the last test.
        /// </summary>
        private float raycastTestDelayMax_;

        /// <summary>
        /// With these defaults, a link distance of 10 and a random value of 0.5 give -0.6 + 2.0 +
        /// 0.025 = 1.425 between refreshes. At distance 2 the sum is at most -0.15, so it clamps to
        /// 0 and the descriptors refresh on every Update.
        /// </summary>
        private float forceUpdateTimerFactorBase_ = -0.6f;
        private float forceUpdateTimerFactorDistance_ = 0.2f;
        private float forceUpdateTimerFactorRandom_ = 0.05f;

        private float forceUpdateDelay_;


        /// <summary>
        /// Both timers start at zero, so the first Update with a positive TimeStep refreshes the
        /// descriptors at once. Raycasting stays off until SetRaycastValidator enables it.
        /// </summary>
        public AiRelationBase( AiUserBase source, AiUserBase target, PotentialAiLink link )
        {
            this.source_ = source;
            this.target_ = target;
            this.link_ = link;
        }

        /// <summary>
        /// The base relation contributes no attack value; subclasses override this to return their
        /// own.
        /// </summary>
        internal virtual float GetAttackValue()
        {
            return 0.0f;
        }

        internal void SetRaycastValidator(bool enabledForMovement, bool enabledForAttack, bool collideWithDestroyable, float timerFactorBase, float timerFactorDistance, float timerFactorRandom)
        {
            this.raycastTestMovementEnabled_ = enabledForMovement;
            this.raycastTestAttackEnabled_ = enabledForAttack;
            this.raycastCollideWithDestroyable_ = collideWithDestroyable;

            this.raycastTimerFactorBase_ = timerFactorBase;
            this.raycastTimerFactorDistance_ = timerFactorDistance;
            this.raycastTimerFactorRandom_ = timerFactorRandom;


            // Disabling a test clears its cached obstacle flag. Otherwise a stale movement result
            // would keep Update returning false, and a stale attack result would stay set.
            if ( !enabledForMovement ) { this.obstacleForMovement_ = false; }
            if ( !enabledForAttack ) { this.obstacleForAttack_ = false; }
        }
        internal void SetForceUpdateParameters(float timerFactorBase, float timerFactorDistance, float timerFactorRandom)
        {
            this.forceUpdateTimerFactorBase_ = timerFactorBase;
            this.forceUpdateTimerFactorDistance_ = timerFactorDistance;
            this.forceUpdateTimerFactorRandom_ = timerFactorRandom;
        }

        internal void SetForceDescriptorAttractive(AiForceAttractive forceDesc)
        {
            this.forceDescriptorAttractive_ = forceDesc;
        }

        internal void SetForceDescriptorOther(AiForceBase forceDesc)
        {
            this.forceDescriptorOther_ = forceDesc;
        }

        /// <summary>
        /// Runs the raycast tests before the descriptor refresh, so the value returned at the end
        /// reflects a test made in this same tick.
        /// </summary>
        internal virtual bool Update(UpdateEventArgs e)
        {
            // some force descriptors need to be updated in regular intervals (e.g. to be refreshed)
            this.forceUpdateDelay_ -= e.TimeStep;

            if ( this.raycastTestMovementEnabled_ || this.raycastTestAttackEnabled_ ) { UpdateRaycastValidator( e ); }

            if ( this.forceUpdateDelay_ < 0.0f )
            {
                if ( this.forceDescriptorAttractive_ != null ) { this.forceDescriptorAttractive_.Update( e.TimeStep, this ); }
                if ( this.forceDescriptorOther_ != null ) { this.forceDescriptorOther_.Update( e.TimeStep, this ); }
                // Adds to the delay instead of assigning it, so overshoot below zero is carried
                // over. If the refill clamps to 0 while the delay is still negative, the
                // descriptors refresh again on the next tick.
                this.forceUpdateDelay_ += Functions.Max( 0.0f, this.forceUpdateTimerFactorBase_ + this.forceUpdateTimerFactorDistance_ * Link.DistanceBetween + this.forceUpdateTimerFactorRandom_ * Helpers.getRandom01() );
            }

            // Reports false when the last movement raycast found something between source and
            // target.
            if ( this.obstacleForMovement_ )
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs the enabled tests together when the delay expires, then refills the delay from the
        /// configured factors.
        /// </summary>
        private void UpdateRaycastValidator( UpdateEventArgs e )
        {
            this.raycastTestDelay_ -= e.TimeStep;

            if ( this.raycastTestDelay_ < 0.0f )
            {
                if ( this.raycastTestMovementEnabled_ )
                {
                    // The movement test treats floors and walls as blocking.
                    ElrelinCollisionCategories colMask = ElrelinCollisionCategories.Floor | ElrelinCollisionCategories.Wall;
                    if ( this.raycastCollideWithDestroyable_ ) { colMask |= ElrelinCollisionCategories.Destroyable; }
                    this.obstacleForMovement_ = CheckObstaclesByRayCast( colMask );
                }

                if ( this.raycastTestAttackEnabled_ )
                {
                    // The attack test treats only floors as blocking, plus destroyables when
                    // configured, so walls do not cancel an attack.
                    ElrelinCollisionCategories colMask = ElrelinCollisionCategories.Floor;
                    if ( this.raycastCollideWithDestroyable_ ) { colMask |= ElrelinCollisionCategories.Destroyable; }
                    this.obstacleForAttack_ = CheckObstaclesByRayCast( colMask );
                }


                this.raycastTestDelay_ += Functions.Max( 0.0f, 
                    this.raycastTimerFactorBase_ + 
                    this.raycastTimerFactorDistance_ * Link.DistanceBetween + 
                    this.raycastTimerFactorRandom_ * Helpers.getRandom01() );

                // Recording the refill value lets DrawHelper measure elapsed time as
                // raycastTestDelayMax_ - raycastTestDelay_.
                this.raycastTestDelayMax_ = this.raycastTestDelay_;
            }
        }

        /// <summary>
        /// Casts a ray between source and target, both raised by the same vertical offset, against
        /// the given categories. Any object hit counts as an obstacle.
        /// </summary>
        public bool CheckObstaclesByRayCast( ElrelinCollisionCategories colMask )
        {
            // Speed Optimization
            if ( Link.DistanceBetween < MIN_DISTANCE_TO_RAYCAST ) return false;

            CollisionCategories rayColMask = CollisionCategories.AiRayCast;


            ContactPoint contact;
            Vector3 offsetY = new Vector3( 0, GlobalConfig.AI_DEST_POSITION_RAY_OFFSET_Y, 0 );
            Vector3 sourcePosition = Source.GetPosition() + offsetY;
            Vector3 targetPosition = Target.GetPosition() + offsetY;

            GameObject obj = Source.GameWorld.PhysicsRayCaster.Cast( sourcePosition, targetPosition, rayColMask, (CollisionCategories)colMask, out contact );


            if ( obj == null ) { return false; }
            else { return true; }
        }

        /// <summary>
        /// Draws the raycast line when either test is enabled, then asks each descriptor to draw
        /// itself from the source position.
        /// </summary>
        internal void DrawHelper(DebugDrawEventArgs e, Vector3 offset)
        {
            if ( raycastTestMovementEnabled_ || raycastTestAttackEnabled_ )
            {
                Vector3 sourcePos = source_.GetPosition() + offset;
                Vector3 targetPos = target_.GetPosition() + offset;
                // The alpha fades over time. Right after a refill the elapsed time is 0 and alpha
                // is 1; after 0.25 elapsed alpha is 0.5, and from 0.5 on it is 0.
                float alpha = Functions.Clamp( 1.0f - 2.0f * ( this.raycastTestDelayMax_ - this.raycastTestDelay_ ), 0.0f, 1.0f );

                // The line is yellow when clear and reddish when movement is blocked. Black for a
                // blocked attack wins because it is assigned last.
                Color4 color = new Color4( 1.0f, 1.0f, 0.0f, alpha );
                if ( obstacleForMovement_ ) { color = new Color4( 1.0f, 0.5f, 0.5f, alpha ); }
                if ( obstacleForAttack_ ) { color = new Color4( 0.0f, 0.0f, 0.0f, alpha ); }

                e.DebugDrawer.DrawLine( sourcePos, targetPos, color );
            }

            // The offsets are scaled by 1.05 and 1.10 so the two descriptors' drawings do not
            // overlap the raycast line.
            if ( this.forceDescriptorAttractive_ != null ) { this.forceDescriptorAttractive_.DrawHelper( e, offset * 1.05f, source_.GetPosition() ); }
            if ( this.forceDescriptorOther_ != null ) { this.forceDescriptorOther_.DrawHelper( e, offset * 1.10f, source_.GetPosition() ); }
        }

        /// <summary>
        /// Returns true only if the absolute vertical separation is at most rangeY and
        /// Link.DistanceBetween lies within [minRangeXZ, maxRangeXZ], with inclusive bounds. For
        /// example, rangeY 2 with a Y separation of -3 fails.
        /// </summary>
        internal bool ValidateDistance(float minRangeXZ, float maxRangeXZ, float rangeY)
        {
            Vector3 dist = Link.VectorBetween;
            float distY = Math.Abs( dist.Y );

            if ( distY > rangeY )
            {
                return false;
            }

            float distXZ = Link.DistanceBetween;


            if ( distXZ > maxRangeXZ )
            {
                return false;
            }

            if ( distXZ < minRangeXZ )
            {
                return false;
            }


            return true;
        }
    }
}
