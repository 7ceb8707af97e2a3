/*
 * Steers one player-controlled NPC relative to the other using potential-field forces: an
 * attractive force pulls it toward its partner within a band of distances, and a repulsive vortex
 * keeps it from crowding. The constructor sets default distances and registers the attractive
 * force and the vortex with the base relation. Each Update re-weights the forces depending on
 * whether the other player is carrying with its weapon builder. While this player is hurt and the
 * partner uses a healing aura, Update swaps to a strong long-range pull with no vortex, then hands
 * over to the base relation.
 */
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToPlayer : AiRelationBase
    {
        #region members
        /// <summary>
        /// The NPC being steered and the NPC it reacts to, both fixed at construction.
        /// </summary>
        NPCController thisPlayer_;
        NPCController otherPlayer_;

        //Force directed behaviour, players attract each other
        AiForceAttractive attractive_;
        //Force directed behaviour, players splade each other if using weapon builder
        AiForceRepulsive repulsive_;
        /// <summary>
        /// Registered as the base relation's secondary force by default; the healing-aura case
        /// clears it.
        /// </summary>
        AiForceRepulsiveVortex repulsiveVortex_;
        #endregion members

        public AiRelationPlayerToPlayer(NPCController npcSource, NPCController npcTarget, PotentialAiLink link)
            : base(npcSource.AiUser, npcTarget.AiUser, link)
        {
            thisPlayer_ = npcSource;
            otherPlayer_ = npcTarget;

            SetRaycastValidator(true, false, false, 0.5f, 0.1f, 0.15f);

            attractive_ = new AiForceAttractive(0, 0, 0, 0);
            repulsive_ = new AiForceRepulsive(0, 0);
            repulsiveVortex_ = new AiForceRepulsiveVortex(0, 0, 0);

            attractive_.DistanceNoAttraction = 30;
            // Player1 uses 20 and the other player 25; Update restores these same defaults, so
            // change both places together.
            attractive_.DistanceMaxAttraction = IsPlayerCy() ? 20 : 25;
            attractive_.DistanceSafeOuter = 8;
            attractive_.ForceMaxAttractive = 180;
            repulsiveVortex_.DistanceForceZero = 1.7f;
            repulsiveVortex_.ForceMaxRepulsive = 200;
            repulsiveVortex_.SideEffect = 0.7f;

            SetForceDescriptorAttractive(attractive_);
            SetForceDescriptorOther(repulsiveVortex_);

            SetForceUpdateParameters(0, 0, 0);
        }

        /// <summary>
        /// True when the steered NPC is the level's Player1, which selects the tighter attraction
        /// distance.
        /// </summary>
        public bool IsPlayerCy()
        {
            return thisPlayer_.LevelMgr.Player1 == thisPlayer_;
        }

        internal override bool Update(UpdateEventArgs e)
        {
            bool isThPlBuild = otherPlayer_.GetWeaponBuilder().IsCarrying();

            if (repulsive_ != null)
            {
                repulsive_.Weight = isThPlBuild ? 1 : 0.25f;

                if (IsPlayerCy())
                {
                    repulsive_.DistanceForceZero = isThPlBuild ? 4 : 1.7f;
                }
                else
                {
                    repulsive_.DistanceForceZero = isThPlBuild ? 4 : 1.7f;
                }
            }

            if (ForceDescriptorAttractive != null)
            {
                // Attraction drops to 0.05 while the other player carries with its weapon builder
                // and is 0.25 otherwise.
                ForceDescriptorAttractive.Weight = isThPlBuild ? 0.05f : 0.25f;
            }

            //if other player using healing aura-> repulsive vortex change to attractive
            if (otherPlayer_ != null && thisPlayer_ != null)
            {
                // Both conditions must hold: this player's normalized life is below the fatigued
                // threshold and the other player is using a healing aura.
                if (thisPlayer_.LifePoints.Value01 < GlobalConfig.LIFE_POINTS_FATIGUED_01 && otherPlayer_.IsUsingHealingAura())
                {
                    // Below the critical threshold the pull is doubled. For example, life under
                    // both thresholds gives 1000, while life only under the fatigued one gives
                    // 500.
                    float magnitude = thisPlayer_.LifePoints.Value01 < GlobalConfig.LIFE_POINTS_CRITICAL_01 ? 1000.0f : 500.0f;
                    // A 100-unit reach with a zero safe distance keeps the pull active from far
                    // away and right up to contact.
                    attractive_.DistanceNoAttraction = 100f;
                    attractive_.DistanceMaxAttraction = 1;
                    attractive_.DistanceSafeOuter = 0;
                    attractive_.ForceMaxAttractive = magnitude;

                    SetForceDescriptorAttractive(attractive_);
                    // Clearing the vortex leaves nothing pushing the hurt player away from the
                    // healer.
                    SetForceDescriptorOther(null);
                }
                else
                {
                    // Restores the constructor's defaults and re-registers the vortex on every
                    // tick where the healing case does not apply.
                    attractive_.DistanceNoAttraction = 30;
                    attractive_.DistanceMaxAttraction = IsPlayerCy() ? 20 : 25;
                    attractive_.DistanceSafeOuter = 8;
                    attractive_.ForceMaxAttractive = 180;

                    SetForceDescriptorAttractive(attractive_);
                    SetForceDescriptorOther(repulsiveVortex_);
                }
            }

            return base.Update(e);
        }
    }
}
