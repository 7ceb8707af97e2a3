/*
 * Connects an NPC controller to a boss and rebuilds the relation's forces on every Update from the
 * NPC's and the boss's current state, then hands off to the base timers. The constructor disables
 * both raycast tests and sets all force-update factors to zero, so the refill is always 0 and the
 * descriptors refresh on every tick with a positive TimeStep. One attractive instance and one
 * repulsive instance are created once and reused; only their parameters change and whether they
 * are attached.
 */
using Engine.Math;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using Engine.Framework;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    class AiRelationPlayerToBoss : AiRelationBase
    {
        public AiRelationPlayerToBoss(NPCController npcSource, Boss bossTarget, PotentialAiLink link)
            : base(npcSource.AiUser, bossTarget.AiUser, link)
        {
            this.SetRaycastValidator( false, false, false, 0.5f, 0.2f, 0.25f );
            this.SetForceUpdateParameters( 0.0f, 0.0f, 0.0f );

            // This flag is true when the source NPC is the level's Player1, which selects the
            // close-range tuning below.
            this.isPlayerCy_ = npcSource.LevelMgr.Player1 == npcSource;

            this.npcSource_ = npcSource;
            this.bossTarget_ = bossTarget;

            this.attractive_ = new AiForceAttractive( 0.0f, 0.0f, 0.0f, 0.0f );
            this.repulsive_ = new AiForceRepulsive( 0.0f, 0.0f );
        }

        private NPCController npcSource_;
        private Boss bossTarget_;

        private AiForceAttractive attractive_;
        private AiForceRepulsive repulsive_;

        private bool isPlayerCy_;

        /// <summary>
        /// Marks this relation as worth attacking, where the base relation returns 0.
        /// </summary>
        internal override float GetAttackValue()
        {
            return 1.0f;
        }

        internal override bool Update(UpdateEventArgs e)
        {
            // While the NPC is hacking, or the boss cannot be hit, attraction is dropped. A strong
            // repulsion that is 250 at its peak and zero at distance 5 keeps the NPC away.
            if ( this.npcSource_.IsHacking() || this.bossTarget_.IsImmortal || !this.bossTarget_.IsEnabledForWeapons() )
            {
                this.SetForceDescriptorAttractive( null );

                this.repulsive_.DistanceForceZero = 5.0f;
                this.repulsive_.ForceMaxRepulsive = 250.0f;
                this.SetForceDescriptorOther( this.repulsive_ );
            }
            else
            {
                // The default range is 1 for Player1 and 9 otherwise. An active primary weapon
                // replaces it with that weapon's effective range.
                float range = this.isPlayerCy_ ? 1.0f : 9.0f;
                if ( this.npcSource_.WeaponSlotPrimary != null && this.npcSource_.WeaponSlotPrimary.GetActiveWeapon() != null )
                {
                    range = this.npcSource_.WeaponSlotPrimary.GetActiveWeapon().GetEffectiveRange();
                }

                // Above the critical life fraction the pull is 180; at or below it the pull drops
                // to 60.
                float maxAttract = this.npcSource_.LifePoints.Value01 > GlobalConfig.LIFE_POINTS_CRITICAL_01 ? 180.0f : 60.0f;

                if ( this.isPlayerCy_ )
                {
                    // With a range of 8, attraction peaks at distance 2 and the safe outer
                    // distance is 4. Attraction stops beyond 30.
                    this.attractive_.DistanceNoAttraction = 30.0f;
                    this.attractive_.DistanceMaxAttraction = 0.25f * range;
                    this.attractive_.DistanceSafeOuter = 0.5f * range;
                    this.attractive_.ForceMaxAttractive = maxAttract;

                    this.SetForceDescriptorAttractive( this.attractive_ );

                    if ( this.npcSource_.LifePoints.Value01 > GlobalConfig.LIFE_POINTS_CRITICAL_01 )
                    {
                        this.SetForceDescriptorOther( null );
                    }
                    else
                    {
                        // Only at critical life does Player1 also get a repulsion of 100 that
                        // fades to zero at half the range.
                        this.repulsive_.DistanceForceZero = 0.5f * range;
                        this.repulsive_.ForceMaxRepulsive = 100.0f;
                        this.SetForceDescriptorOther( this.repulsive_ );
                    }
                }
                else
                {
                    // For other NPCs with a range of 8, attraction peaks at 8, stops at 16, and
                    // uses 7.2 as the safe outer distance. A repulsion of 250 that reaches zero at
                    // 6.8 keeps them just inside weapon range.
                    this.attractive_.DistanceNoAttraction = 2.0f * range;
                    this.attractive_.DistanceMaxAttraction = range;
                    this.attractive_.DistanceSafeOuter = 0.9f * range;
                    this.attractive_.ForceMaxAttractive = maxAttract;
                    this.repulsive_.DistanceForceZero = 0.85f * range;
                    this.repulsive_.ForceMaxRepulsive = 250.0f;

                    this.SetForceDescriptorAttractive( this.attractive_ );
                    this.SetForceDescriptorOther( this.repulsive_ );
                }
            }


            // The base applies the descriptors' refresh timers. With raycasting disabled in the
            // constructor, no movement obstacle is detected here.
            return base.Update( e );
        }
    }
}
