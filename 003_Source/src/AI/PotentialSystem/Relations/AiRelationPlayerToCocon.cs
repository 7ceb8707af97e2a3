/*
 * Relation from a player character to a Cocon that sets no attractive force and only a repulsive
 * vortex, built once in the constructor and never swapped afterwards.
 */
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToCocon : AiRelationBase
    {
        public AiRelationPlayerToCocon(NPCController npcSource, Cocon coconTarget, PotentialAiLink link)
            : base(npcSource.AiUser, coconTarget.AiUser, link)
        {
            SetForceDescriptorAttractive(null);
            // Each relation gets its own vortex, with smaller first and second arguments than the
            // boss-part repulsion (3 and 100 against 10 and 150).
            SetForceDescriptorOther(new AiForceRepulsiveVortex(3f, 100f, 0.65f));
        }

        /// <summary>
        /// Returns the attacking power of this link.
        /// </summary>
        /// <returns>Always zero.</returns>
        internal override float GetAttackValue()
        {
            return 0f;
        }
    }
}
