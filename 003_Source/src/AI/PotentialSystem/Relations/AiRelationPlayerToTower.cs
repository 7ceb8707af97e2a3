/*
 * Decides how an NPC moves toward or away from a mobile tower. The three descriptor objects are
 * allocated once, and their fields are rewritten on every Update before being handed to the base
 * relation, whose update runs last. A living tower attracts only when it is in Default state with
 * a weapon that can target friendly units, with a strength chosen from the NPC's life fraction;
 * otherwise it pushes away with a vortex. A zombie tower sets attraction and repulsion from the
 * NPC's weapon damage range, tuned separately for the level's Player1 and for other NPCs.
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
    class AiRelationPlayerToTower : AiRelationBase
    {
        NPCController npcSource_;
        MobileTower towerTarget_;
        bool isPlayerCy_;
        AiForceAttractive attractive_;
        AiForceRepulsive repulsive_;
        AiForceRepulsiveVortex repulsiveVortex_;

        #region c'tor and public methods

        public AiRelationPlayerToTower(NPCController npcSource, MobileTower towerTarget, PotentialAiLink link)
            : base(npcSource.AiUser, towerTarget.AiUser, link)
        {
            SetRaycastValidator(true, false, false, 0.5f, 0.1f, 0.15f);
            SetForceUpdateParameters(0f, 0f, 0f);

            npcSource_ = npcSource;
            towerTarget_ = towerTarget;
            // Fixed at construction: true only when this NPC is the level's Player1.
            isPlayerCy_ = npcSource.LevelMgr.Player1 == npcSource;

            // Placeholder values; Update overwrites every field it uses before these descriptors
            // are set.
            attractive_ = new AiForceAttractive(0, 0, 0, 0);
            repulsive_ = new AiForceRepulsive(0, 0);
            repulsiveVortex_ = new AiForceRepulsiveVortex(0, 0, 0);
        }

        /// <summary>
        /// 1.0f is the max threat.
        /// You should not target a target with a 0 threat value.
        /// </summary>
        internal override float GetAttackValue()
        {
            return 1f;
        }

        internal override bool Update(UpdateEventArgs e)
        {
            if (!towerTarget_.IsZombie)
            {
                #region the tower is a player tower

                // The initial 100 is always replaced by one of the three branches below.
                float maxForce = 100f;

                // The critical threshold is tested first, so a life fraction below it gets 1000. A
                // fraction at or above the fatigued threshold gets ForceMaxAttractive 0.
                if (npcSource_.LifePoints.Value01 < GlobalConfig.LIFE_POINTS_CRITICAL_01)
                {   // high priority to regeneration
                    maxForce = 1000;
                }
                else if (npcSource_.LifePoints.Value01 < GlobalConfig.LIFE_POINTS_FATIGUED_01)
                {   // most priority to regeneration
                    maxForce = 10;
                }
                else
                {
                    maxForce = 0;
                }

                // The same attractive descriptor carries either the regeneration pull here or the
                // zombie-tower settings below, because every field is rewritten first.
                if (towerTarget_.GetGameplayState() == GameplayStatesUser.GameplayStates.Default && towerTarget_.WeaponSlotPrimary.GetActiveWeapon().Pattern.CanTargetFriendlyUnits)
                {
                    attractive_.DistanceNoAttraction = 75;
                    attractive_.DistanceMaxAttraction = 1;
                    attractive_.DistanceSafeOuter = 2;
                    attractive_.ForceMaxAttractive = maxForce;
                    SetForceDescriptorAttractive(attractive_);
                    SetForceDescriptorOther(null);
                }
                else
                {
                    repulsiveVortex_.DistanceForceZero = 0.4f;
                    repulsiveVortex_.ForceMaxRepulsive = 250;
                    repulsiveVortex_.SideEffect = 0.65f;

                    SetForceDescriptorAttractive(null);
                    SetForceDescriptorOther(repulsiveVortex_);
                }

                #endregion
            }
            else
            {   // zombie tower

                // Used as the fallback range when the NPC has no primary slot or active weapon: 1
                // for Player1, 9 for others.
                float isPlayerCyFactor = isPlayerCy_ ? 1 : 9;

                float range;    // in meters
                if (npcSource_.WeaponSlotPrimary == null || npcSource_.WeaponSlotPrimary.GetActiveWeapon() == null)
                {
                    range = isPlayerCyFactor;
                }
                else
                {
                    range = npcSource_.WeaponSlotPrimary.GetActiveWeapon().Pattern.DamageRange;
                }
                // A life fraction exactly at the critical threshold counts as low and gets 50.
                float maxForce = npcSource_.LifePoints.Value01 > GlobalConfig.LIFE_POINTS_CRITICAL_01 ? 150 : 50;

                if (isPlayerCy_)
                {
                    attractive_.DistanceNoAttraction = 40;
                    attractive_.DistanceMaxAttraction = 0;
                    attractive_.DistanceSafeOuter = 0;
                    attractive_.ForceMaxAttractive = maxForce;

                    repulsive_.DistanceForceZero = 0.5f * range;
                    repulsive_.ForceMaxRepulsive = 50;

                    SetForceDescriptorAttractive(attractive_);
                    SetForceDescriptorOther(repulsive_);
                }
                else
                {   // npc 
                    // Example: damage range 10 gives DistanceNoAttraction 20,
                    // DistanceMaxAttraction 10, DistanceSafeOuter 9, then DistanceForceZero 8.5
                    // with force 250.
                    attractive_.DistanceNoAttraction = 2 * range;
                    attractive_.DistanceMaxAttraction = range;
                    attractive_.DistanceSafeOuter = 0.9f * range;
                    attractive_.ForceMaxAttractive = maxForce;

                    repulsive_.DistanceForceZero = 0.85f * range;
                    repulsive_.ForceMaxRepulsive = 250;

                    SetForceDescriptorAttractive(attractive_);
                    SetForceDescriptorOther(repulsive_);
                }
            }

            // Here the base update runs after the descriptors are chosen, and its result decides
            // whether the relation is kept.
            return base.Update(e);
        }

        #endregion
    }
}
