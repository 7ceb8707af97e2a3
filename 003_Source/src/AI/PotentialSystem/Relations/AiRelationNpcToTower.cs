using System;
using System.Linq;
using Engine.Framework;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationNpcToTower : AiRelationBase
    {
        private NPCController npcSource_;
        private MobileTower towerTarget_;


        /// <summary>
        /// Hostile towers are those whose zombie status differs from the NPC's. Against them,
        /// ranged profiles hold near their weapon range and are repelled inside 0.6 of it, while
        /// others get only a weak swirl within 0.2. Same-side towers push away inside 2 with a
        /// strong sideways turn.
        /// </summary>
        public AiRelationNpcToTower(NPCController npcSource, MobileTower towerTarget, PotentialAiLink link)
            : base(npcSource.AiUser, towerTarget.AiUser, link)
        {
            // The NPC must have an active primary weapon when the relation is built.
            float weaponRange = npcSource.WeaponSlotPrimary.GetActiveWeapon().GetEffectiveRange();
            this.npcSource_ = npcSource;
            this.towerTarget_ = towerTarget;

            if(npcSource.IsZombie != towerTarget.IsZombie)
            {
                if (npcSource.AiProfile == AiProfile.Artillery || npcSource.AiProfile == AiProfile.Shooter)
                {
                    SetForceDescriptorAttractive(new AiForceAttractive(2.0f * weaponRange, 0.8f * weaponRange, 0.8f * weaponRange, 100.0f)); //Range them before attacking the Tower from the center areas of the white trails.
                    SetForceDescriptorOther(new AiForceRepulsive(0.6f * weaponRange, 800.0f)); //Don't get too close to the Tower since towers will just kill them
                }
                else
                {
                    SetForceDescriptorAttractive(null);
                    SetForceDescriptorOther(new AiForceRepulsiveVortex(1.00f/5, 50.0f, 0.2f)); //A bit of repulstion from the tower.
                }
            }
            else
            {
                SetForceDescriptorAttractive(null);
                SetForceDescriptorOther(new AiForceRepulsiveVortex(10.0f/5, 100.0f, 0.8f)); //Stay away from the same faction Tower for social distancing purposes.
            }
        }

        internal override float GetAttackValue()
        {
            return 1.0f;
        }

        internal override bool Update(UpdateEventArgs e)
        {
            // Ray checks run only against a hostile tower in the Default state. Otherwise they are
            // turned off, which also clears old obstacle flags. This is done before base.Update so
            // the current step already uses it.
            if (towerTarget_.GetGameplayState() == GameplayStatesUser.GameplayStates.Default && towerTarget_.IsZombie != npcSource_.IsZombie)
            {
                //Change signs based on desired effect
                SetRaycastValidator(true, true, false, 1.0f, 0.2f, 0.25f);
            }
            else
            {
                SetRaycastValidator(false, false, false, 0, 0, 0);
            }

            return base.Update(e);
        }
    }
}
