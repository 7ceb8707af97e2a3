/*
 * Pulls an NPC toward a money power-up with one shared attractive descriptor. Each Update switches
 * that descriptor on or off, depending on whether the level manager currently allows collecting
 * money.
 */
using Engine.Math;
using Engine.Physics;
using Engine.ObjectSystem;
using Engine.Framework;

using GartaLix.ObjectSystem.PowerUps;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToPowerup : AiRelationBase
    {
        PowerUpMoney target_;
        AiForceAttractive forceAttractive_ = new AiForceAttractive(8, 0, 0, 280);

        #region C'tor and Public Methods

        public AiRelationPlayerToPowerup(NPCController npcSource, PowerUpMoney target, PotentialAiLink link)
            : base(npcSource.AiUser, target.AiUser, link)
        {
            target_ = target;
            SetForceDescriptorAttractive(forceAttractive_);
            SetForceUpdateParameters(0, 0, 0);
        }
        internal override bool Update(UpdateEventArgs e)
        {
            bool stillValid = base.Update(e);

            // Checked after base.Update on every call, so the pull follows the collect rule each
            // frame, even when the relation is about to end.
            if (target_.LevelMgr.IsAbleToCollectMoney())
            {
                SetForceDescriptorAttractive(forceAttractive_);
            }
            else
            {
                SetForceDescriptorAttractive(null);
            }
            // Validity comes only from base.Update; the money rule never ends the relation, it
            // only mutes its pull.
            return stillValid;
        }
        #endregion
    }
}
