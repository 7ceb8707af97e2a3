/*
 * Links one NPC to another in the potential-field AI and rebuilds its force descriptors on every
 * update before handing off to the base relation. A source with the Shaman profile is pulled hard
 * toward a target whose life is below the fatigued threshold, with no repulsion. Any other pair
 * gets a short-range attraction and a close-range push apart. The two force objects are fields
 * that are reused and re-registered on each update.
 */
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationNpcToNpc : AiRelationBase
    {
        AiForceAttractive attractive_ = new AiForceAttractive(0,0,0,0);
        AiForceRepulsive repulsive_ = new AiForceRepulsive(0,0);
        NPCController npcSource_;
        NPCController npcTarget_;

        public AiRelationNpcToNpc(NPCController npcSource, NPCController npcTarget, PotentialAiLink link)
            : base(npcSource.AiUser, npcTarget.AiUser, link)
        {
            npcSource_ = npcSource;
            npcTarget_ = npcTarget;

            SetForceDescriptorAttractive(new AiForceAttractive(15, 7, 5, 3));
            SetForceDescriptorOther(new AiForceRepulsive(2.5f, 60));
        }

        internal override float GetAttackValue()
        {
            return 1;
        }

        internal override bool Update(Engine.Framework.UpdateEventArgs e)
        {
            if (this.npcSource_.AiProfile == AiProfile.Shaman
                && this.npcTarget_.LifePoints.Value01 < GlobalConfig.LIFE_POINTS_FATIGUED_01)
            {
                // Below the critical threshold the pull doubles, 500 instead of 250.
                float attractorScale = this.npcTarget_.LifePoints.Value01 < GlobalConfig.LIFE_POINTS_CRITICAL_01 ? 500 : 250;
                attractive_.DistanceNoAttraction = 200;
                attractive_.DistanceMaxAttraction = 0;
                attractive_.DistanceSafeOuter = 0; 
                attractive_.ForceMaxAttractive = attractorScale; ;

                repulsive_.DistanceForceZero = 0;
                repulsive_.ForceMaxRepulsive = 0;
            }
            else
            {
                // The default spacing is written again on every update, so a target that heals
                // back above the fatigued threshold leaves the Shaman branch on the next update.
                attractive_.DistanceNoAttraction = 15;
                attractive_.DistanceMaxAttraction = 8;
                attractive_.DistanceSafeOuter = 5;
                attractive_.ForceMaxAttractive = 3;
                
                repulsive_.DistanceForceZero = 2.5f;
                repulsive_.ForceMaxRepulsive = 60;
            }
            
            SetForceDescriptorAttractive(attractive_);
            SetForceDescriptorOther(repulsive_);
            return base.Update(e);
        }
    }
}
