/*
 * Relation from an NPC to a portal spawner, built from both objects' AI users, whose constructor
 * sets a repulsive vortex force as the descriptor for the other side of the link.
 */
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    internal class AiRelationPlayerToSpawner : AiRelationBase
    {
        public AiRelationPlayerToSpawner(NPCController npcSource, PortalSpawner spawnerTarget, PotentialAiLink link) :
            base(npcSource.AiUser, spawnerTarget.AiUser, link)
        {
            var forceRape = new AiForceRepulsiveVortex(4f, 150f, 0.65f);
            SetForceDescriptorOther(forceRape);
        }
    }
}
