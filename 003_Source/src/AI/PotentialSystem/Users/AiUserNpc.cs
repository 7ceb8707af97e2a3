/*
 * Configures an NPC's potential-field AI user from its profile and supplies goals for path
 * following. The constructor attaches a follow-path force and builds two selectors over the same
 * relation list. One selector ranks attack targets and the other lists pathfinder goals; the
 * constructor then tunes both by profile. On each pathfinder refresh the goal list is rebuilt, but
 * it stays empty while a weapon target is held. Attacking is suppressed while the NPC is inside a
 * Cocon, and the current path is read from the follow-path force.
 */
#region References
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using System.Collections.Generic;
#endregion

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
    public class AiUserNpc : AiUserComponent
    {
        /// <summary>
        /// The only follow-path force this user owns; both UpdatePathfinderTargets and
        /// GetCurrentPath go through it.
        /// </summary>
        private AiForceFollowPath forceFollowPath_;

        public AiUserNpc(NPCController wrapper) : base(wrapper)
		{
            // Add the force to follow the path task
            forceFollowPath_ = new AiForceFollowPath(this, 100.0f, 0.7853982f);
            // The last constructor argument above, 0.7853982, equals pi/4; the force is added with
            // AddFreeForce rather than through a relation.
            AddFreeForce(forceFollowPath_);

            // Both selectors read the same Relations list, so they judge the same candidates by
            // different rules; only Exploder replaces the attack weights set next.
            targetSelectorForAttack_ = new TargetsSelector(Relations);
            targetSelectorForPathfinder_ = new TargetsSelectorForPathfinder(Relations);
            // Default priorities
            targetSelectorForAttack_.SetWeightsSetForAttack(new TargetsSelector.WeightsSetForAttack(
                    10.0f, // Distance Effective Round
                    0.42f, // Aim
                    0.28f, // Speed
                    0.3f, // Impact Point
                    0.1f // Movement
                )
            );
            // Each profile sets a pathfinder priority order and per-type attack weights; PlayerCy,
            // PlayerChrome and Default fall through to the final branch.
            if (wrapper.AiProfile == AiProfile.Guardian)
            {
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Players_Bases_Towers);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.5f, // Players
                        0.5f, // NPC
                        0f, // Base Infected
                        0f, // Bases
                        1f, // Towers
                        0f // Designed
                    )
                );
            }
            else if (wrapper.AiProfile == AiProfile.Basic)
            {
                // Same attack weights as Guardian; only the pathfinder order differs, putting
                // bases first.
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Bases_Players);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.5f, // Players
                        0.5f, // NPC
                        0f, // Base Infected
                        0f, // Bases
                        1f, // Towers
                        0f // Designed
                    )
                );
            }
            else if (wrapper.AiProfile == AiProfile.Artillery)
            {
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Towers_Bases_Players);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.01f, // Players
                        0.01f, // NPC
                        0f, // Base Infected
                        0.5f, // Bases
                        1f, // Towers
                        0f // Designed
                    )
                );
            }
            else if (wrapper.AiProfile == AiProfile.Shooter)
            {
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Players_Bases_Towers);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.5f, // Players
                        0.5f, // NPC
                        0f, // Base Infected
                        1f, // Bases
                        1f, // Towers
                        0f // Designed
                    )
                );
            }
            else if (wrapper.AiProfile == AiProfile.Tank)
            {
                // Tank weights bases at 1 and towers at 0.1, even though its pathfinder order puts
                // towers first.
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Towers_Players_Bases);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.01f, // Players 
                        0.01f, // NPC 
                        0f, // Base Infected 
                        1f, // Bases 
                        0.1f, // Towers 
                        0f // Designed 
                    )
                );
            }
            else if (wrapper.AiProfile == AiProfile.Shaman)
            {
                // Only Shaman turns off same-team skipping, so members of its own team can become
                // pathfinder goals; its attack weights favour infected bases.
                targetSelectorForPathfinder_.SkipSameTeam = false;
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.DamagedNPC_Players_Bases);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.01f, // Players
                        0.01f, // NPC
                        1f, // Base Infected
                        0f, // Bases
                        0.01f, // Towers
                        0f // Designed
                    )
                );
            }
            else if (wrapper.AiProfile == AiProfile.Exploder)
            {
                // Exploder seeks only players, gives weight only to players and NPCs, and replaces
                // the attack weights: movement drops to 0 and impact point rises to 0.5.
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Players);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.5f, // Players
                        0.5f, // NPC
                        0f, // Base Infected
                        0f, // Bases
                        0f, // Towers
                        0f // Designed
                    )
                );
                targetSelectorForAttack_.SetWeightsSetForAttack(new TargetsSelector.WeightsSetForAttack(
                        10.0f, // Distance Effective Round
                        0.4f, // Aim
                        0.1f, // Speed
                        0.5f, // Impact Point
                        0.0f // Movement
                    )
                );
            }
            else
            {
                // Fallback: the same attack weights as Artillery, with the pathfinder order used
                // by Guardian and Shooter.
                targetSelectorForPathfinder_.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.Players_Bases_Towers);
                targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(
                        0.01f, // Players
                        0.01f, // NPC
                        0f, // Base Infected
                        0.5f, // Bases
                        1f, // Towers
                        0f // Designed
                    )
                );
            }
        }

        /// <summary>
        /// Runs the base refresh first and always queries the pathfinder selector before clearing
        /// goals, even when the result is then discarded.
        /// </summary>
        protected override void UpdatePathfinderTargets()
        {
            base.UpdatePathfinderTargets();

            List<TargetDescriptor> possibleGoals = targetSelectorForPathfinder_.FindTargets();

            forceFollowPath_.ClearGoals();
            // While a weapon target exists, the goal list stays empty after the clear above.
            if (BestWeaponTarget != null)
            {
                return;
            }

            // Goals are added in the order the selector returns them.
            for (int i = 0; i < possibleGoals.Count; ++i)
            {
                forceFollowPath_.AddPossibleGoal(possibleGoals[i].Target);
            }
        }

        /// <summary>
        /// Inside a base the NPC never attacks; otherwise the base rule decides.
        /// </summary>
        protected override bool IsAbleToAttack()
        {
            if (IsInsideBase())
            {
                return false;
            }
            return base.IsAbleToAttack();
        }

        private bool IsInsideBase()
        {
            foreach (AiRelationBase r in Relations)
            {
                // A negative link distance to a Cocon counts as being inside it, and one such
                // relation is enough.
                if (r.TargetAsUserComponent != null && r.TargetAsUserComponent.Wrapper is Cocon && r.Link.DistanceBetween < 0f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whatever path the follow-path force currently holds.
        /// </summary>
        internal override Pathfinder.ResultPath GetCurrentPath()
        {
            return forceFollowPath_.GetResultPath();
        }

    }
}
