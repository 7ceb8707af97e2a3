/*
 * Builds the potential-field relation an NPC holds toward a player. The constructor picks approach
 * and repulsive forces by the NPC's AI profile, plus a fixed retreat force, and installs the
 * profile pair first. Update then swaps between that pair and retreat according to the NPC's fear
 * level.
 */
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Physics;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationNpcToPlayer : AiRelationBase
    {
        private NPCController npcThis_;
        private NPCController npcPlayer_;

        private AiForceAttractive forceDescriptorApproach_;
        private AiForceBase forceDescriptorRepulsive_;
        private AiForceBase forceDescriptorRetreat_;

        public AiRelationNpcToPlayer(NPCController npcSource, NPCController npcTarget, PotentialAiLink link)
            : base(npcSource.AiUser, npcTarget.AiUser, link)
        {
            npcThis_ = npcSource;
            npcPlayer_ = npcTarget;

            float weaponRange = npcSource.WeaponSlotPrimary.GetActiveWeapon().GetEffectiveRange();

            if (npcThis_.AiProfile == AiProfile.Basic)
            {
                forceDescriptorApproach_ = new AiForceAttractive(5f, 2f, 1f, 100f);
                forceDescriptorRepulsive_ = new AiForceRepulsiveVortex(0.2f, 250f, 0.2f);
            }
            else if (npcSource.AiProfile == AiProfile.Shooter)
            {
                forceDescriptorApproach_ = null;
                // Only the Shooter profile scales its repulsive force from the weapon: an
                // effective range of 500 gives a first parameter of 400, 80 percent of the range.
                forceDescriptorRepulsive_ = new AiForceRepulsiveVortex(0.8f*(weaponRange), 1000f, 0.2f);
            }
            else if (npcSource.AiProfile == AiProfile.Shaman)
            {
                // The Shaman profile assigns no repulsive force, so forceDescriptorRepulsive_
                // stays null and the other-force slot receives null here and whenever fear drops
                // back.
                forceDescriptorApproach_ = new AiForceAttractive(20f, 3f, 1f, 25f);
            }
            else
            {
                forceDescriptorApproach_ = new AiForceAttractive(20f, 3f, 1f, 100f);
                forceDescriptorRepulsive_ = new AiForceRepulsiveVortex(0.2f, 250f, 0.2f);
            }


            // Built for every profile but installed only by Update when fear is high.
            forceDescriptorRetreat_ = new AiForceRepulsive(10f, 80f);

            SetRaycastValidator(true, true, true, 0.4f, 0.1f, 0.15f);

            SetForceDescriptorAttractive(forceDescriptorApproach_);
            SetForceDescriptorOther(forceDescriptorRepulsive_);
        }

        internal override float GetAttackValue()
        {
            return 0.5f;
        }

        internal override bool Update(UpdateEventArgs e)
        {
            bool needsRecalculate = base.Update(e);

            // Force swaps happen only on ticks the base marks for recalculation.
            if (!needsRecalculate) { return false; }

            float up = 0.6f;
            float low = 0.4f;

            // The thresholds form a band: above 0.6 the NPC drops approach and retreats, below 0.4
            // it restores the profile forces, and at 0.5 it keeps whichever pair was last set, so
            // it does not flip on small changes.
            if (npcThis_.GetFearLevel() > up)
            {
                SetForceDescriptorAttractive(null);
                SetForceDescriptorOther(forceDescriptorRetreat_);
            }

             if (npcThis_.GetFearLevel() < low)
            {
                SetForceDescriptorAttractive(forceDescriptorApproach_);
                SetForceDescriptorOther(forceDescriptorRepulsive_);
            }

            return true;
        }
    }
}
