/*
 * Two level challenges, each checked against the level manager. One passes only if neither player
 * has used a boost. The other passes while the count of lost player turrets stays within a
 * configured limit, and it returns that limit as the text for its description.
 */
using System.ComponentModel;


namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeNoBoostUse : ChallengePatternCommon
    {
        /// <summary>
        /// Requires both Player1 and Player2 to be non-null; a boost by either player fails the
        /// challenge.
        /// </summary>
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            NPCController pl1 = lvlMgr.Player1;
            NPCController pl2 = lvlMgr.Player2;

            if (pl1.HasUsedBoost || pl2.HasUsedBoost)
            {
                return false;
            }
            return true;
        }

        public override string[] AuxilliaryDescription()
        {
            return null;
        }
    }

    public class ChallengeMaxTurretsLost : ChallengePatternCommon
    {
        private int turretsLostCnt_ = 0;

        [DisplayName("Max Turrets Lost")]
        [Category("(2) Challenge Parameters")]
        public int TurretsLost
        {
            get
            {
                return turretsLostCnt_;
            }
            set
            {
                turretsLostCnt_ = value;
            }
        }

        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            // The limit is inclusive: with TurretsLost set to 2, losing 2 turrets still completes
            // the challenge, but losing 3 fails it.
            if (lvlMgr.PlayerTurretsKilled > TurretsLost)
            {
                return false;
            }
            return true;
        }

        public override string[] AuxilliaryDescription()
        {
            // A single entry holding the limit as text, for insertion into the challenge
            // description.
            string[] desc = new string[1];
            desc[0] = turretsLostCnt_.ToString();
            return desc;
        }
    }

}
