/*
 * Challenge that counts as completed only when neither player has used their healing power:
 * Player2 must have no TurretHealer uses and Player1 no RejuvenatingAura uses in their weapon
 * usage counters.
 */
using Engine.Framework;
using Color4 = Engine.Imaging.Color4;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeNoHealing : ChallengePatternCommon
    {
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            foreach (var item in lvlMgr.Player2.WeaponUsageCounter)
            {
                // Other powers, or a count of zero, let the loop continue. A power with no entry
                // counts as unused.
                if (item.Key == PowerDefinition.PowerType.TurretHealer)
                {
                    if (item.Value > 0)
                    {
                        return false;
                    }
                }
            }

            foreach (var item in lvlMgr.Player1.WeaponUsageCounter)
            {
                if (item.Key == PowerDefinition.PowerType.RejuvenatingAura)
                {
                    if (item.Value > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override string[] AuxilliaryDescription()
        {
            // No extra description lines for this challenge.
            return null;
        }
    }
}
