/*
 * Scores one AI source's relations to pick targets in two stages. FindTargetsByTypeWeight keeps
 * targets that resolve to a destroyable component, are not skipped as immortal, have a
 * non-negative link distance and have a positive weight for their kind, and stores that weight as
 * the descriptor value. FindTargetsForAttack runs that pass and then FilterTargetsForAttack. That
 * filter drops targets that are out of weapon range, blocked, on the same team or without attack
 * value, and adds a blended distance, angle, health and promotion score. SelectBestTargetByValue
 * then picks the highest score from either list.
 */
using System;
using System.Collections.Generic;
using Engine.Math;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    public class TargetsSelector : TargetsSelectorBase
    {
        /// <summary>
        /// Per-kind weights used by FindTargetsByTypeWeight; while null that method returns an
        /// empty list, which also empties FindTargetsForAttack.
        /// </summary>
        private WeightsSetByType weightsSetByType_;
        /// <summary>
        /// Range and sub-score weights for FindTargetsForAttack; while null it returns an empty
        /// list without running the type pass.
        /// </summary>
        private WeightsSetForAttack weightsSetForAttack_;

        public TargetsSelector(List<AiRelationBase> relations) : base(relations)
        {
        }

        public void SetWeightsSetByType(WeightsSetByType weights)
        {
            this.weightsSetByType_ = weights;
        }

        public void SetWeightsSetForAttack(WeightsSetForAttack weights)
        {
            this.weightsSetForAttack_ = weights;
        }

        // HANDLE TARGET WEIGHTS BY TYPE
        // returns target with weight by type
        public List<TargetDescriptor> FindTargetsByTypeWeight()
        {
            List<TargetDescriptor> targets = new List<TargetDescriptor>();
            if (weightsSetByType_ == null)
            {
                return targets;
            }
            // relations_ and skipImmortal_ come from the base selector; each relation yields at
            // most one descriptor here.
            foreach (AiRelationBase relation in this.relations_)
            {
                AiUserComponent target = relation.TargetAsUserComponent;
                if (target == null)
                {
                    continue;
                }

                DestroyableComponent targetController = target.Wrapper;
                if (targetController == null)
                {
                    continue;
                }

                if (skipImmortal_ && targetController.IsImmortal)
                {
                    continue;
                }
                // A negative link distance marks the relation as unusable, so it is left out
                // before any weight is looked up.
                if (relation.Link.DistanceBetween < 0f)
                {
                    continue;
                }

                // A weight of zero or below drops the target; this is how a weight set switches a
                // kind off, and how wrecked bases and bosses that cannot be attacked are excluded.
                float weightByType = GetWeightByType(targetController, weightsSetByType_);
                if (weightByType <= 0f)
                {
                    continue;
                }

                TargetDescriptor descriptor = new TargetDescriptor(targetController, relation);
                descriptor.Value = weightByType;

                targets.Add(descriptor);
            }
            return targets;
        }

        /// <summary>
        /// Maps a target to the weight of its kind, checked in a fixed order: NPCs first, then
        /// towers, cocoons, bosses and boss parts; anything else scores 0.
        /// </summary>
        private float GetWeightByType(DestroyableComponent controller, WeightsSetByType weights)
        {
            NPCController npc = controller as NPCController;
            if (npc != null)
            {
                // Player 1 is tested before player 2, and any NPC that is neither takes the Npc
                // weight.
                if (npc.IsPlayer1())
                {
                    return weights.Player1;
                }

                if (npc.IsPlayer2())
                {
                    return weights.Player2;
                }

                return weights.Npc;
            }

            MobileTower tower = controller as MobileTower;
            if (tower != null)
            {
                return weights.Tower;
            }

            Cocon spawner = controller as Cocon;
            if (spawner != null)
            {
                // A cocoon whose type is none of the three listed falls through to the boss checks
                // below and ends at 0.
                if (spawner.ObjType == Cocon.ObjectType.Base)
                {
                    return weights.Base;
                }
                else if (spawner.ObjType == Cocon.ObjectType.BaseInfected)
                {
                    return weights.BaseInfected;
                }
                else if (spawner.ObjType == Cocon.ObjectType.BaseWreck)
                {
                    return 0f;
                }
            }

            Boss boss = controller as Boss;
            if (boss != null)
            {
                if (boss.CanBeAttacked())
                {
                    return weights.Boss;
                }

                return 0f;
            }

            // Boss parts share the Boss weight, but only while they can be destroyed.
            BossDestroyablePart bossPart = controller as BossDestroyablePart;
            if (bossPart != null)
            {
                if (bossPart.CanBeDestroyed)
                {
                    return weights.Boss;
                }

                return 0f;
            }

            return 0f;
        }

        // HANDLE TARGET WEIGHTS FOR ATTACK
        public List<TargetDescriptor> FindTargetsForAttack(Weapon weapon, AiUserComponent sourceUser,
            bool skipSameTeam, TargetDescriptor targetToPromote)
        {
            if (weightsSetForAttack_ == null)
            {
                return new List<TargetDescriptor>();
            }

            // 0 - get all valid targets to next processing
            List<TargetDescriptor> targets = FindTargetsByTypeWeight();
            // Nothing passed the type pass, so the attack filter is skipped.
            if (targets.Count == 0)
            {
                return targets;
            }

            // 1 - calculate all sub-weights for each attack value, limit to ranges without LoS test
            targets = FilterTargetsForAttack(targets, weapon, sourceUser, skipSameTeam,
                weightsSetForAttack_.MaxValuableDistance, weightsSetForAttack_.WeightDistance,
                weightsSetForAttack_.WeightAngle, weightsSetForAttack_.WeightHealth, targetToPromote,
                weightsSetForAttack_.WeightPromotion);

            return targets;
        }

        /// <summary>
        /// Builds new descriptors instead of changing the input ones, so the type-pass list keeps
        /// its original values. Each kept target gets its type weight plus a blend of four
        /// sub-scores whose weights are first normalized to sum to 1.
        /// </summary>
        private List<TargetDescriptor> FilterTargetsForAttack(List<TargetDescriptor> targets, Weapon weapon,
            AiUserComponent sourceUser, bool skipSameTeam, float maxValuableDistance, float weightDistance,
            float weightAngle, float weightHealth, TargetDescriptor targetToPromote, float weightPromotion)
        {
            List<TargetDescriptor> filtered = new List<TargetDescriptor>();
            float damageRangeMin = weapon.DamageRangeMin;
            float effectiveRange = weapon.GetEffectiveRange();
            float heightRange = GartaLix.ObjectSystem.Utils.GlobalConfig.NPC_ZOMBIE_SPOT_TARGET_RANGE_Y;

            // weights
            float weightSum = weightDistance + weightAngle + weightHealth + weightPromotion;
            // Only the relative size of the four weights matters: distance 2, angle 1, health 1
            // and promotion 0 give a sum of 4 and shares of 0.5, 0.25, 0.25 and 0. A sum of zero
            // or less keeps no target at all.
            if (weightSum <= 0f)
            {
                return filtered;
            }
            weightDistance = weightDistance / weightSum;
            weightAngle = weightAngle / weightSum;
            weightHealth = weightHealth / weightSum;
            weightPromotion = weightPromotion / weightSum;

            // test distance and other sub-condition for valid target
            foreach (TargetDescriptor descriptor in targets)
            {
                DestroyableComponent target = descriptor.Target;
                if (target == null)
                {
                    continue;
                }

                // Team is read from the IsZombie flag: when skipSameTeam is set, a target whose
                // flag equals the source's flag is dropped.
                bool skip = skipSameTeam && (sourceUser.Wrapper.IsZombie == target.IsZombie);
                if (skip)
                {
                    continue;
                }

                // The range test uses the weapon's minimum damage range, its effective range and
                // the global vertical range constant.
                bool valid = descriptor.Relation.ValidateDistance(damageRangeMin, effectiveRange, heightRange);
                if (!valid)
                {
                    continue;
                }

                // A relation flagged with an obstacle for attack is dropped; no further
                // line-of-sight test is done here.
                valid = !descriptor.Relation.ObstacleForAttack;
                if (!valid)
                {
                    continue;
                }

                // The relation's attack value only gates the target here and does not enter the
                // score.
                float attackValue = descriptor.Relation.GetAttackValue();
                if (attackValue <= 0f)
                {
                    continue;
                }

                // set weights
                TargetDescriptor d = new TargetDescriptor(target, descriptor.Relation);

                // distance
                float distance01 = descriptor.Relation.Link.DistanceBetween / maxValuableDistance;
                // Distance is scaled by MaxValuableDistance and eased through SmoothStep, so
                // nearer targets score higher on this part.
                float closenessByDistance = 1f - Functions.SmoothStep(0f, 1f, distance01);

                // angle
                Vector3 a = sourceUser.GetForwardDir();
                Vector3 b = descriptor.Relation.Link.GetDirForUser(sourceUser);
                // The angle between the source's forward direction and the link direction towards
                // the target is divided by π, so a target straight ahead scores highest on this
                // part.
                float angle01 = Vector3.Angle(a, b) / (float)System.Math.PI;
                float closenessByAngle = 1f - Functions.SmoothStep(0f, 1f, angle01);

                // target promotion
                float promotion = (targetToPromote != null && targetToPromote.Target == target) ? 1f : 0f;

                // health
                float healthBalance = 1f - target.LifePoints.Value01;

                // final weight - cummulated from all components
                float newValue = weightDistance * closenessByDistance +
                                 weightAngle * closenessByAngle +
                                 weightHealth * healthBalance +
                                 weightPromotion * promotion;

                // The blend is added to the type weight from the first pass, so both the kind and
                // the attack situation count. With shares 0.5, 0.25, 0.25 and 0 and a full-health
                // target, healthBalance is 0, and the added value is 0.5 times the distance part
                // plus 0.25 times the angle part.
                d.Value = descriptor.Value + newValue;

                filtered.Add(d);
            }

            return filtered;
        }

        /// <summary>
        /// Linear scan for the largest Value. The strict comparison keeps the earliest of equal
        /// values. An empty list, or one whose values are all at or below -1, gives null.
        /// </summary>
        public static TargetDescriptor SelectBestTargetByValue(List<TargetDescriptor> targets)
        {
            float maxValue = -1f;
            TargetDescriptor best = null;

            foreach (TargetDescriptor target in targets)
            {
                if (maxValue < target.Value)
                {
                    maxValue = target.Value;
                    best = target;
                }
            }

            return best;
        }

        /// <summary>
        /// Per-kind weights; a weight of zero or less excludes that kind from
        /// FindTargetsByTypeWeight.
        /// </summary>
        public class WeightsSetByType
        {
            public float Player1;
            public float Player2;
            public float Npc;
            public float Tower;
            public float Base;
            public float BaseInfected;
            public float Boss;

            /// <summary>
            /// This overload leaves Boss at 0, so with such a set the type pass never chooses
            /// bosses or boss parts.
            /// </summary>
            public WeightsSetByType(float weightPlayer1, float weightPlayer2, float weightNpc, float weightTower,
                float weightBase, float weightBaseInfected)
            {
                Player1 = weightPlayer1;
                Player2 = weightPlayer2;
                Npc = weightNpc;
                Tower = weightTower;
                Base = weightBase;
                BaseInfected = weightBaseInfected;
            }

            public WeightsSetByType(float weightPlayer1, float weightPlayer2, float weightNpc, float weightTower,
                float weightBase, float weightBaseInfected, float weightBoss) : this(weightPlayer1, weightPlayer2,
                weightNpc, weightTower, weightBase, weightBaseInfected)
            {
                Boss = weightBoss;
            }
        }

        /// <summary>
        /// MaxValuableDistance scales the distance sub-score; the four Weight fields are relative
        /// shares that FilterTargetsForAttack normalizes.
        /// </summary>
        public class WeightsSetForAttack
        {
            public float MaxValuableDistance;
            public float WeightDistance;
            public float WeightAngle;
            public float WeightHealth;
            public float WeightPromotion;

            public WeightsSetForAttack(float maxValuableDistance, float weightDistance,
                float weightAngle, float weightHealth, float weightPromotion)
            {
                MaxValuableDistance = maxValuableDistance;
                WeightDistance = weightDistance;
                WeightAngle = weightAngle;
                WeightHealth = weightHealth;
                WeightPromotion = weightPromotion;
            }
        }
    }
}
