/*
 * A challenge that is completed while the total of Player1's weapon usage counts stays at or under
 * a configured limit; that limit is also the single value offered for the description text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using Engine;
using GartaLix.ObjectSystem.Model.Patterns;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeMaxPowersBought : ChallengePatternCommon
    {
        int baseSaved_;
        [DisplayName("Max Powers To Buy")]
        [Category("(2) Challenge Parameters")]
        public int BaseSaveChallengeCnt
        {
            get { return baseSaved_; }
            set { baseSaved_ = value; }
        }

        /// <summary>
        /// Sums every entry: counts 2 and 1 give 3, which passes with a limit of 3 but fails with a
        /// limit of 2. Only Player1 is counted.
        /// </summary>
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            int count = 0;
            foreach(KeyValuePair<PowerDefinition.PowerType, int> kvp in lvlMgr.Player1.WeaponUsageCounter)
            {
                count += kvp.Value;
            }
            if( count <= baseSaved_ )
                return true;

            return false;

        }
                
        public override string[] AuxilliaryDescription()
        {
            string[] result = new string[1];
            result[0] = baseSaved_.ToString();
            return result;
        }
    }
}
