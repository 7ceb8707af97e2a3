/*
 * Steers an AI-driven player character relative to a destroyable boss part. The constructor clears
 * both force descriptors and zeroes the update parameters, so the force is chosen only in Update.
 * Each Update picks an attractive force while the part can be destroyed, or a repulsive vortex
 * otherwise, and then hands over to the base relation.
 */
using Engine.Framework;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.Bosses;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToBossPart : AiRelationBase
    {
        AiForceAttractive forceAttractiveChrome_ = new AiForceAttractive(30, 1.25f, 4.5f, 120);
        AiForceAttractive forceAttractiveCy_ = new AiForceAttractive(8f, 0f, 0f, 400f);
        AiForceRepulsiveVortex forceRepulsive_ = new AiForceRepulsiveVortex(10f, 150f, 0.65f);

        BossDestroyablePart target_;
        bool isPlayerCy_;

        public AiRelationPlayerToBossPart(NPCController npcSource, BossDestroyablePart target, PotentialAiLink link)
            : base(npcSource.AiUser, target.AiUser, link)
        {
            target_ = target;
            // True only when the source character is the level's first player; this selects the Cy
            // attraction instead of the Chrome one.
            isPlayerCy_ = npcSource.LevelMgr.Player1 == npcSource;

            SetForceDescriptorAttractive(null);
            SetForceDescriptorOther(null);

            SetForceUpdateParameters(0, 0, 0);
        }

        internal override bool Update(UpdateEventArgs e)
        {
            // A missing part, or one that can't be destroyed yet, gets the vortex instead of
            // attraction. Only one of the two descriptors is set at any time.
            if (target_ == null || !target_.CanBeDestroyed)
            {
                SetForceDescriptorAttractive(null);
                SetForceDescriptorOther(forceRepulsive_);
            }
            else
            {
                SetForceDescriptorOther(null);
                SetForceDescriptorAttractive(isPlayerCy_ ? forceAttractiveCy_ : forceAttractiveChrome_);
            }

            return base.Update(e);
        }

        internal override float GetAttackValue()
        {
            // Fixed value that doesn't depend on the target's state or on which force is active.
            return 1f;
        }
    }
}
