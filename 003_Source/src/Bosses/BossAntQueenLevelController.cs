/*
 * Sets up the Ant Queen boss fight and ends the level once she is dying or dead. InitBoss creates
 * the queen through BossAntQueen.InitBossAntQueen, builds her legs and head, moves her to the
 * first boss spawn point if the level has one, and hands her the tuning values held in the fields
 * below. Update then polls her every frame.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Bosses
{
	/// <summary>
	/// Boss level with the Ant Queen: spawns her at the boss spawn point and ends the level when she dies.
	/// </summary>
	public class BossAntQueenLevelController : BossLevelController
	{
		private float legStuckTime_ = 2f;
		private float legHpTrigger_ = 0.1f;
		private float headStuckTime_ = 3f;
		private float headHpTrigger_ = 0.1f;
		private float attackDelay_ = 2f;
		private int enemyLimit_ = 10;
		private int singleEnemySpawnLimit_ = 2;

		private List<SpawnPoint> bossSpawnPoints_ = new List<SpawnPoint>();
		private BossAntQueen antQueen_;

		protected override void InitBoss()
		{
			bossSpawnPoints_ = LevelMgr.FindAllSpawnPointsByType(SpawnPoint.SpawnerType.Boss);

			antQueen_ = BossAntQueen.InitBossAntQueen(LevelMgr.GameWorld, "BossAntQueen", "BossAntQueen_GO");
			// If creation fails, antQueen_ stays null and this controller's Update never calls
			// SetLevelFinished.
			if (antQueen_ == null)
			{
				Console.WriteLine("ERROR - BossAntQueenLevelController: the queen could not be created.");
				return;
			}

			antQueen_.InitLegs();
			antQueen_.InitHead();

			// With no boss spawn point in the level, the queen is not moved here.
			if (bossSpawnPoints_.Count > 0)
			{
				antQueen_.SetPhysicsPosition(bossSpawnPoints_[0].GameObject.Position);
			}

			antQueen_.EnemyLimit = enemyLimit_;
			antQueen_.SingleEnemySpawnLimit = singleEnemySpawnLimit_;
			antQueen_.InitTimers(legStuckTime_, legHpTrigger_, headStuckTime_, headHpTrigger_, attackDelay_);
			antQueen_.SetGameplayState(GameplayStatesUser.GameplayStates.Default);
		}

		internal override void Update(UpdateEventArgs e)
		{
			base.Update(e);

			// The IsBossLevelFinished check keeps SetLevelFinished from being called again on
			// later frames.
			if (antQueen_ == null || IsBossLevelFinished)
				return;

			if (antQueen_.IsDyingOrDead)
			{
				SetLevelFinished();
			}
		}
	}
}
