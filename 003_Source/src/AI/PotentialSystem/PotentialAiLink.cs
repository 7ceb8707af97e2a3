/*
 * Tracks the geometry between two AI users for the potential-field AI. Update reads both users'
 * positions and radii and caches the vector between them, the plain and squared center distance,
 * the surface gap and the two unit directions. The properties, IsDistanceLessThan, GetDirForUser
 * and DrawHelper then read those cached values until the next Update. Before the first Update, all
 * distances are zero and both directions are UnitX. RemoveRelations asks both users to drop this
 * link.
 */
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using System;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Utils;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    public class PotentialAiLink
    {
        /// <summary>
        /// Update derives directions only from vectors at least this long; shorter vectors fall
        /// back to UnitX.
        /// </summary>
        private static readonly float MIN_DISTANCE_TO_CALCULATE_DIRECTION = 0.001f;

        private AiUserBase user1_;
        private AiUserBase user2_;

        private Vector3 vectorBetween_ = Vector3.Zero;
        private float distanceSquared_;
        private float distance_;
        /// <summary>
        /// Surface gap, meaning center distance minus both radii. It goes negative when the users
        /// overlap: a distance of 3 with radii 1 and 2.5 gives -0.5.
        /// </summary>
        private float distanceBetween_;

        private Vector3 dir1to2_ = Vector3.UnitX;
        private Vector3 dir2to1_ = Vector3.UnitX;

        public AiUserBase User1
        {
            get { return user1_; }
        }

        public AiUserBase User2
        {
            get { return user2_; }
        }
 
        public Vector3 VectorBetween
	    {
		    get { return vectorBetween_;}
	    }

        public float DistanceSquared
	    {
		    get { return distanceSquared_;}
	    }

        public float Distance
        {
            get { return distance_; }
        }

        public float DistanceBetween
        {
            get { return distanceBetween_; }
        }

        public Vector3 Dir1to2
        {
            get { return dir1to2_; }
        }

        public Vector3 Dir2to1
        {
            get { return dir2to1_; }
        }


        public PotentialAiLink(AiUserBase user1, AiUserBase user2)
        {
            this.user1_ = user1;
            this.user2_ = user2;
        }

        internal bool ContainsUser(AiUserBase user)
        {
            if ((user == user1_) || (user == user2_))
            {
                return true;
            }
            return false;
        }

        internal void RemoveRelations()
        {
            user1_.RemoveAiRelation(this);
            user2_.RemoveAiRelation(this);
        }

        /// <summary>
        /// Compares squared values, so no square root is needed. For example, a cached 25 tested
        /// against 6 gives 25 &lt; 36, which is true. The result reflects the last Update.
        /// </summary>
        internal bool IsDistanceLessThan(float distanceToTest)
        {
            if (distanceSquared_ < (distanceToTest * distanceToTest))
            {
                return true;
            }

            return false;
        }

        internal void Update(UpdateEventArgs e)
        {
            vectorBetween_ = user2_.GetPosition() - user1_.GetPosition();
            distanceSquared_ = vectorBetween_.LengthSquared;
            distance_ = vectorBetween_.Length;
            distanceBetween_ = distance_ - user1_.GetRadius() - user2_.GetRadius();

            if (distance_ >= MIN_DISTANCE_TO_CALCULATE_DIRECTION)
            {
                //direction
                dir1to2_ = vectorBetween_;
                dir1to2_.Normalize();
                // The reverse direction is the exact negation of the forward one.
                dir2to1_ = -dir1to2_;
            }
            else
            {
                // When the users nearly coincide, both directions become the same UnitX rather
                // than opposites.
                dir1to2_ = Vector3.UnitX;
                dir2to1_ = Vector3.UnitX;
            }
        }

        internal void DrawHelper(DebugDrawEventArgs e, Vector3 offset)
        {
            Vector3 v1 = user1_.GetPosition() + offset;
            Vector3 v2 = user2_.GetPosition() + offset;

            Color4 line = new Color4(1.0f, 1.0f, 1.0f, 0.1f);

            // Nearer links draw more opaque. Under 6 gives alpha 0.5 and under 30 gives 0.3;
            // anything else gives 0.1. The nearest threshold is tested first, so a distance of 5
            // gets 0.5.
            if (IsDistanceLessThan(6.0f))
            {
                line = new Color4(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else if (IsDistanceLessThan(30.0f))
            {
                line = new Color4(1.0f, 1.0f, 1.0f, 0.3f);
            }
            else
            {
                line = new Color4(1.0f, 1.0f, 1.0f, 0.1f);
            }

            e.DebugDrawer.DrawLine(v1, v2, line);
        }

        /// <summary>
        /// Returns the direction from the given user toward the other one. A user that belongs to
        /// neither end logs a warning and gets UnitX.
        /// </summary>
        internal Vector3 GetDirForUser(AiUserBase user)
        {
            if (user == user1_)
            {
                return dir1to2_;
            }
            else if (user == user2_)
            {
                return dir2to1_;
            }

            System.Console.WriteLine("WARNING: GetDirForUser - incorrect parameter.");

            return Vector3.UnitX;
        }
    }
}
