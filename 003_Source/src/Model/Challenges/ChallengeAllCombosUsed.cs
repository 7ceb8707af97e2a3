/*
 * A challenge that counts as completed once every combo type tracked in the level's
 * ComboUsageCounter has been used at least once.
 */
using System.Collections.Generic;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;
using Engine.Math;
using Engine;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.Model.Patterns;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeAllCombosUsed : ChallengePatternCommon
    {
        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            bool result = true;
            // Stops at the first count below 1; an empty counter yields true.
            foreach (KeyValuePair<ComboElementsDefinition.ComboType, int> kvp in lvlMgr.ComboUsageCounter)
            {
                if (kvp.Value < 1)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
                    
        /// <summary>
        /// There are no parameters to show, so it returns null instead of an array.
        /// </summary>
        public override string[] AuxilliaryDescription()
        {
            return null;
        }
    }
}
