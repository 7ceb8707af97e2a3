/*
 * Runs enemy spawning for a level as a three-state machine over an ordered array of wave groups.
 * Initialize stores the level manager, creates the NPCs for every group and for enemy spawn points
 * that name a character pattern, and checks the group count against the level's defensive
 * structures. TriggerWavesGroup advances to the next group. Update then picks the group's waves in
 * turn, waits out each wave's delay in Counting, and spawns it. When no wave is left it returns to
 * WaitForTrigger, where it watches for the group's death. Initialize must run before
 * PrepareSpawners, Update or trigger calls, because those read the stored level manager.
 */
using System;
using System.Collections.Generic;
using GartaLix.ObjectSystem.Weapons;
using Engine;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Math;
using System.Xml.Serialization;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using System.ComponentModel;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.Utils
{
	[SerializableType()]
	[TypeConverter(typeof(EnemiesManagerConverter))]
	public class EnemiesManager
	{
		/// <summary>
		/// WaitForTrigger waits for the next group to be triggered (and for the current one to
		/// die), WaitForDie picks the next wave of the current group, and Counting runs down the
		/// delay before a wave spawns.
		/// </summary>
		public enum ManagerState
		{
			WaitForTrigger,
			WaitForDie,
			Counting,
		}

		[ItemTypes(new Type[] { typeof(WavesGroup) })]
		[DisplayName("Groups")]
		[Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Content")]
		public WavesGroup[] Groups
		{
			get { return groups_; }
			set { groups_ = value; }
		}

        public SingleWave GetCurrentWave()
        {
            return currentWave_;
        }

        public WavesGroup GetCurrentGroup()
        {
            return currentGroup_;
        }

        public ManagerState GetCurrentState()
        {
            return state_;
        }

        private WavesGroup[] groups_;
		
		private LevelManager levelMgr_;
		private ManagerState state_ = ManagerState.WaitForTrigger;

		/// <summary>
		/// Starts at -1 so that the first TriggerWavesGroup call moves it to index 0.
		/// </summary>
		private int currentGroupIndex_ = -1;
		private WavesGroup currentGroup_;
		private SingleWave currentWave_;
		private float delayTimer_;

        /// <summary>
        /// Set once the current group's death has been handled, so the music reset and HUD message
        /// run only once per group; cleared whenever a new wave is picked.
        /// </summary>
        private bool waveFinished_;

        private List<NPCController> standaloneEnemies_ = new List<NPCController>();

		internal int GetNumOfGroups()
		{
			if (groups_ == null) return 0;

			return groups_.Length;
		}

		public void Initialize(LevelManager levelMgr)
		{
			// Stored before the NPC creation below, because CreateStandaloneNpcs reads this field.
			levelMgr_ = levelMgr;

			// NPCs for all groups are created up front with names such as "EnMgr_g0", "EnMgr_g1"
			// from CreateNpcs.
			CreateNpcs(levelMgr.GameWorld, "EnMgr");
            CreateStandaloneNpcs();

			// Outside tutorial and boss levels, each group is expected to match one counted
			// defensive structure; a mismatch is only logged and does not stop initialization.
			int numDefBases = levelMgr.CountDefStructs(false, true, false, true);

            if (groups_ != null && numDefBases != groups_.Length && !levelMgr.TutorialLevel && !levelMgr.BossLevel)
			{
				Console.WriteLine("WARNING: incorrect number of bases: " + (numDefBases) + " (spawn groups: " + groups_.Length + ")");
			}			
		}

		/// <summary>
		/// Asks every wave in every group to choose a spawner from the level manager, so it needs
		/// Initialize to have run first; a failed choice is logged and the loop goes on.
		/// </summary>
		public void PrepareSpawners()
		{
            if(groups_ == null)
            {
                Console.WriteLine("NO ENEMIES GROUPS WERE CREATED!");
                return;
            }

			foreach(WavesGroup group in groups_)
			{
				foreach(SingleWave wave in group.Waves)
				{
					if(!wave.SelectSpawner(levelMgr_))
                    {
                        Console.WriteLine("NO SPAWNER SELECTED");
                    }
				}
			}
		}

        private void CreateStandaloneNpcs()
        {
            List<SpawnPoint> enemyPoints = levelMgr_.FindAllSpawnPointsByType(SpawnPoint.SpawnerType.Enemy);

            // Incremented only after an NPC is actually created, so skipped points leave no gaps
            // in the tags.
            int tag = 0;

            foreach (SpawnPoint point in enemyPoints)
            {
                // Spawn points with no pattern name are not standalone enemies and are skipped
                // silently; unknown or non-character patterns are skipped with a warning.
                if (string.IsNullOrEmpty(point.PatternName)) continue;

                CharacterPattern pattern = GameModel.GetCharacterPattern(point.PatternName, false);
                if (pattern == null)
                {
                    Console.WriteLine("WARNING: unknown pattern: " + point.PatternName);
                    continue;
                }

                PCharacter charPattern = pattern as PCharacter;
                if (charPattern == null)
                {
                    Console.WriteLine("WARNING: pattern: " + point.PatternName + " is not a character.");
                    continue;
                }

                NPCController npc = WaveEntry.CreateOneNpc(levelMgr_.GameWorld, null, charPattern, "standalone_", tag);
                npc.SetPhysicsPosition(point.GameObject.Position);
                npc.SetGameplayState(GameplayStatesUser.GameplayStates.Default);
                tag++;
            }
        }

		public void CreateNpcs(GameWorld world, string prefix)
		{
			if (groups_ == null) return;

			int groupIndex = 0;
			foreach (WavesGroup group in groups_)
			{
				group.CreateNpcs(world, prefix + "_g" + groupIndex);
				groupIndex++;
			}
		}

		/// <summary>
		/// Once every enemy of the current group is dead, resets the music and shows the
		/// wave-defeated message unless only the final group is left. The waveFinished_ flag keeps
		/// this from repeating on later frames.
		/// </summary>
		internal void UpdateWaitForTrigger()
		{
            if (!waveFinished_ && GetCurrentGroup() != null && CheckCurrentGroupAllEnemiesAreDead())
            {
                levelMgr_.MusicMgr.SetMusicType(DynamicMusicManager.MusicType.Default);

                if (!IsFinalGroupComing())
                {
                    levelMgr_.UiWrapper.Hud.ShowMsgWaveDefeated();
                }
                waveFinished_ = true;
            }
		}

        /// <summary>
        /// True when all groups but one are dead; for example, with 4 groups and 3 of them dead the
        /// count 3 equals 4 - 1.
        /// </summary>
        public bool IsFinalGroupComing()
        {
            if (CountDeadGroups() == (groups_.Length - 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Narrows IsFinalGroupComing to the moment the last wave of the current group is counting
        /// down to spawn.
        /// </summary>
        public bool IsFinalWaveComing()
        {
            if (!IsFinalGroupComing()) return false;

            if (currentGroup_ == null) return false;

            if (!currentGroup_.IsFinalWaveLeft()) return false;

            if (GetCurrentState() != ManagerState.Counting) return false;

            return true;
        }

		public void Update(UpdateEventArgs e)
		{
			switch (state_)
			{
                case ManagerState.WaitForTrigger:
                    UpdateWaitForTrigger();
                    break;

				case ManagerState.WaitForDie:
					UpdateWaitForDie(e);
					break;

				case ManagerState.Counting:
					UpdateCounting(e);
					break;

				
			}
		}

		/// <summary>
		/// Each call first lets the current wave's spawner start spawning if it is ready and has
		/// objects left. It then looks for the group's next wave and stops here if that wave must
		/// wait for the current one to die.
		/// </summary>
		private void UpdateWaitForDie(UpdateEventArgs e)
		{
            if (currentGroup_ == null) return;

			SingleWave toSpawn = currentGroup_.FindWaveToSpawn();

            if (currentWave_ != null && currentWave_.SelectedSpawner != null && currentWave_.SelectedSpawner.GetSpawnerState() == EnemySpawner.SpawnerState.Ready && currentWave_.SelectedSpawner.HasObjectsToSpawn())
            {
                currentWave_.SelectedSpawner.SetState(EnemySpawner.SpawnerState.Spawning);
            }
            
            if(toSpawn != null)
            {
                if(toSpawn.WaitForPreviousWaveToDie)
                {
                    if (currentWave_ != null && !currentWave_.AllEnemiesAreDead())
                    {
                        return;
                    }
                }
            }

            // The current group has no waves left to spawn, so control goes back to
            // WaitForTrigger, which watches for the group's death and accepts the next trigger.
            if (toSpawn == null)
            {
                SetState(ManagerState.WaitForTrigger);

                return;
            }



			currentWave_ = toSpawn;
            waveFinished_ = false;

            if (currentWave_.SelectedSpawner != null) currentWave_.SelectedSpawner.SetState(EnemySpawner.SpawnerState.Counting);

			// A wave with no delay spawns in the same frame and the state goes straight back to
			// WaitForDie, skipping Counting.
			if (currentWave_.Delay <= 0f)
			{
				OnCountingFinished(null);
				return;
			}

            SetState(ManagerState.Counting);

			delayTimer_ = currentWave_.Delay;
		}

		private void UpdateCounting(UpdateEventArgs e)
		{
			// With a Delay of 2 and time steps of 0.5, the wave spawns on the fourth update; the
			// leftover (zero or negative) value stays in delayTimer_.
			delayTimer_ -= e.TimeStep;
			if (delayTimer_ > 0f) return;

			OnCountingFinished(null);
		}

		private void OnCountingFinished(IntervalActionEventArgs e)
		{
			currentWave_.SpawnWave();

			SetState(ManagerState.WaitForDie);
		}

		private void SetState(ManagerState state)
		{
			state_ = state;
		}

		/// <summary>
		/// Accepted only in WaitForTrigger; calls arriving in the other states are logged and
		/// ignored.
		/// </summary>
		internal void TriggerWavesGroup(Cocon triggeredBase)
		{
			if (state_ != ManagerState.WaitForTrigger)
			{
				Console.WriteLine("WARNING: TriggerWavesGroup() incorrect state: " + state_);
				return;
			}

			if (groups_.Length == 0) return;

			currentGroupIndex_++;

			// The index keeps growing past the end, so with 3 groups a fourth trigger gives index
			// 3 and leaves no current group.
			if (currentGroupIndex_ > (groups_.Length - 1))
			{
				currentGroup_ = null;

				Console.WriteLine("WARNING: TriggerWavesGroup() No more groups.");

				return;
			}

			currentGroup_ = groups_[currentGroupIndex_];

			SetState(ManagerState.WaitForDie);
		}

        public bool CheckCurrentGroupAllEnemiesAreDead()
        {
            // With no current group there is nothing alive to wait for, so this counts as dead.
            if (currentGroup_ == null) return true;
            return currentGroup_.AllEnemiesAreDead();
        }

        public int CountDeadGroups()
        {
            int res = 0;
            foreach(WavesGroup g in groups_)
            {
                if (g.AllEnemiesAreDead()) res++;
            }
            return res;
        }

        /// <summary>
        /// A group counts as spawned when it has no wave left to spawn.
        /// </summary>
        public int CountSpawnedGroups()
        {
            int res = 0;
            foreach (WavesGroup g in groups_)
            {
                if (g.FindWaveToSpawn() == null) res++;
            }
            return res;
        }

        internal float GetTimeToSpawn()
        {
            return delayTimer_;
        }

        /// <summary>
        /// Returns the first wave, in group and wave order, that still has living enemies, or null
        /// when all are dead.
        /// </summary>
        public SingleWave GetWaveForTrailing()
        {
            foreach (WavesGroup g in groups_)
            {
                foreach (SingleWave wave in g.Waves)
                {
                    if (!wave.AllEnemiesAreDead())
                    {
                        return wave;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first wave, in group and wave order, that has not spawned yet, or null when
        /// all have.
        /// </summary>
        public SingleWave GetWaveForEnemyList()
        {
            foreach (WavesGroup g in groups_)
            {
                foreach (SingleWave wave in g.Waves)
                {
                    if (!wave.AlreadySpawned())
                    {
                        return wave;
                    }
                }
            }
            return null;
        }
    }
}
