/*
 * Makes an NPC steer around a damage field: the relation links the NPC's AI user to the field,
 * contributes only a repulsive vortex force, and reports an attack value of zero.
 */
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Physics;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToDamageField : AiRelationBase
    {
        public AiRelationPlayerToDamageField(NPCController npcSource, AiUserDamageField damageFieldTarget, PotentialAiLink link) 
            : base(npcSource.AiUser, damageFieldTarget, link)
        {
            // With no attractive force, the field can only push the NPC away.
            SetForceDescriptorAttractive(null);
            SetForceDescriptorOther(new AiForceRepulsiveVortex(10f, 150f, 0.65f));


            SetForceUpdateParameters(0f, 0f, 0f);
        }

        internal override float GetAttackValue()
        {
            return 0f;
        }
    }
}
