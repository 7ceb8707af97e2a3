/*
 * Computes a repulsive steering force for the potential-field AI. The strength falls off with the
 * link distance and is zero past a cutoff, and the force is applied along the link direction for
 * the relation's source. The static CalculateForceForTarget holds the falloff so that subclasses
 * can reuse it, and DrawHelper draws the last calculated force for debugging.
 */
using Engine.Math;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using Engine.Imaging;
using Engine.ObjectSystem;
using Engine.Graphics;
using GartaLix.ObjectSystem.BasicComponents;
using Engine.Framework;
using Graph = Engine.Graphics;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Forces
{
    public class AiForceRepulsive: AiForceBase
    {
        private float distanceForceZero_ = 0.0f;
        private float forceMaxRepulsive_ = 0.0f;

        public float DistanceForceZero
        {
            get { return distanceForceZero_; }
            set { distanceForceZero_ = value; }
        }

        public float ForceMaxRepulsive
        {
            get { return forceMaxRepulsive_; }
            set { forceMaxRepulsive_ = value; }
        }

        public override bool IsBlendable()
        {
            return true;
        }

        public AiForceRepulsive(float distanceForceZero, float forceMaxRepulsive)
        {
            this.distanceForceZero_ = distanceForceZero;
            this.forceMaxRepulsive_ = forceMaxRepulsive;
        }

        /// <summary>
        /// Multiplies the link direction for the source by the scalar from CalculateForceForTarget.
        /// That scalar is zero or negative, so the vector is either zero or points against
        /// dirForUser.
        /// </summary>
        protected override Vector3 CalculateForce(AiRelationBase relation)
        {
            float totalForce = CalculateForceForTarget(relation.Link.DistanceBetween, distanceForceZero_, forceMaxRepulsive_);
            Vector3 dirForUser = relation.Link.GetDirForUser(relation.Source);

            return dirForUser * totalForce;
        }

        /// <summary>
        /// Negative distances give the full -forceMaxRepulsive, and distances at or past
        /// distanceForceZero give 0. Distances in between scale the maximum by one minus the
        /// smoothed fraction. For example, with distanceForceZero 4, distance -1 gives
        /// -forceMaxRepulsive and distance 5 gives 0.
        /// </summary>
        public static float CalculateForceForTarget(float distance, float distanceForceZero, float forceMaxRepulsive)
        {
            if (distance < 0.0f)
                return -forceMaxRepulsive;

            if (distance < distanceForceZero)
                return -forceMaxRepulsive * (1.0f - Functions.SmoothStep(0.0f, distanceForceZero, distance));

            return 0.0f;
        }

        /// <exporttogde/>
        internal override void DrawHelper(DebugDrawEventArgs e, Vector3 offset, Vector3 sourcePosition)
        {
            base.DrawHelper(e, offset, sourcePosition);

            Vector3 sourcePositionOffseted = sourcePosition + offset;

            // The force vector is scaled by DRAW_FORCE_MULTIPLER before it is added, so the drawn
            // length is proportional to the force, not equal to it.
            Vector3 forceOffseted = sourcePositionOffseted + AiRelationBase.DRAW_FORCE_MULTIPLER * CalculatedForce;

            e.DebugDrawer.DrawLine(sourcePositionOffseted, forceOffseted, new Color4(0.0f, 1.0f, 1.0f, 1.0f));
        }
    }
}
