/*
 * Challenge that is completed only if neither Player1 nor Player2 has moved a turret; it supplies
 * no auxiliary description values.
 */
namespace GartaLix.ObjectSystem.Model.Challenges
{
	public class ChallengeNoTurretMoved : ChallengePatternCommon
	{
		#region Challenge Overrides 

		public override bool IsChallengeCompleted(LevelManager lvlMgr)
		{
			if (lvlMgr.Player1.HasMovedTurret || lvlMgr.Player2.HasMovedTurret)
			{
				return false;
			}

			return true;
		}


		#endregion Challenge Overrides 

		public override string[] AuxilliaryDescription()
		{
			return null;
		}
	}
}
