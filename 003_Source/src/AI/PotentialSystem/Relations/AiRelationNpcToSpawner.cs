/*
 * Gives an NPC a single vortex repulsion from a portal spawner, set once in the constructor; with
 * no Update override, it then behaves as the base relation does.
 */
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationNpcToSpawner : AiRelationBase
    {
        public AiRelationNpcToSpawner(NPCController npcSource, PortalSpawner spawnerTarget, PotentialAiLink link)
            : base(npcSource.AiUser, spawnerTarget.AiUser, link)
        {
            SetForceDescriptorOther(new AiForceRepulsiveVortex(4, 150, 0.65f));
        }
    }
}
