/*
 * Challenge that is met when the total count across player 2's weapon usage counter is no greater
 * than the configured limit. The limit is also returned as the only auxiliary description string.
 */
using System.ComponentModel;
using Engine.Math;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeMaxTurretsBought : ChallengePatternCommon
    {
        int maxTurretsBought_;

        #region settings
        /// <summary>
        /// The editor-facing property reads and writes maxTurretsBought_ directly, with no range
        /// check.
        /// </summary>
        [Category("(2) Challenge Parameters")]
        [DisplayName("Max Turrets To Buy")]
        public int BaseSaveChallengeCnt
        {
            get { return maxTurretsBought_; }
            set { maxTurretsBought_ = value; }
        }
        #endregion

        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            int sum = 0;
            // Adds up the values of every counter entry regardless of key.
            foreach (var entry in lvlMgr.Player2.WeaponUsageCounter)
            {
                sum += entry.Value;

            }
            // Example: with a limit of 3 and counts of 2 and 1, the sum is 3, so the challenge is
            // completed; with a limit of 0 it is met only when every count is 0.
            if (sum <= maxTurretsBought_)
                return true;

            return false;
        }

        public override string[] AuxilliaryDescription()
        {
            string[] ret = new string[] 
            {
                maxTurretsBought_.ToString(),
            };
            return ret;
        }
    }
}
