using Engine.Framework;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.Model
{
	/// <summary>
	/// Results are merged across games: scores keep the best value and challenges stay true once
	/// set, while frag and damage figures are replaced by the last filled game.
	/// </summary>
	[SerializableType]
	/// <summary>
	/// Stores information about the results for a single map.
	/// </summary>
	public class MapInfo
	{
		private string mapDefName_ = "";   //Filename, for content load.

		public MapInfo()
		{
		}

		/// <summary>
		/// Every field is copied one by one, so a field added to this class must also be copied
		/// here or copies will silently keep its default.
		/// </summary>
		public MapInfo CreateCopy()
		{
			MapInfo mapInfo = new MapInfo();

			mapInfo.mapDefName_ = this.mapDefName_;
			mapInfo.completeCounter_ = this.completeCounter_;
			mapInfo.playTime_ = this.playTime_;

			mapInfo.towersFragsCounter_ = this.towersFragsCounter_;
			mapInfo.towersDamageGiven_ = this.towersDamageGiven_;
			mapInfo.towersDamageAbsorbed_ = this.towersDamageAbsorbed_;

			mapInfo.player1FragsCounter_ = this.player1FragsCounter_;
			mapInfo.player1DamageGiven_ = this.player1DamageGiven_;
			mapInfo.player1DamageAbsorbed_ = this.player1DamageAbsorbed_;

			mapInfo.player2FragsCounter_ = this.player2FragsCounter_;
			mapInfo.player2DamageGiven_ = this.player2DamageGiven_;
			mapInfo.player2DamageAbsorbed_ = this.player2DamageAbsorbed_;

			mapInfo.player1Score_ = this.player1Score_;
			mapInfo.player2Score_ = this.player2Score_;
			mapInfo.scoreStars_ = this.scoreStars_;

			mapInfo.challenge1Completed_ = this.challenge1Completed_;
			mapInfo.challenge2Completed_ = this.challenge2Completed_;
			mapInfo.challenge3Completed_ = this.challenge3Completed_;

			return mapInfo;
		}

		/// <summary>
		/// Level.DefinitionName
		/// </summary>
		public string MapDefName
		{
			get { return mapDefName_; }
			set { mapDefName_=value; }
		}

		/// <summary>
		/// Tells whether the map has been completed.
		/// </summary>
		public bool IsCompleted
		{
			// Derived from the counter, so zero or a negative count both mean not completed.
			get { return (CompleteCounter > 0); }
		}

		private int completeCounter_ = 0;
		/// <summary>
		/// Tells how many times the map has been completed.
		/// </summary>
		public int CompleteCounter
		{
			get { return completeCounter_; }
			set { completeCounter_ = value; }
		}

		private float playTime_ = 0;
		/// <summary>
		/// The total play time spent on the map.
		/// </summary>
		public float PlayTime
		{
			get { return playTime_; }
			set { playTime_ = value; }
		}

		private int towersFragsCounter_ = 0;
		private float towersDamageGiven_ = 0;
		private float towersDamageAbsorbed_ = 0;
		#region OnExit player's result
		private int player1FragsCounter_ = 0;
		private float player1DamageGiven_ = 0;
		private float player1DamageAbsorbed_ = 0;
		private int player2FragsCounter_ = 0;
		private float player2DamageGiven_ = 0;
		private float player2DamageAbsorbed_ = 0;
		#endregion

		private int player1Score_ = 0;
		/// <summary>
		/// Integer that represents the player's best score for this map.
		/// </summary>
		public int Player1Score
		{
			get { return player1Score_; }
			set { player1Score_ = value; }
		}

		private int player2Score_ = 0;
		/// <summary>
		/// Integer that represents the player's best score for this map.
		/// </summary>
		public int Player2Score
		{
			get { return player2Score_; }
			set { player2Score_ = value; }
		}

		private int scoreStars_ = 0;
		/// <summary>
		/// The number of stars the player will get for this challenge.
		/// </summary>
		public int ScoreStars
		{
			get { return scoreStars_; }
			set { scoreStars_ = value; }
		}

		private bool challenge1Completed_ = false;
		/// <summary>
		/// Tells whether a challenge was completed in a map.
		/// </summary>
		public bool Challenge1Completed
		{
			get { return challenge1Completed_; }
			set { challenge1Completed_ = value; }
		}

		private bool challenge2Completed_ = false;
		/// <summary>
		/// Tells whether a challenge was completed in a map.
		/// </summary>
		public bool Challenge2Completed
		{
			get { return challenge2Completed_; }
			set { challenge2Completed_ = value; }
		}

		private bool challenge3Completed_ = false;
		/// <summary>
		/// Tells whether a challenge was completed in a map.
		/// </summary>
		public bool Challenge3Completed
		{
			get { return challenge3Completed_; }
			set { challenge3Completed_ = value; }
		}


		/// <summary>
		/// Gets all the information stored in this world, before it will be disposed.
		/// </summary>
		/// <param name="world"></param>
		public void FillResults(GameWorld world)
		{
			
			// Get a reference to the level manager
			LevelManager levelMan = world.Components.TryGetItemOfType<LevelManager>();

			// The out arguments write straight into the fields, so tower figures always hold this
			// world's values and never accumulate.
			LevelManager.CalculateDamageHistoryForTowers(world, out towersFragsCounter_, out towersDamageGiven_, out towersDamageAbsorbed_);

			// levelMan is used without a null check, so the world must hold a LevelManager. A
			// missing player leaves that slot's frag and damage values from the previous fill in
			// place rather than zeroing them.
			if (levelMan.Player1 != null)
			{
				player1FragsCounter_ = levelMan.Player1.FragsCounter;
				player1DamageGiven_ = levelMan.Player1.DamageGiven;
				player1DamageAbsorbed_ = levelMan.Player1.DamageAbsorbed;

				// Only a strictly higher score replaces the stored one, e.g. stored 120 and new 90
				// keeps 120.
				if (levelMan.Player1.Score > player1Score_)
				{
					player1Score_ = levelMan.Player1.Score;
				}
			}

			if (levelMan.Player2 != null)
			{
				player2FragsCounter_ = levelMan.Player2.FragsCounter;
				player2DamageGiven_ = levelMan.Player2.DamageGiven;
				player2DamageAbsorbed_ = levelMan.Player2.DamageAbsorbed;

				if (levelMan.Player2.Score > player2Score_)
				{
					player2Score_ = levelMan.Player2.Score;
				}
			}

			// Challenges
			// Save only true values. If we already have a true value from a previous game stay with it.
			if (levelMan.ChallengesUnlocked[0] == true)
			{
				// Indexes 0 to 2 are read, so ChallengesUnlocked must hold at least three entries.
				Challenge1Completed = true;
			}
			if (levelMan.ChallengesUnlocked[1] == true)
			{
				Challenge2Completed = true;
			}
			if (levelMan.ChallengesUnlocked[2] == true)
			{
				Challenge3Completed = true;
			}
		}

		/// <summary>
		/// Gets the number of Brain points to be awarded after finishing the mission.
		/// </summary>
		/// <returns></returns>
		public int AwardBrainPointsTotal()
		{
			// The award is a fixed 6 and does not depend on any stored result.
			return (6);
		}

	}
}
