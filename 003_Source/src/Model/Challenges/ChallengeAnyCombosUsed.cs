using System.Collections.Generic;
using ComponentModelExt = System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    /// <summary>
    /// any combo using count (number of uses)
    /// summarized using by all players combos
    /// </summary>
    public class ChallengeAnyCombosUsed : ChallengePatternCommon
    {
        int usageCnt_;

        /// <summary>
        /// field to store used combos counter threshold
        /// </summary>
        [ComponentModelExt.Category("(2) Challenge Parameters")]
        [ComponentModelExt.DisplayName("Any Combo Minimal Usage Counter")]
        public int UsageCount
        {
            get { return usageCnt_; }
            set { usageCnt_ = value; }
        }

        /// <summary>
        /// Usage is summed over all combo types. The challenge is completed when the total is at
        /// least UsageCount, so 3 and 2 uses against a threshold of 5 pass. An empty counter gives
        /// 0, which passes only with a threshold of 0 or below.
        /// </summary>
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {   int comboUsage = 0;

            // sprawdzanie warunkow zadania
            foreach (KeyValuePair <ComboElementsDefinition.ComboType, int> kvPair in lvlMgr.ComboUsageCounter)
                comboUsage += kvPair.Value;

            if (comboUsage < usageCnt_)       return(false);

            return (true);
        }
        /// <summary>
        /// fill in the parameters data for challenge completion
        /// </summary>
        public override string[] AuxilliaryDescription()
        {   string[] auxDescr = new string[1];

            // The threshold is the only parameter shown in the description.
            auxDescr[0] = UsageCount.ToString();
            return(auxDescr);
        }
    }
}
