/*
 * Ties a boss's AI user as source to an NPC controller's AI user as target over a given link, with
 * a fixed raycast validator setup and a constant attack value of 1.
 */
using GartaLix.ObjectSystem.BasicComponents;
using Engine.Framework;
using Engine.Math;
using Engine.Imaging;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Bosses;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationBossToPlayer: AiRelationBase
    {
        /// <summary>
        /// Passes the AiUser of each object to the base relation, not the objects themselves.
        /// </summary>
        public AiRelationBossToPlayer(Boss bossSource, NPCController npcTarget, PotentialAiLink link)
            :
            base(bossSource.AiUser, npcTarget.AiUser, link)
        {
            SetRaycastValidator(false, false, false, 0.5f, 0.2f, 0.25f);
        }

        internal override float GetAttackValue()
        {
            return 1.0f;
        }
    }
}
