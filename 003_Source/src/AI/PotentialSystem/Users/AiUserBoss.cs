/*
 * Adapts the potential-field AI user to a boss. Attack targeting scores both players and towers
 * and ignores NPCs. Weapon choice, attack permission and aim point are deferred to the boss
 * wrapper when one is present.
 */
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponSlots;

namespace GartaLix.ObjectSystem.AI.PotentialSystem.Users
{
	public class AiUserBoss : AiUserComponent
	{
		internal Boss GetBossWrapper()
		{
			return Wrapper as Boss;
		}

		public AiUserBoss(Boss wrapper)
			: base(wrapper)
		{
			targetSelectorForAttack_ = new TargetsSelector(Relations);

			targetSelectorForAttack_.SetWeightsSetForAttack(new TargetsSelector.WeightsSetForAttack(maxValuableDistance : 10, weightDistance : 0.42f, weightAngle : 0.28f, weightHealth : 0.30f, weightPromotion : 0.1f));

			// Players and towers weigh 1 and NPCs 0, so only players and towers score as attack
			// targets.
			targetSelectorForAttack_.SetWeightsSetByType(new TargetsSelector.WeightsSetByType(weightPlayer1: 1, weightPlayer2: 1.0f,
				weightNpc: 0, weightTower: 1.0f, 0.0f, 0.0f));
		}

		public override WeaponSlot GetWeaponSlotPrimaryForAi()
		{
			Boss b = GetBossWrapper();
			if (b != null)
				return b.GetWeaponSlotWithMaxRange();
			return null;
		}

		/// <summary>
		/// An attack needs the boss's own permission and then the base checks; with no boss wrapper
		/// there is no attack.
		/// </summary>
		protected override bool IsAbleToAttack()
		{
			Boss b = GetBossWrapper();
			if (b == null)
				return false;

			if (!b.CanAttack())
				return false;

			return base.IsAbleToAttack();
		}

		protected override Vector3 GetShootingTargetPositionForAi(TargetDescriptor bestWeaponTarget)
		{
			// The boss's own best target takes priority and the weapon's target comes next; the
			// base position is the fallback when that chain reaches a null.
			Boss b = GetBossWrapper();
			if (b != null && b.BestTarget != null)
				return b.BestTarget.GameObject.Position;

			if (bestWeaponTarget == null || bestWeaponTarget.Target == null || bestWeaponTarget.Target.GameObject == null)
				return base.GetShootingTargetPositionForAi(bestWeaponTarget);

			return bestWeaponTarget.Target.GameObject.Position;
		}

	}
}
