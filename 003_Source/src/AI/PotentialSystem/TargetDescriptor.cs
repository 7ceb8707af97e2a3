/*
 * Pairs a destroyable target with the AI relation that links the observer to it, and adds a score
 * that callers write through Value. The direction to the target is not stored here: each call
 * computes it from the relation's link for the relation's source.
 */
using Engine.Physics;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using Engine.ObjectSystem;
using Engine.Math;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    // Structure that represents a potential target
    //
    public class TargetDescriptor
    {
        private DestroyableComponent target_;

        private AiRelationBase relation_;

        /// <summary>
        /// The score is set only from outside through Value and starts at zero; this class never
        /// computes it.
        /// </summary>
        private float value_;


        // Target which may be potentialy attacked
        //
        public DestroyableComponent Target
        {
            get
            {
                return target_;
            }
        }

        // Relation property, holds data about distance between us and enemy
        //
        public AiRelationBase Relation
        {
            get
            {
                return relation_;
            }
        }


        public TargetDescriptor(DestroyableComponent target, AiRelationBase relation)
        {
            target_ = target;
            relation_ = relation;
        }

        public float Value
        {
            get
            {
                return value_;
            }
            set
            {
                value_ = value;
            }
        }

        /// <summary>
        /// Asks the relation's link for the direction as seen from the relation's source. It throws
        /// if the relation given to the constructor was null.
        /// </summary>
        internal Vector3 GetDirToTarget()
        {
            return relation_.Link.GetDirForUser(relation_.Source);
        }
    }
}
