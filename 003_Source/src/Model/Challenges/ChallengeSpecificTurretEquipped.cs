/*
 * Completes a challenge when Player2's weapon usage counter holds an entry for the demanded turret
 * type. It also supplies that turret's localized power name as the single description parameter.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeSpecificTurretEquipped: ChallengePatternCommon
    {
        #region --- Fields ---

        PowerDefinition.PowerType demandedType_ = PowerDefinition.PowerType.None;
        
        #endregion

        #region --- Properties ---

        [Category("(2) Challenge Parameters"), DisplayName("Specific Turret Equipped")]
        public PowerDefinition.PowerType DemandedTurretType
        {
            get { return (demandedType_); }
            set { demandedType_ = value; }
        }

        #endregion

        #region --- Methods ---

        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            // Only the presence of the key is tested. The stored usage number is never read, so an
            // entry whose value is 0 still completes the challenge.
            foreach (KeyValuePair<PowerDefinition.PowerType, int> t in lvlMgr.Player2.WeaponUsageCounter)
            {
                if (t.Key == demandedType_)
                {
                    return true;
                }
            }
            return false;
        }

        public override string[] AuxilliaryDescription()
        {
            string[] parameters =
			{
				Helpers.GetStringtableText("power_name_" + demandedType_.ToString())
			};
            return parameters;
        }

        #endregion
    }
}
