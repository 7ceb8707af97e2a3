/*
 * Counts the challenge as met only when every non-passive cocon in the level is a Base. Passive
 * cocons are ignored, and a level with no cocons counts as completed.
 */
using System.Collections.Generic;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    /// <summary>
    /// 6 - No base left
    /// </summary>
    public class ChallengeNoBaseLost:ChallengePatternCommon
    {
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            List<Cocon> lstCocon = lvlMgr.GetAllCocons();
            foreach (Cocon cocon in lstCocon)
            {
                if (!cocon.IsPassive && cocon.ObjType != Cocon.ObjectType.Base)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// No extra description lines are supplied.
        /// </summary>
        public override string[] AuxilliaryDescription()
        {
            return null;
        }

    }
}
