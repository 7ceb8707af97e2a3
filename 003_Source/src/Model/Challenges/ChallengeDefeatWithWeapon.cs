/*
 * Challenge that is completed once the level's kill count for a chosen power type reaches a set
 * number. It also supplies that power's localized name and the number as extra description values.
 */
using System.ComponentModel;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model.Challenges
{

    public class ChallengeDefeatWithWeapon : ChallengePatternCommon {

        [Category("(2) Challenge Parameters")]
        [DisplayName("Specific weapon")]
        public PowerDefinition.PowerType DemandedTurretType {
			get { return  demandedType_; }
			set { demandedType_ = value; }
		}

		[Category("(2) Challenge Parameters")]
		[DisplayName("Defeat counter")]
		public int DefeatCounter {
		get { return  defeatCnt_; }
		set { defeatCnt_ = value; }
		}


		private PowerDefinition.PowerType demandedType_;
		private int defeatCnt_;


		/// <summary>
		/// A power with no entry in the kill counter fails even when DefeatCounter is 0. With
		/// DefeatCounter 5, five kills or more complete the challenge.
		/// </summary>
		public override bool IsChallengeCompleted(LevelManager lvlMgr) 
        {
            if (!lvlMgr.WeaponKillCounter.ContainsKey(demandedType_)) return false;

            if (lvlMgr.WeaponKillCounter[demandedType_] >= defeatCnt_)
            {
                return true;
            }
            else
            {
                return false;
            }   
        }

        /// <summary>
        /// Index 0 holds the string-table text looked up by "power_name_" plus the enum name, and
        /// index 1 holds the required count.
        /// </summary>
        public override string[] AuxilliaryDescription()
        {
            string[] addDescription = new string[2];

            addDescription[0] = Helpers.GetStringtableText("power_name_" + demandedType_);
            addDescription[1] = defeatCnt_.ToString();

            return addDescription;
        }
    }
}
