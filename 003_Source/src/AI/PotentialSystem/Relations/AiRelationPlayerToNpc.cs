/*
 * Steers a source character relative to one target NPC through the potential-field base relation.
 * Each Update chooses which attractive and repulsive force descriptors to hand to the base class.
 * The choice depends on whether the source is hacking, whether the target is immortal, the
 * source's weapon range and its life fraction. Then base.Update runs. The two force objects are
 * created once and reused, so only their fields change from one update to the next.
 */
#region References
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Events;

using Engine.Framework;
#endregion

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Relations
{
    internal class AiRelationPlayerToNpc : AiRelationBase
	{
		#region Attributes

		private NPCController npcSource_;
		private NPCController npcTarget_;

        private bool isPlayerCy_;

		private AiForceAttractive attractive_;
		private AiForceRepulsive repulsive_;

        #endregion

		public AiRelationPlayerToNpc(NPCController npcSource, NPCController npcTarget, PotentialAiLink link) : base(npcSource.AiUser, npcTarget.AiUser, link)
		{
            SetRaycastValidator(true, true, true, 0.5f, 0.2f, 0.25f);
			SetForceUpdateParameters(0.0f, 0.0f, 0.0f); // Switch interval
            
            // True only when the source is the level's first player; that player gets a
            // close-range fallback and a different force layout below.
            isPlayerCy_ = npcSource.LevelMgr.Player1 == npcSource;

            npcSource_ = npcSource;
            npcTarget_ = npcTarget;

			// Built with zeroed parameters; in every branch Update writes the fields it uses
			// before handing a force object to the base class.
			attractive_ = new AiForceAttractive(0.0f, 0.0f, 0.0f, 0.0f);
			repulsive_ = new AiForceRepulsive(0.0f, 0.0f);
		}

		/// <summary>
		/// Returns a constant 1 whatever the range, life or target state.
		/// </summary>
		internal override float GetAttackValue()
		{
			return 1.0f;
		}

		internal override bool Update(UpdateEventArgs e)
		{
            // Hacking takes precedence over every other state: attraction is dropped and only
            // repulsion remains, with zero-force distance 5 and a maximum of 250.
            if (npcSource_.IsHacking())
            {
                SetForceDescriptorAttractive(null);
                repulsive_.DistanceForceZero = 5.0f;
                repulsive_.ForceMaxRepulsive = 250.0f;
                SetForceDescriptorOther(repulsive_);
            }
            else if (npcTarget_.IsImmortal)
            {
                // An immortal target is never approached: this is the same repulsion as when
                // hacking, but its zero-force distance is 10.
                SetForceDescriptorAttractive(null);
                repulsive_.DistanceForceZero = 10.0f;
                repulsive_.ForceMaxRepulsive = 250.0f;
                SetForceDescriptorOther(repulsive_);
            }
            else
            {
                // Fallback range when there is no active primary weapon: 1 for the first player, 9
                // otherwise; an active weapon's effective range replaces it.
                float range = isPlayerCy_ ? 1.0f : 9.0f;
                if (npcSource_.WeaponSlotPrimary != null && npcSource_.WeaponSlotPrimary.GetActiveWeapon() != null)
                {
                    range = npcSource_.WeaponSlotPrimary.GetActiveWeapon().GetEffectiveRange();
                }

				// Maximum attraction is 120 while the life fraction is above the critical
				// threshold and 40 at or below it, so a wounded source is pulled in less strongly.
				float maxAttraction = npcSource_.LifePoints.Value01 > GlobalConfig.LIFE_POINTS_CRITICAL_01 ? 120.0f : 40.0f;

                if (isPlayerCy_)
                {
                    // First player: attraction stops beyond 30 units and peaks at a quarter of the
                    // range; for example, range 8 gives peak distance 2 and safe outer distance 4.
                    attractive_.DistanceNoAttraction = 30.0f;
                    attractive_.DistanceMaxAttraction = 0.25f * range;
                    attractive_.DistanceSafeOuter = 0.5f * range;
                    attractive_.ForceMaxAttractive = maxAttraction;
                    SetForceDescriptorAttractive(attractive_);

                    // A healthy first player gets no repulsion; at critical life, a repulsion of
                    // 100 that reaches zero at half the range is added.
                    if (npcSource_.LifePoints.Value01 > GlobalConfig.LIFE_POINTS_CRITICAL_01)
                    {
                        SetForceDescriptorOther(null);
                    }
                    else
                    {
                        repulsive_.DistanceForceZero = 0.5f * range;
                        repulsive_.ForceMaxRepulsive = 100.0f;
                        SetForceDescriptorOther(repulsive_);
                    }
                }
                else
                {
                    // Other sources are pulled from twice the range, with peak attraction at the
                    // range itself, and repulsion ends at 0.85 of the range, just inside the 0.9
                    // safe band. With range 10: no pull beyond 20, peak at 10, safe outer 9,
                    // repulsion zero at 8.5.
                    attractive_.DistanceNoAttraction = 2.0f * range;
                    attractive_.DistanceMaxAttraction = range;
                    attractive_.DistanceSafeOuter = 0.9f * range;
                    attractive_.ForceMaxAttractive = maxAttraction;
                    repulsive_.DistanceForceZero = 0.85f * range;
                    repulsive_.ForceMaxRepulsive = 250.0f;
                    SetForceDescriptorAttractive(attractive_);
                    SetForceDescriptorOther(repulsive_);
                }
            }
			// Runs the base relation update after the descriptors are set and returns its result
			// unchanged.
			return base.Update(e);
		}
	}
}
