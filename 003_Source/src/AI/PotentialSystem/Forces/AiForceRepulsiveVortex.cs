/*
 * Adds a sideways swirl to the repulsive force. The magnitude comes from the same falloff as the
 * base class, but the push direction is turned about the vertical axis by SideEffect times a
 * quarter turn, with the turn side chosen from the source's steering velocity.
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
    public class AiForceRepulsiveVortex : AiForceRepulsive
    {
        private float sideEffect_ = 0.0f;

        public float SideEffect
        {
            get { return sideEffect_; }
            set { sideEffect_ = value; }
        }

        public AiForceRepulsiveVortex(float distanceForceZero, float forceMaxRepulsive, float sideEffect)
            :
            base(distanceForceZero, forceMaxRepulsive)
        {
            // Only the constructor clamps to the range 0 to 1, so 1.7 becomes 1, while the
            // SideEffect setter stores the value as given.
            sideEffect_ = Functions.Clamp(sideEffect, 0.0f, 1.0f);
        }

        protected override Vector3 CalculateForce(AiRelationBase relation)
        {
            float totalForce = CalculateForceForTarget(relation.Link.DistanceBetween, DistanceForceZero, ForceMaxRepulsive);
            Vector3 dirForUser = relation.Link.GetDirForUser(relation.Source);

            Vector3 crossProd = Vector3.Cross(dirForUser, relation.Source.SteeringVelocity);
            // The sign of the cross product's Y shows which side of the steering velocity the
            // direction lies on, and the rotation sign follows it. With SideEffect 0.5 the
            // direction turns 45 degrees.
            float sideEffectFactor = crossProd.Y > 0.0f ? -sideEffect_ : sideEffect_;

            dirForUser.Rotate(Axis.Y, sideEffectFactor * Functions.HalfPi);

            return dirForUser * totalForce;
        }
    }
}
