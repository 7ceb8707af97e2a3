/*
 * Computes an attraction strength from the distance held on a relation's link and turns it into a
 * force vector along the link direction for the relation's source. It then draws that vector for
 * debugging. Each instance holds its own distances and peak strength, editable through properties.
 * The static CalculateForceForTarget holds the distance-to-strength curve, so it can be used
 * without an instance.
 */
using System;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using Engine.Math;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Forces
{
    public class AiForceAttractive : AiForceBase
    {
        /// <summary>
        /// The three distances split the range into bands and are expected in the order safe outer
        /// &lt; max attraction &lt; no attraction. CalculateForceForTarget tests them in that
        /// order, so a band whose bounds are out of order is never reached.
        /// </summary>
        float distanceNoAttraction_;
        float distanceMaxAttraction_;
        float distanceSafeOuter_;
        float forceMaxAttractive_;

        public float DistanceNoAttraction
        {
            get { return distanceNoAttraction_; }
            set { distanceNoAttraction_ = value; }
        }

        public float DistanceMaxAttraction
        {
            get { return distanceMaxAttraction_; }
            set { distanceMaxAttraction_ = value; }
        }
        public float DistanceSafeOuter
        {
            get { return distanceSafeOuter_; }
            set { distanceSafeOuter_ = value; }
        }
        public float ForceMaxAttractive
        {
            get { return forceMaxAttractive_ ; }
            set { forceMaxAttractive_ = value; }
        }

        public override bool IsBlendable()
        {
            return false;
        }

        public AiForceAttractive( float distanceNoAttraction, float distanceMaxAttraction, float distanceSafeOuter, float forceMaxAttractive )
        {
            distanceNoAttraction_ = distanceNoAttraction;
            distanceMaxAttraction_ = distanceMaxAttraction;
            distanceSafeOuter_ = distanceSafeOuter;
            forceMaxAttractive_ = forceMaxAttractive;
        }

        protected override Vector3 CalculateForce( AiRelationBase relation )
        {
            float forceValue = CalculateForceForTarget( relation.Link.DistanceBetween, distanceNoAttraction_, distanceMaxAttraction_, distanceSafeOuter_, forceMaxAttractive_ );
            return relation.Link.GetDirForUser( relation.Source ) * forceValue;
        }

        /// <summary>
        /// The curve is piecewise. It is zero inside the safe radius and rises by SmoothStep
        /// between safe outer and max attraction. It then falls by one minus SmoothStep up to no
        /// attraction and is zero from there on. Example with safe 2, max 5 and none 10: distances
        /// 1 and 12 give 0, distance 3 takes the rising branch and distance 7 the falling one.
        /// </summary>
        public static float CalculateForceForTarget( float distance, float distanceNoAttraction, float distanceMaxAttraction, float distanceSafeOuter, float forceMaxAttractive )
        {
            if( distance < distanceSafeOuter )
            {
                return 0.0f;
            }
            else if( distance < distanceMaxAttraction )
            {
                return forceMaxAttractive * Engine.Math.Functions.SmoothStep( distanceSafeOuter, distanceMaxAttraction, distance );
            }
            else if( distance < distanceNoAttraction )
            {
                return -forceMaxAttractive * ( Engine.Math.Functions.SmoothStep( distanceMaxAttraction, distanceNoAttraction, distance ) - 1.0f );
            }

            return 0.0f;
        }

        internal override void DrawHelper( DebugDrawEventArgs e, Vector3 offset, Vector3 sourcePosition )
        {
            base.DrawHelper( e, offset, sourcePosition );

            Vector3 posCenter = sourcePosition + offset;

            // The last calculated force is drawn as a magenta line from the offset source point,
            // stretched by the shared draw multiplier.
            Vector3 posEnd = posCenter + AiRelationBase.DRAW_FORCE_MULTIPLER * CalculatedForce;
            e.DebugDrawer.DrawLine( posCenter, posEnd, new Engine.Imaging.Color4( 1, 0, 1, 1 ) );

        }
    }
}
