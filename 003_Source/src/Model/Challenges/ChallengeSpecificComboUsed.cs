/*
 * Completes a challenge once one combo type has been used at least UsageCount times in the level,
 * reading the count from the level manager's per-combo counter. It also supplies the combo's long
 * display name and the required count as description parameters.
 */
using System.ComponentModel;

using Engine;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeSpecificComboUsed: ChallengePatternCommon
    {
        #region --- Fields ---

        ComboElementsDefinition.ComboType comboType_ = ComboElementsDefinition.ComboType.None;
        int usageCnt_ = 0;

        #endregion

        #region --- Properties ---

        [Category("(2) Challenge Parameters"), DisplayName("Specific Combo Used")]
        public ComboElementsDefinition.ComboType ComboType
        {
            get { return (comboType_); }
            set { comboType_ = value; }
        }

        [Category("(2) Challenge Parameters"), DisplayName("Specific Combo Minimal Usage Counter")]
        public int UsageCount
        {
            get { return (usageCnt_); }
            set { usageCnt_ = value; }
        }

        #endregion

        #region --- Methods ---

        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            // A combo that was never used has no entry in the counter, so it is checked for first.
            // With UsageCount 3, a stored count of 2 fails and 3 or more passes.
            if (lvlMgr.ComboUsageCounter.ContainsKey(ComboType) == false)
            {
                return false;
            }
            if (lvlMgr.ComboUsageCounter[ComboType] < UsageCount)
            {
                return false;
            }
            return true;
        }

        public override string[] AuxilliaryDescription()
        {
            // The string-table key is built from the enum value's name, and the localized name
            // comes before the count.
            string[] parameters =
			{
				Helpers.GetStringtableText("combo_name_long_" + comboType_.ToString()),
                usageCnt_.ToString()
			};
            return parameters;
        }

        #endregion
    }
}
