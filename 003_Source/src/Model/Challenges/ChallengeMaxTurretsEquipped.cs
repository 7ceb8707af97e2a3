/*
 * Completes the challenge when the number of non-None power type keys in Player2's
 * WeaponUsageCounter is at most MaxTurretsEquipped. For example, keys None, A and B with a limit
 * of 1 count as 2 and fail.
 */
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeMaxTurretsEquipped : ChallengePatternCommon
    {
        private int maxTurretsEquipped_;

        [Category("(2) Challenge Parameters")]
        [DisplayName("Max Turrets Equipped")]
        public int MaxTurretsEquipped { 
            get { return maxTurretsEquipped_; } 
            set { maxTurretsEquipped_ = value;  } 
        }

        public override bool IsChallengeCompleted(LevelManager lvlMgr) {
            int turretsEquipped = 0;
            foreach (var item in lvlMgr.Player2.WeaponUsageCounter) { if (item.Key != PowerDefinition.PowerType.None) { turretsEquipped++; } }
            if (turretsEquipped <= maxTurretsEquipped_) { return true; }
            return false;
        }

        /// <summary>
        /// Returns the limit as the single auxiliary description string.
        /// </summary>
        public override string[] AuxilliaryDescription() {
            string[] returnString = new string[] { maxTurretsEquipped_.ToString() };
            return returnString;
        }
    }
}
