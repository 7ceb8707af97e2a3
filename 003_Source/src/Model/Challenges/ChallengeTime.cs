/*
 * Challenge that is completed when the level's recorded play time is below a configured limit; the
 * limit is also formatted as a time string for the description.
 */
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model.Challenges
{
	public class ChallengeTime : ChallengePatternCommon
	{
		#region Properties (1) 

		int timeChallengeLimit_;
		[DisplayName("Time Challenge Limit (in seconds)")]
		[Category("(2) Challenge Parameters")]
		public int TimeChallengeLimit
		{
			get { return timeChallengeLimit_; }
			set { timeChallengeLimit_ = value; }
		}

		#endregion Properties 

		#region Challenge Overrides 

		public override bool IsChallengeCompleted(LevelManager lvlMgr)
		{
			// The comparison is strict: with a limit of 300 and a PlayTime of exactly 300, the
			// challenge fails.
			if (lvlMgr.PlayResults.PlayTime < TimeChallengeLimit)
			{
				return true;
			}

			return false;
		}

		#endregion Challenge Overrides 

		public override string[] AuxilliaryDescription()
		{
			string[] ret = new string[] { GartaLix.ObjectSystem.Utils.Helpers.TimeToString(timeChallengeLimit_) };
			return ret;
		}
	}
}
