/*
 * Relates an NPC to a static damage field so that the field only pushes the NPC away, through a
 * repulsive vortex force with no attraction. Its attack value is 0, where the NPC-to-NPC relation
 * returns 1.
 */
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToStaticDamageField : AiRelationBase
    {
        public AiRelationPlayerToStaticDamageField(NPCController npcSource, StaticDamageField damageFieldTarget, PotentialAiLink link)
            : base(npcSource.AiUser, damageFieldTarget.AiUser, link)
        {

            SetForceDescriptorAttractive(null);
            SetForceDescriptorOther(new AiForceRepulsiveVortex(30, 300, 0.8f));
            SetForceUpdateParameters(0, 0, 0);
        }

        internal override float GetAttackValue()
        {
            return 0;
        }
    }
}
