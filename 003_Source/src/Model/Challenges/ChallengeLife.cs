/*
 * Checks whether both players kept their lowest recorded life, as a fraction of maximum life, at
 * or above a configured limit, and reports that limit as a percentage for display.
 */
using ComponentModelExt = System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    /// <summary>
    /// klasa przechowuje parametry wykonania zadania 'zdrowie'
    /// </summary>
    public class ChallengeLife : ChallengePatternCommon
    {
        float playerHPLimit_;

        /// <summary>
        /// uwzględnia wartość maksymalnego HP gracza
        /// Limit w [0,1]
        /// </summary>
        [ComponentModelExt.DisplayName("Player Health Challenge [0,1]")]
        [ComponentModelExt.Category("(2) Challenge Parameters")]        
        public float TimeChallengePlayer1Limit
        {
            get { return playerHPLimit_; }
            set { playerHPLimit_ = value; }
        }

        /// <summary>
        /// This fails as soon as either player's ratio is below the limit. Example: with a limit of
        /// 0.3, a player whose minimum was 40 of 100 (0.4) passes, and one whose minimum was 25 of
        /// 100 (0.25) fails the challenge.
        /// </summary>
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {   bool isCompl = true;

            // sprawdzanie warunkow zadania
            float hpCurPercent1 = lvlMgr.Player1.MinimalLifePoints / lvlMgr.Player1.MaxLifePoints;
            float hpCurPercent2 = lvlMgr.Player2.MinimalLifePoints / lvlMgr.Player2.MaxLifePoints;

            if (
                hpCurPercent1 < playerHPLimit_||
                hpCurPercent2 < playerHPLimit_
                )
            {
                isCompl = false;
            }
            return(isCompl);
        }
        /// <summary>
        /// fill in the parameters data for challenge completion
        /// </summary>
        public override string[] AuxilliaryDescription()
        {   string[] auxDescr = new string[1];
            // A limit of 0.3 is shown as 30.
            float progScore = playerHPLimit_ * 100.0f;

            auxDescr[0] = progScore.ToString();
            return (auxDescr);
        }
    }
}
