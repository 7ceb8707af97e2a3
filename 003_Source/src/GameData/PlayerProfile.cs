/*
 * Stores a player's progress and derives level locking and power availability from it. That
 * progress covers per-map results, power status, the equipment loadout, experience and skill
 * points for two characters, and which feature hints have been shown. LoadData reads a profile
 * from Steam remote storage when that is present, or else from a local file. SaveData stamps the
 * current game version and writes the profile the same way, gzip-compressed or not depending on
 * one global flag. ValidateData adds missing map and power entries against the game's definitions
 * and clamps the selected map, and CreateDefaultData runs it before filling starting equipment.
 * OnLevelCompleted merges a run into the active map's record, flags newly available powers as
 * rewards, saves, and updates Steam star stats.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;

using Engine.Framework;
using Engine.Math;

using SteamApiNet;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.GameData
{
	/// <summary>
	/// The whole object is written by Serializer; the NonSerializable members are recomputed from
	/// the game definitions on every access.
	/// </summary>
	[SerializableType]
	public class PlayerProfile
	{
		/// <summary>
		/// Set through SetLocalDataStoragePath before SaveData. SaveData creates this path's
		/// directory even when saving to Steam cloud, so a null or directory-less path makes that
		/// step throw and the save returns false.
		/// </summary>
		string localDataStoragePath_;
		public void SetLocalDataStoragePath(string localDataStoragePath)
		{
			localDataStoragePath_ = localDataStoragePath;
		}

		//define version of the profile data
		VersionInfo versionInfo_ = new VersionInfo();
		/// <summary>
		/// SaveData overwrites this with the running game's version before every write; it is
		/// hidden from property editors.
		/// </summary>
		[Browsable(false)]
		public VersionInfo GameVersionInfo { get { return versionInfo_; } set { versionInfo_ = value; } }

		/// <summary>
		/// After ValidateData this holds at least one entry per map definition, matched by map
		/// name.
		/// </summary>
		MapInfoList mapInfos_ = new MapInfoList();
		public MapInfoList MapInfos { get { return mapInfos_; } set { mapInfos_ = value; } }

		/// <summary>
		/// After ValidateData this holds at least one entry per power definition, matched by
		/// ObjectType.
		/// </summary>
		PowerInfoList powerInfos_ = new PowerInfoList();
		public PowerInfoList PowerInfos { get { return powerInfos_; } set { powerInfos_ = value; } }

		/// <summary>
		/// Index into GameModel.MapDefinitions. ActiveMap indexes with it directly, so a stale
		/// value loaded from disk must pass through the clamp in ValidateData first.
		/// </summary>
		int selectedMapIndex_ = 0;
		public int SelectedMapIndex { get { return selectedMapIndex_; } set { selectedMapIndex_ = value; } }

		LevelEquipment levelEquip_ = new LevelEquipment();
		public LevelEquipment LevelEquip { get { return levelEquip_; } set { levelEquip_ = value; } }

		//exp points
		int cyeExpPoints_ = 0;
		/// <summary>
		/// The Cye pools are selected when the isEngineer argument is false; the Chrome pools are
		/// selected when it is true.
		/// </summary>
		public int CyeExpPoints { get { return cyeExpPoints_; } set { cyeExpPoints_ = value; } }

		/// <summary>
		/// Levels start at 1 while points start at 0.
		/// </summary>
		int cyeExpLevel_ = 1;
		public int CyeExpLevel { get { return cyeExpLevel_; } set { cyeExpLevel_ = value; } }

		int cyeSkillPoints_ = 0;
		public int CyeSkillPoints { get { return cyeSkillPoints_; } set { cyeSkillPoints_ = value; } }

		int chromeExpPoints_ = 0;
		public int ChromeExpPoints { get { return chromeExpPoints_; } set { chromeExpPoints_ = value; } }

		int chromeExpLevel_ = 1;
		public int ChromeExpLevel { get { return chromeExpLevel_; } set { chromeExpLevel_ = value; } }

		int chromeSkillPoints_ = 0;
		public int ChromeSkillPoints { get { return chromeSkillPoints_; } set { chromeSkillPoints_ = value; } }

		[Browsable(false), NonSerializable]
		public MapDefinition ActiveMap { get { return GameModel.MapDefinitions[SelectedMapIndex]; } }

		/// <summary>
		/// Null when no MapInfo exists for the active map, for example before ValidateData has run.
		/// </summary>
		[Browsable(false), NonSerializable]
		public MapInfo ActiveMapInfo { get { return this.FindMapInfoForMapDef(ActiveMap); } }

		/// <summary>
		/// Membership is tested with Contains, so matching follows GameFeatureInfo's equality.
		/// </summary>
		GameFeatureInfoList shownFeatureInfos_ = new GameFeatureInfoList();
		public GameFeatureInfoList ShownFeatureInfos { get { return shownFeatureInfos_; } set { shownFeatureInfos_ = value; } }


		/// <summary>
		/// Runs ValidateData first so the power lookups below find entries. Equipment powers with
		/// RequiredLevelIndex of 0 or less then go into the first empty slot of their player's
		/// equipment.
		/// </summary>
		internal void CreateDefaultData()
		{
			ValidateData();

			foreach (PowerDefinition powerDef in GameModel.ConfigRaw.PowerDefinitions)
			{
				//set initial equipment
				if (powerDef.IsEquipment() && powerDef.RequiredLevelIndex <= 0)
				{
					PowerInfo powerInfo = FindPowerInfoForPowerDef(powerDef);
					// A power is placed when it has no info or its info is Available.
					if (powerInfo == null || powerInfo.Status == PowerInfo.InfoStatus.Available)
					{
						PowerEquipmentSlot equipSlot = null;
						// Only the two player equipment classes have slots here; any other class
						// leaves equipSlot null and is skipped, as is a player with no empty slot.
						switch (powerDef.ObjectClass)
						{
							case PowerDefinition.PowerClass.EquipmentPlayerCye:
								equipSlot = levelEquip_.EquipmentPlayerCye.FindEmptyEquipmentSlot();
								break;
							case PowerDefinition.PowerClass.EquipmentPlayerChrome:
								equipSlot = levelEquip_.EquipmentPlayerChrome.FindEmptyEquipmentSlot();
								break;
						}
						if (equipSlot != null)
							equipSlot.ObjectType = powerDef.ObjectType;
					}
				}
			}
		}

		/// <summary>
		/// The format is chosen by USE_BINARY_PLAYER_PROFILE, so the flag must match the one in
		/// force when the data was written.
		/// </summary>
		static PlayerProfile DeserializeData(Stream stream)
		{
			Serializer deserializer = new Serializer(typeof(PlayerProfile));
			if (GlobalConfig.USE_BINARY_PLAYER_PROFILE)
			{
				// Disposing the GZipStream also closes the passed stream because leaveOpen is not
				// set; the caller's own using then disposes it again.
				using (GZipStream s = new GZipStream(stream, CompressionMode.Decompress))
				{
					PlayerProfile profile = (PlayerProfile)deserializer.Deserialize(s);
					return profile;
				}
			}
			else
			{
				PlayerProfile profile = (PlayerProfile)deserializer.Deserialize(stream);
				return profile;
			}
		}

		static void SerializeData(Stream stream, PlayerProfile profile)
		{
			Serializer serializer = new Serializer(typeof(PlayerProfile));
			if (GlobalConfig.USE_BINARY_PLAYER_PROFILE)
			{
				// The compressed data is complete only once this GZipStream is disposed, which
				// writes its final block.
				using (GZipStream s = new GZipStream(stream, CompressionMode.Compress))
				{
					serializer.Serialize(s, profile);
				}
			}
			else
			{
				serializer.Serialize(stream, profile);
			}
		}

		/// <summary>
		/// Returns null when no profile exists or on any exception, after logging. When Steam
		/// remote storage is present, filePath is not read even if the cloud file is missing.
		/// </summary>
		public static PlayerProfile LoadData(string filePath)
		{
			PlayerProfile profile = null;
			try
			{
				// Loading needs only the remote storage object, while saving also requires a
				// positive quota.
				bool isUsingSteamCloud = IsUsingSteamForLoad();
				if (isUsingSteamCloud)
				{
					if (SteamApi.SteamRemoteStorage.FileExists(GlobalConfig.PROFILE_FILE_NAME))
					{
						using (SteamRemoteStorageFileStream s = SteamRemoteStorageFileStream.OpenRead(GlobalConfig.PROFILE_FILE_NAME))
						{
							profile = DeserializeData(s);
							Console.WriteLine("PlayerProfile loaded from steam cloud. Compression:" + GlobalConfig.USE_BINARY_PLAYER_PROFILE);
						}
					}
				}
				else if (File.Exists(filePath))
				{
					using (FileStream s = new FileStream(filePath, FileMode.Open, FileAccess.Read))
					{
						profile = DeserializeData(s);
					}
					Console.WriteLine("PlayerProfile loaded from local file. Compression:" + GlobalConfig.USE_BINARY_PLAYER_PROFILE);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("Load PlayerProfile failed!");
			}
			return profile;
		}

		/// <summary>
		/// Returns true on success; any exception is logged and gives false.
		/// </summary>
		public bool SaveData()
		{
			string filePath = localDataStoragePath_;
			try
			{
				//define version of the profile data
				versionInfo_ = new VersionInfo(GlobalConfig.GAME_VERSION_MAJOR, GlobalConfig.GAME_VERSION_MINOR, GlobalConfig.GAME_VERSION_TINY);

				string dirPath = Path.GetDirectoryName(filePath);
				Directory.CreateDirectory(dirPath);

				bool isUsingSteamCloud = IsUsingSteamForSave();
				if (isUsingSteamCloud)
				{
					using (SteamRemoteStorageFileStream s = SteamRemoteStorageFileStream.Create(GlobalConfig.PROFILE_FILE_NAME))
					{
						SerializeData(s, this);
						Console.WriteLine("PlayerProfile saved to steam cloud. Compression:" + GlobalConfig.USE_BINARY_PLAYER_PROFILE);
					}
				}
				else
				{
					using (FileStream s = new FileStream(filePath, FileMode.Create, FileAccess.Write))
					{
						SerializeData(s, this);
					}
					Console.WriteLine("PlayerProfile saved to local file. Compression:" + GlobalConfig.USE_BINARY_PLAYER_PROFILE);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("Save PlayerProfile failed!");
				return false;
			}
			return true;
		}

		/// <summary>
		/// The cloud is used only when the storage object exists, GetQuota succeeds and the total
		/// quota is above zero.
		/// </summary>
		private static bool IsUsingSteamForSave()
		{
			int totalBytes, availableBytes;
			if (SteamApi.SteamRemoteStorage != null && SteamApi.SteamRemoteStorage.GetQuota(out totalBytes, out availableBytes) && totalBytes > 0)
				return true;
			else
				return false;
		}

		private static bool IsUsingSteamForLoad()
		{
			if (SteamApi.SteamRemoteStorage != null)
				return true;
			else
				return false;
		}


		/// <summary>
		/// Entries whose definitions no longer exist are kept. The debug unlock runs after the
		/// missing maps are added, so they are marked as well.
		/// </summary>
		internal void ValidateData()
		{
			foreach (var mapDef in GameModel.MapDefinitions)
			{
				var mapInfo = FindMapInfoForMapDef(mapDef);
				if (mapInfo == null)
				{
					mapInfo = new MapInfo();
					mapInfo.MapDefName = mapDef.Name;
					mapInfos_.Add(mapInfo);
				}
			}

			if (GlobalConfig.DEBUG_UNLOCK_ALL_LEVELS)
			{
				UnlockAllForDebug();
			}

			foreach (var powerDef in GameModel.ConfigRaw.PowerDefinitions)
			{
				var powerInfo = FindPowerInfoForPowerDef(powerDef);
				if (powerInfo != null)
				{
					powerInfo.ValidateData();
				}
				else
				{
					powerInfo = new PowerInfo();
					powerInfo.ObjectType = powerDef.ObjectType;
					powerInfos_.Add(powerInfo);
					powerInfo.ValidateData();
				}
			}

			// Keeps the index inside the map list, so with 10 maps a stored 12 becomes 9 and a
			// stored -1 becomes 0.
			selectedMapIndex_ = Functions.Clamp(selectedMapIndex_, 0, GameModel.MapDefinitions.Count - 1);
		}

		/// <summary>
		/// Linear search where the first name match wins; returns null when none matches.
		/// </summary>
		public MapInfo FindMapInfoForMapDef(MapDefinition mapDef)
		{
			foreach (var mapInfo in mapInfos_)
			{
				if (mapInfo.MapDefName == mapDef.Name)
					return mapInfo;
			}
			return null;
		}

		public PowerInfo FindPowerInfoForPowerDef(PowerDefinition powerDef)
		{
			foreach (var powerInfo in powerInfos_)
			{
				if (powerInfo.ObjectType == powerDef.ObjectType)
					return powerInfo;
			}
			return null;
		}

		/// <summary>
		/// Same search as FindPowerInfoForPowerDef, but it takes the type directly.
		/// </summary>
		public PowerInfo FindPowerInfoByType(PowerDefinition.PowerType type)
		{
			foreach (var powerInfo in powerInfos_)
			{
				if (powerInfo.ObjectType == type)
					return powerInfo;
			}
			return null;
		}

		public void OnLevelCompleted(MapInfo playResults)
		{
			// This snapshot is taken before the merge, so the difference after UpdatePowerInfo
			// holds only powers unlocked by this run.
			var currentAvailablePowers = GetListOfAvailablePowers();

			MapInfo mapInfo = FindMapInfoForMapDef(ActiveMap);
			mapInfo.CreateCopy();
			//copy operational data into the MapInfo
			mapInfo.CompleteCounter++;
			// Keeps the fastest non-zero time, with 0 meaning none recorded: stored 95 and a run
			// of 80 gives 80, while stored 0 and 120 gives 120. Scores and stars keep their
			// maximum, and challenges stay true once set.
			if (mapInfo.PlayTime > playResults.PlayTime || mapInfo.PlayTime == 0)
				mapInfo.PlayTime = playResults.PlayTime;
			if (mapInfo.Player1Score < playResults.Player1Score)
				mapInfo.Player1Score = playResults.Player1Score;
			if (mapInfo.Player2Score < playResults.Player2Score)
				mapInfo.Player2Score = playResults.Player2Score;
			if (mapInfo.ScoreStars < playResults.ScoreStars)
				mapInfo.ScoreStars = playResults.ScoreStars;

			if (playResults.Challenge1Completed)
				mapInfo.Challenge1Completed = playResults.Challenge1Completed;
			if (playResults.Challenge2Completed)
				mapInfo.Challenge2Completed = playResults.Challenge2Completed;
			if (playResults.Challenge3Completed)
				mapInfo.Challenge3Completed = playResults.Challenge3Completed;

			// Recomputes availability now that this map's completion counts toward unlocked
			// levels.
			UpdatePowerInfo();
			{
				var newAvailablePowers = GetListOfAvailablePowers();

				// For example, before {A,B} and after {A,B,C} leaves {C}.
				foreach (var powerDef in currentAvailablePowers)
				{
					newAvailablePowers.Remove(powerDef);
				}
				// All flags are cleared first so that only this run's new powers stay flagged.
				foreach (var powerInfo in PowerInfos)
				{
					powerInfo.IsNewReward = false;
				}
				foreach (var powerDef in newAvailablePowers)
				{
					// The lookup goes through AppSession's ActiveProfile, not this instance.
					PowerInfo powerInfo = AppSession.Instance.ActiveProfile.FindPowerInfoForPowerDef(powerDef);
					if (powerInfo == null)
					{
						Console.WriteLine("WARNING: OnLevelVictory, powerInfo=null");
						continue;
					}
					powerInfo.IsNewReward = true;
				}
				// May be an empty list when nothing new unlocked.
				AppSession.Instance.CurrentRewards = newAvailablePowers;
			}

			// A failed save is only logged; the Steam stats are still updated.
			SaveData();

			CheckForStarAchievements();
		}


		/// <summary>
		/// Does nothing unless Steam is running. A completed map's stars are ScoreStars plus one
		/// per completed challenge; 3 or more counts toward the 3-star stat and exactly 6 toward
		/// the all-stars stat. For example, 3 score stars and 2 challenges gives 5, which counts
		/// only for the first stat. Both stats are totals recomputed from every map.
		/// </summary>
		void CheckForStarAchievements()
		{
			if (!SteamApi.IsSteamRunning)
				return;

			int numCompletedWithAll3Stars = 0;
			int numCompletedWithAll6Stars = 0;
			foreach (var mapInfo in MapInfos)
			{
				if (mapInfo.IsCompleted)
				{
					int starCount = mapInfo.ScoreStars;
					if (mapInfo.Challenge1Completed)
						starCount++;
					if (mapInfo.Challenge2Completed)
						starCount++;
					if (mapInfo.Challenge3Completed)
						starCount++;

					if (starCount >= 3)
						numCompletedWithAll3Stars++;
					if (starCount == 6)
						numCompletedWithAll6Stars++;
				}
			}

			AppSession.Instance.ActiveSteamData.SetSteamStat(SteamData.SteamStats.count_stages_3stars.ToString(), numCompletedWithAll3Stars);
			AppSession.Instance.ActiveSteamData.SetSteamStat(SteamData.SteamStats.count_stages_all_stars.ToString(), numCompletedWithAll6Stars);
			AppSession.Instance.ActiveSteamData.SaveSteamData();
		}

		/// <summary>
		/// A power whose definition cannot be found is marked NotAvailable.
		/// </summary>
		void UpdatePowerInfo()
		{
			int numUnlockedLevels = CountUnlockedLevels();

			foreach (var powerInfo in PowerInfos)
			{
				PowerDefinition powerDef = GameModel.FindPowerDefinition(powerInfo.ObjectType);
				if (powerDef != null && !powerDef.IsLocked(numUnlockedLevels))
				{
					powerInfo.Status = PowerInfo.InfoStatus.Available;
				}
				else
				{
					powerInfo.Status = PowerInfo.InfoStatus.NotAvailable;
				}
			}
		}

		//isFirstElem is true if the new selected map is map at the index 0
		public bool IncreaseMapIndex()
		{
			// Leaves the index unchanged and returns false when no selectable map follows.
			var nextMap = FindNextUnlockedMap(ActiveMap);
			if (nextMap == null) return false;
			selectedMapIndex_ = nextMap.Index;
			if (selectedMapIndex_ == 0) return true; else return false;
		}

		//isLastElem is true if the new selected map is the last map
		public bool DecreaseMapIndex()
		{
			// Leaves the index unchanged and returns false when no selectable map precedes.
			var prevMap = FindPreviousUnlockedMap(ActiveMap);
			if (prevMap == null) return false;
			selectedMapIndex_ = prevMap.Index;
			int mapsCount = GameModel.MapDefinitions.Count;
			if (selectedMapIndex_ == mapsCount - 1) return true; else return false;
		}

		public bool IsPreviousLevelAvailable()
		{
			var prevMap = FindPreviousUnlockedMap(ActiveMap);
			// The index test rejects a result at or after the active map, including the active map
			// itself, which the search returns when the sibling chain leads back to its start.
			if (prevMap == null) return false;
			else if (prevMap.Index >= ActiveMap.Index) return false;
			else return true;
		}

		public bool IsNextLevelAvailable()
		{
			var nextMap = FindNextUnlockedMap(ActiveMap);
			if (nextMap == null) return false;
			else if (nextMap.Index <= ActiveMap.Index) return false;
			else return true;
		}

		public MapDefinition FindPreviousUnlockedMap(MapDefinition map)
		{
			// Skips maps that are locked, tutorial or disabled, and stops at null or on returning
			// to the starting map.
			MapDefinition tmpMap = map.PrevSibling;
			while (tmpMap != null && tmpMap != map && (IsLevelLocked(tmpMap) || tmpMap.IsTutorialLevel || !tmpMap.IsEnabled))
			{
				tmpMap = tmpMap.PrevSibling;
			}
			return tmpMap;
		}

		public MapDefinition FindNextUnlockedMap(MapDefinition map)
		{
			MapDefinition tmpMap = map.NextSibling;
			while (tmpMap != null && tmpMap != map && (IsLevelLocked(tmpMap) || tmpMap.IsTutorialLevel || !tmpMap.IsEnabled))
			{
				tmpMap = tmpMap.NextSibling;
			}
			return tmpMap;
		}

		public bool IsLevelLocked(int globalLevelIndex)
		{
			// An out-of-range index counts as locked.
			if (globalLevelIndex < 0 || globalLevelIndex >= GameModel.MapDefinitions.Count)
				return true;

			MapDefinition mapDef = GameModel.MapDefinitions[globalLevelIndex];
			return IsLevelLocked(mapDef);
		}

		public bool IsLevelLocked(MapDefinition mapDef)
		{
			// Order matters: a disabled map stays locked even with the debug unlock. Otherwise,
			// first maps in a chapter and tutorial maps are open, and any other map opens once its
			// previous sibling has a completed info.
			if (!mapDef.IsEnabled)
				return true;

			if (GlobalConfig.DEBUG_UNLOCK_ALL_LEVELS)
			{
				return false;
			}

			if (mapDef.IndexInChapter == 0) //first map is always unlocked
				return false;

			if (mapDef.IsTutorialLevel) //tutorial level is free
				return false;

			var prevMapDef = mapDef.PrevSibling;
			var prevMapInfo = FindMapInfoForMapDef(prevMapDef);

			if (prevMapInfo == null)
				return true;//locked 

			if (!prevMapInfo.IsCompleted)
				return true; //locked

			return false;
		}

		/// <summary>
		/// Counts non-tutorial unlocked maps; this number is what PowerDefinition.IsLocked is
		/// tested against.
		/// </summary>
		public int CountUnlockedLevels()
		{
			int numLevels = 0;
			foreach (var mapDef in GameModel.MapDefinitions)
			{
				if (!mapDef.IsTutorialLevel && !IsLevelLocked(mapDef))
					numLevels++;
			}
			return numLevels;
		}


		public bool CanSpendSkillPoints(bool isEngineer)
		{
			if (!isEngineer)
				return CyeSkillPoints > 0;
			else
				return ChromeSkillPoints > 0;
		}

		/// <summary>
		/// Floors at zero, so spending from 0 leaves 0.
		/// </summary>
		public void SpendSkillPoints(bool isEngineer)
		{
			if (isEngineer)
			{
				chromeSkillPoints_ -= 1;
				if (chromeSkillPoints_ < 0)
					chromeSkillPoints_ = 0;
			}
			else
			{
				cyeSkillPoints_ -= 1;
				if (cyeSkillPoints_ < 0)
					cyeSkillPoints_ = 0;
			}
		}

		/// <summary>
		/// No bounds are applied; a negative amount subtracts without the floor used by
		/// SpendSkillPoints.
		/// </summary>
		public void RestoreSkillPoints(int points, bool isEngineer)
		{
			if (isEngineer)
			{
				chromeSkillPoints_ += points;
			}
			else
			{
				cyeSkillPoints_ += points;
			}
		}

		/// <summary>
		/// Returns an empty list when there is no AppSession instance; otherwise it returns every
		/// power definition unlocked at the current level count, in definition order.
		/// </summary>
		public List<PowerDefinition> GetListOfAvailablePowers()
		{
			var powerList = new List<PowerDefinition>();
			if (AppSession.Instance == null)
				return powerList;

			var numUnlockedLevels = CountUnlockedLevels();
			foreach (var powerDef in GameModel.ConfigRaw.PowerDefinitions)
			{
				if (!powerDef.IsLocked(numUnlockedLevels))
				{
					powerList.Add(powerDef);
				}
			}
			return powerList;
		}

		/// <summary>
		/// Returns true if any equipment power of the given player is marked as a new reward.
		/// </summary>
		public bool HasAnyNewReward(bool checkForCye)
		{
			// A true argument checks Cye's equipment; false checks Chrome's.
			PowerDefinition.PowerClass powerClassToCheck = checkForCye ? PowerDefinition.PowerClass.EquipmentPlayerCye : PowerDefinition.PowerClass.EquipmentPlayerChrome;
			foreach (var powerDef in GameModel.ConfigRaw.PowerDefinitions)
			{
				if (powerDef.ObjectClass == powerClassToCheck)
				{
					var powerInfo = FindPowerInfoForPowerDef(powerDef);
					if (powerInfo.IsNewReward)
						return true;
				}
			}
			return false;
		}

		internal bool CheckIfFeatureInfoAlreadyShown(GameFeatureInfo featureInfo)
		{
			// With the debug flag on, every hint reports as unshown, so it pops up each time.
			if (GlobalConfig.DEBUG_HINTS_POPUP == true)
				return false;

			if (shownFeatureInfos_.Contains(featureInfo))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Adds each hint once and ignores duplicates.
		/// </summary>
		internal void SetFeatureInfoShown(GameFeatureInfo featureInfo)
		{
			if (shownFeatureInfos_.Contains(featureInfo))
				return;
			shownFeatureInfos_.Add(featureInfo);
		}

		/// <summary>
		/// Raises only zero or negative completion counts to 1, leaving real counts intact. It then
		/// refreshes power status and affects only existing MapInfo entries.
		/// </summary>
		public void UnlockAllForDebug()
		{
			foreach (var mapInfo in MapInfos)
			{
				if (mapInfo.CompleteCounter <= 0)
				{
					mapInfo.CompleteCounter = 1;
				}
			}

			UpdatePowerInfo();
		}

	}

}
