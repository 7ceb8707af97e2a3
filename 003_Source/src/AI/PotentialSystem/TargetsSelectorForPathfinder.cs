/*
 * Picks which hostile objects an AI pathfinder should head toward, working from the relations
 * handed to the base class. A profile set through SetSelectorProfile fixes a priority order of
 * target categories. FindTargets asks FindTargetsByTypeEnum for each category in that order and
 * stops at the first one that yields anything. FindTargetsByTypeEnum walks every relation, drops
 * those whose ends lack a user component or wrapper, applies the immortal, passive and same-team
 * filters, and keeps targets whose concrete kind passes CompareTargetType. The profile and flags
 * are instance state read on every search, so they must be set before calling FindTargets.
 */
using System.Collections.Generic;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    public class TargetsSelectorForPathfinder : TargetsSelectorBase
    {
        /// <summary>
        /// No setter exists here, so passive targets are excluded as long as this stays true.
        /// </summary>
        private bool skipPassive_ = true;
        /// <summary>
        /// Team is judged only by the IsZombie flag of source and target; clearing this lets a
        /// zombie pick another zombie.
        /// </summary>
        private bool skipSameTeam_ = true;
        /// <summary>
        /// Until SetSelectorProfile is called this holds the enum's zero value,
        /// Players_Bases_Towers.
        /// </summary>
        private SelectorProfile selectorProfile_;

        public bool SkipSameTeam
        {
            get => this.skipSameTeam_;
            set => this.skipSameTeam_ = value;
        }

        public SelectorProfile Selector => this.selectorProfile_;

        public TargetsSelectorForPathfinder(List<AiRelationBase> relations) : base(relations)
        {
        }

        /// <summary>
        /// Each name lists target categories in priority order; a later category is searched only
        /// when every earlier one found nothing. Members carry no explicit values, so reordering
        /// them changes the unset default.
        /// </summary>
        public enum SelectorProfile
        {
            Players_Bases_Towers,
            Players_Towers_Bases,
            Bases_Towers_Players,
            Bases_Players_Towers,
            Towers_Bases_Players,
            Towers_Players_Bases,
            DamagedNPC_Players_Bases,
            Bases_Players,
            Players,
        }

        /// <summary>
        /// Takes effect on the next FindTargets call, and also switches on the NPC health filter in
        /// FindTargetsByTypeEnum when the profile is DamagedNPC_Players_Bases.
        /// </summary>
        public void SetSelectorProfile(SelectorProfile profile)
        {
            this.selectorProfile_ = profile;
        }
        
        /// <summary>
        /// Returns the first non-empty category list in the profile's order. For example, with
        /// Towers_Players_Bases, no towers and two players, the result is the two player
        /// descriptors and bases are never scanned. When every category is empty the last empty
        /// list is returned rather than null.
        /// </summary>
        public List<TargetDescriptor> FindTargets()
        {
            // Stays null only if no branch below matches the profile value.
            List<TargetDescriptor> targets = null;

            if (this.selectorProfile_ == SelectorProfile.Players_Bases_Towers)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Tower);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Players_Towers_Bases)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Tower);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Bases_Towers_Players)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Tower);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Bases_Players_Towers)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Tower);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Towers_Bases_Players)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Tower);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Towers_Players_Bases)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Tower);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.DamagedNPC_Players_Bases)
            {
                // Npc here yields only non-player NPCs that pass the health threshold applied in
                // FindTargetsByTypeEnum under this profile.
                targets = FindTargetsByTypeEnum(TargetsType.Npc);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Bases_Players)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Base);
                if (targets.Count > 0)
                    return targets;

                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;
            }
            else if (this.selectorProfile_ == SelectorProfile.Players)
            {
                targets = FindTargetsByTypeEnum(TargetsType.Player);
                if (targets.Count > 0)
                    return targets;
            }

            // Reached when every category of the profile came back empty, or when the profile
            // matched no branch.
            return targets;
        }

        /// <summary>
        /// Builds one descriptor per relation that passes all filters, in relations_ order, each
        /// with a flat Value of 1 so no target outranks another within a category. A fresh list is
        /// made on each call.
        /// </summary>
        private List<TargetDescriptor> FindTargetsByTypeEnum(TargetsType type)
        {
            var targets = new List<TargetDescriptor>();
            foreach (AiRelationBase relation in relations_)
            {
                // Both ends must resolve to user components and then to DestroyableComponent
                // wrappers; these null checks guard the flag reads below.
                AiUserComponent target = relation.TargetAsUserComponent;
                if (target == null)
                {
                    continue;
                }

                AiUserComponent source = relation.SourceAsUserComponent;
                if (source == null)
                {
                    continue;
                }

                DestroyableComponent targetController = target.Wrapper;
                if (targetController == null)
                {
                    continue;
                }

                DestroyableComponent sourceController = source.Wrapper;
                if (sourceController == null)
                {
                    continue;
                }

                if (skipImmortal_ && targetController.IsImmortal)
                {
                    continue;
                }

                if (skipPassive_ && targetController.IsPassive)
                {
                    continue;
                }

                // A zombie source and a non-zombie target differ here, so they pass; two
                // non-zombies are skipped.
                if (skipSameTeam_ && (sourceController.IsZombie == targetController.IsZombie))
                {
                    continue;
                }

                // Under the damaged-NPC profile, an NPC whose LifePoints.Value01 exceeds
                // GlobalConfig.LIFE_POINTS_FATIGUED_01 is skipped, so only those at or below the
                // threshold remain. Player and Base searches under the same profile are not
                // filtered by health.
                if (type == TargetsType.Npc && selectorProfile_ == SelectorProfile.DamagedNPC_Players_Bases &&
                    targetController.LifePoints.Value01 > GlobalConfig.LIFE_POINTS_FATIGUED_01)
                {
                    continue;
                }

                // The kind check is applied per relation, so each category call rescans the whole
                // relation list.
                bool checkType = CompareTargetType(targetController, type);
                if (!checkType)
                {
                    continue;
                }

                TargetDescriptor descriptor = new TargetDescriptor(targetController, relation);
                descriptor.Value = 1f;
                targets.Add(descriptor);
            }

            return targets;
        }

        /// <summary>
        /// Maps a category to a concrete controller kind: Player and Npc both require NPCController
        /// and split on IsPlayer, Tower requires MobileTower, and Base and BaseInfected require
        /// Cocon with the matching ObjType. Any other TargetsType, or a controller of the wrong
        /// class, yields false. Being static, it needs no selector instance.
        /// </summary>
        public static bool CompareTargetType(DestroyableComponent controller, TargetsType type)
        {
            if (type == TargetsType.Player)
            {
                NPCController npc = controller as NPCController;
                if (npc != null)
                {
                    if (npc.IsPlayer)
                    {
                        return true;
                    }
                }
            }
            else if (type == TargetsType.Npc)
            {
                NPCController npc = controller as NPCController;
                if (npc != null)
                {
                    if (!npc.IsPlayer)
                    {
                        return true;
                    }
                }
            }
            else if (type == TargetsType.Tower)
            {
                MobileTower tower = controller as MobileTower;
                if (tower != null)
                {
                    return true;
                }
            }
            else if (type == TargetsType.Base)
            {
                Cocon spawner = controller as Cocon;
                if (spawner != null)
                {
                    if (spawner.ObjType == Cocon.ObjectType.Base)
                    {
                        return true;
                    }
                }
            }
            else if (type == TargetsType.BaseInfected)
            {
                Cocon spawner = controller as Cocon;
                if (spawner != null)
                {
                    if (spawner.ObjType == Cocon.ObjectType.BaseInfected)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
