/*
 * Describes one part of an enemy wave: a character pattern name and how many NPCs of it to make.
 * CreateNpcs looks up the pattern, creates Count NPCs and keeps them in a list. SpawnWaveEntry
 * later hands those NPCs to an EnemySpawner, once only. AllEnemiesAreDead reports whether every
 * kept NPC is dead, so the calls are meant to run as create, then spawn, then check for deaths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Input;
using Engine.Framework;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;

namespace GartaLix.ObjectSystem.Model
{
    [SerializableType]
    [TypeConverter(typeof(GartaLix.ObjectSystem.Model.WaveEntryConverter))]
    public class WaveEntry
    {
		//================================================================================
		//################################################################################
        #region Serializable members
        //----------------------------------------
        string patternName_ = "";
        [DisplayName("Pattern name")]
        [Category("Data")]
        public string PatternName
        {
            get { return patternName_; }
            set { patternName_ = value; }
        }
        //----------------------------------------
        int count_ = 0;
        [Category("Data")]
        [DisplayName("Count")]
        public int Count
        {
            get { return count_; }
            set { count_ = value; }
        }
        #endregion

        //================================================================================
        //--------------------------------------------------------------------------------
		List<NPCController> createdEnemies_ = new List<NPCController>();
        //--------------------------------------------------------------------------------
        public void CreateNpcs(GameWorld world, InventoryOwner invOwner, string prefix)
		{
            // If the lookup returns null, or a pattern that is not a PCharacter, the method only
            // prints a warning and creates nothing.
            CharacterPattern cp = GameModel.GetCharacterPattern(this.PatternName, false);
            if (cp == null)
			{
                System.Console.WriteLine("WARNING: wave contains unknown pattern: " + this.PatternName);
                return;
			}
			var character = cp as PCharacter;
			if (character == null)
			{
                System.Console.WriteLine("WARNING: pattern: " + this.PatternName + " is not a character.");
                return;
			}

			// A Count of zero or less creates nothing. Calling CreateNpcs again adds to the
			// existing list instead of replacing it.
			for (int i = 0; i < this.Count; ++i)
			{
				var npc =CreateOneNpc(world, invOwner, character, prefix, i );
				createdEnemies_.Add(npc);
			}
		}
		//--------------------------------------------------------------------------------
		internal static NPCController CreateOneNpc(GameWorld world, InventoryOwner invOwner, PCharacter pattern, string prefix, int instanceIndex)
		{
            // Example: prefix "w1", pattern "Drone" and index 2 give "w1_Drone_2"; the index keeps
            // the names distinct within one call.
            string goName = prefix + "_" + pattern.PatternName + "_" + instanceIndex;
            NPCController npc = LevelManager.InitNpc(world, pattern, goName);
			// With an inventory owner the NPC is placed into it through PutIntoCocon; without one
			// it is marked NotSpawned.
			if (invOwner != null)
				npc.PutIntoCocon(invOwner);
			else
				npc.SetGameplayState(GameplayStatesUser.GameplayStates.NotSpawned);

			return npc;
		}
		//--------------------------------------------------------------------------------
		bool spawned_ = false;
        public void SpawnWaveEntry(EnemySpawner spawner)
		{
			// The flag is never reset, so an entry hands its NPCs to a spawner at most once.
			if (this.spawned_ != false)
			{
				System.Console.WriteLine("WARNING: SpawnWaveEntry - objects already spawned.");
				return;
			}
			this.spawned_ = true;

			// Only NPCs already made by CreateNpcs are queued; if none were made, the entry still
			// counts as spawned.
			foreach (var enemy in this.createdEnemies_)
			{
				spawner.AddObjectToSpawn(enemy);
			}
		}
		//--------------------------------------------------------------------------------
		public bool AllEnemiesAreDead()
		{
			// An empty list returns true, so an entry whose pattern failed to load or whose Count
			// is zero counts as cleared at once.
			foreach (var enemy in createdEnemies_)
			{
				if (false == enemy.IsDead)
					return false;
			}
			return true;
		}
		//--------------------------------------------------------------------------------
    }
}
