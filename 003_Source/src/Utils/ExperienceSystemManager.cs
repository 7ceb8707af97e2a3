/*
 * Converts between total experience and level on a curve where each level costs a linearly growing
 * amount, with the base and increase read from the experience settings. CalculateExpFromLevel sums
 * those costs; CalculateLevelFromExp raises the level while the next threshold is reached, then
 * caps it at MaxExperienceLevel.
 */
using System;
using System.Linq;

using Engine.Math;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;

namespace GartaLix.ObjectSystem.Utils
{
    public class ExperienceSystemManager
    {
        public static Int32 CalculateLevelFromExp(Int32 exp)
        {
            Int32 level = 0;

            // Levels 0 and 1 both need 0 exp, so any exp of at least 0 yields level 1 or more,
            // while negative exp stays at 0. The cap applies only after the loop.
            while (exp >= ExperienceSystemManager.CalculateExpFromLevel(level + 1))
            {
                level++;
            }

            level = Functions.Min(level, GameModel.ConfigRaw.GetExperienceSystemSettings().MaxExperienceLevel);

            return level;
        }

        public static Int32 CalculateExpFromLevel(Int32 level)
        {
            if (level <= 1)
            {
                return 0;
            }
            Int32 expPerLevelIncrease = GameModel.ConfigRaw.GetExperienceSystemSettings().ExpPerLevelIncrease;
            Int32 expPerLevelBase = GameModel.ConfigRaw.GetExperienceSystemSettings().ExpPerLevelBase;
            Int32 expFromLevel = 0;

            // With base 100 and increase 50, level 2 costs 100 and level 3 costs 150, so reaching
            // level 3 needs 250 in total.
            for (Int32 i = 2; i <= level; i++)
            {
                expFromLevel += (i - 2) * expPerLevelIncrease + expPerLevelBase;
            }
            return expFromLevel;
        }

        /// <summary>
        /// Returns the cost of the single step above currentLevel; with the numbers above, level 2
        /// gives 250 − 100 = 150.
        /// </summary>
        public static Int32 CalculateExpToNextLevel(Int32 currentExp, Int32 currentLevel)
        {              
            Int32 oldLevelTotalExp = CalculateExpFromLevel(currentLevel);
            Int32 newLevelTotalExp = CalculateExpFromLevel(currentLevel + 1);

            return newLevelTotalExp - oldLevelTotalExp;
        }

        /// <summary>
        /// Exp earned within the current level, past its threshold.
        /// </summary>
        public static Int32 CalculateExpIncrease(Int32 currentExp, Int32 currentLevel)
        {
            Int32 oldLevelTotalExp = CalculateExpFromLevel(currentLevel);
            Int32 expIncrease = currentExp - oldLevelTotalExp;

            return expIncrease;
        }
    }
}
