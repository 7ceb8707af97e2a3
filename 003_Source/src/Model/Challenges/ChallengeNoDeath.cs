/*
 * Challenge that is completed only if, for both Player1 and Player2, MinimalLifePoints divided by
 * MaxLifePoints stays above zero; a result of zero or less for either player fails it.
 */
namespace GartaLix.ObjectSystem.Model.Challenges
{
	public class ChallengeNoDeath : ChallengePatternCommon
	{
		#region Challenge Overrides 

		public override bool IsChallengeCompleted(LevelManager lvlMgr)
		{
			bool ret = true;

			var _energyLossP1 = lvlMgr.Player1.MinimalLifePoints / lvlMgr.Player1.MaxLifePoints;
			if (_energyLossP1 <= 0) ret = false;

			var _energyLossP2 = lvlMgr.Player2.MinimalLifePoints / lvlMgr.Player2.MaxLifePoints;
			if (_energyLossP2 <= 0) ret = false;

			return ret;
		}


		#endregion Challenge Overrides 

		public override string[] AuxilliaryDescription()
		{
			// No extra description values.
			return null;
		}
	}
}
