/*
 * Steers an NPC relative to a cocon through the potential-field forces of the base relation. The
 * constructor builds every force descriptor once. For the Artillery profile, attraction and
 * repulsion scale with the NPC's primary weapon effective range; other profiles get a fixed
 * attraction and no extra repulsion. Each Update then swaps which prebuilt descriptors and raycast
 * settings are active, chosen from the link distance and the cocon's current type.
 */
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using Engine.Framework;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationNpcToCocon : AiRelationBase
    {
        Cocon coconTarget_;
        AiForceAttractive forceAttractiveBase_;
        AiForceRepulsive forceRepulsiveBaseInfected_;
        AiForceRepulsive forceRepulsiveBase_;
        AiForceRepulsive forceRepulsiveGoOut_;

        public AiRelationNpcToCocon(NPCController npcSource, Cocon coconTarget, PotentialAiLink link)
            : base(npcSource.AiUser, coconTarget.AiUser, link)
        {
            coconTarget_ = coconTarget;

            float range;
            // The active weapon is dereferenced without a check, so the NPC must have one when the
            // relation is built. Example: range 20 gives AiForceAttractive(40, 16, 16, 100) and
            // AiForceRepulsive(12, 600).
            range = npcSource.WeaponSlotPrimary.GetActiveWeapon().GetEffectiveRange();

            if (npcSource.AiProfile == AiProfile.Artillery)
            {
                forceAttractiveBase_ = new AiForceAttractive(2 * range, 0.8f * range, 0.8f * range, 100);
                forceRepulsiveBase_ = new AiForceRepulsive(0.6f * range, 600);
            }
            else
            {
                forceAttractiveBase_ = new AiForceAttractive(30, 0, 0, 100);
                forceRepulsiveBase_ = null;
            }

            forceRepulsiveGoOut_ = new AiForceRepulsive(1, 1000);
            forceRepulsiveBaseInfected_ = new AiForceRepulsiveVortex(4, 150, 0.65f);
        }
        internal override float GetAttackValue()
        {
            return 1.0f;
        }

        internal override bool Update(UpdateEventArgs e)
        {
            // When the base relation reports it is no longer valid, return before touching any
            // descriptor.
            bool keepit = base.Update(e);

            if (!keepit)
                return false;

            // A negative link distance takes precedence over the cocon type: attraction is dropped
            // and the 1000-strength go-out repulsion applies with raycast validation turned off.
            if (Link.DistanceBetween < 0)
            {   // add a repulsive force

                SetForceDescriptorAttractive(null);
                SetForceDescriptorOther(forceRepulsiveGoOut_);
                SetRaycastValidator(false, false, false, 0, 0, 0);
            }
            else if (coconTarget_.ObjType == Cocon.ObjectType.BaseInfected || coconTarget_.ObjType == Cocon.ObjectType.BaseWreck)
            {   // add a repulsive force

                SetForceDescriptorAttractive(null);
                SetForceDescriptorOther(forceRepulsiveBaseInfected_);
                SetRaycastValidator(false, false, false, 0, 0, 0);
            }
            else if (coconTarget_.ObjType == Cocon.ObjectType.Base)
            {
                SetForceDescriptorAttractive(forceAttractiveBase_);
                // For non-Artillery NPCs this descriptor is null, so only the fixed attraction
                // acts on a Base.
                SetForceDescriptorOther(forceRepulsiveBase_);
                SetRaycastValidator(true, true, false, 1.0f, 0.2f, 0.25f);
            }

            // A cocon of any other type keeps whatever descriptors the previous update set, and
            // the relation stays alive.
            return true;
        }
    }
}
