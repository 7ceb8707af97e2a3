/*
 * Checks that the game's persisted state survives a write and a fresh read: options, the player
 * profile and the configuration. Each options or profile test runs inside a ConfigHome, so the
 * files land in a temp configuration folder that starts empty and is removed afterwards. The
 * profile tests save through one session and read back through a second StartSession on the same
 * Host, as a new start of the game would. The configuration tests read configuration.xml into the
 * static GameModel. The last test also points it at a folder of its own, and afterwards loads the
 * output folder's configuration again.
 */
using System;
using System.IO;
using System.Linq;

using Engine.Framework;
using Engine.Graphics;
using Engine.Math;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.GlobalSettings;
using GartaLix.ObjectSystem.Utils;
using Xunit;

namespace GartaLix.Tests
{
    /// <summary>
    /// Options, player profile and configuration on disk, read and written as the program's start-up does.
    /// </summary>
    public class PersistenceTests
    {
        [Fact]
        public void OptionsSavedComeBackFromLoadOrDefault()
        {
            // The fresh temp folder holds no options file, so only the Save below can provide what
            // LoadOrDefault returns.
            using (new ConfigHome())
            {
                ZombiePlanetOptions saved = new ZombiePlanetOptions();
                saved.LanguageCode = "ru";
                saved.GammaCorrection = 1.5f;
                saved.ScreenSize = new Vector2(1280.0f, 720.0f);
                saved.AntialiasingMode = AntialiasingMode.Msaa4x;
                saved.ShadowsEnabled = false;
                saved.SoundGain = 0.25f;
                saved.MusicGain = 0.5f;
                saved.SpeechGain = 0.75f;
                saved.DisplaySynchronization = DisplaySynchronization.Off;
                // Every value set above differs from the defaults that AssertDefaultOptions
                // checks, so a field that failed to load would show as a mismatch.
                saved.Save();

                ZombiePlanetOptions loaded = ZombiePlanetOptions.LoadOrDefault();

                Assert.Equal("ru", loaded.LanguageCode);
                Assert.Equal(1.5f, loaded.GammaCorrection);
                Assert.Equal(new Vector2(1280.0f, 720.0f), loaded.ScreenSize);
                // A size set explicitly, even one equal to the test display mode, is not reported
                // as the default size.
                Assert.False(loaded.IsDefaultScreenSize);
                Assert.Equal(AntialiasingMode.Msaa4x, loaded.AntialiasingMode);
                Assert.False(loaded.ShadowsEnabled);
                Assert.Equal(0.25f, loaded.SoundGain);
                Assert.Equal(0.5f, loaded.MusicGain);
                Assert.Equal(0.75f, loaded.SpeechGain);
                Assert.Equal(DisplaySynchronization.Off, loaded.DisplaySynchronization);
            }
        }

        [Fact]
        public void MissingOrDamagedOptionsFileGivesTheDefaults()
        {
            using (new ConfigHome())
            {
                // The temp configuration folder is new, so this first load finds no file at all.
                AssertDefaultOptions(ZombiePlanetOptions.LoadOrDefault());

                // ConfigHome only sets the variable and does not create the folder, so it has to
                // exist before a file can be written into it.
                Directory.CreateDirectory(ZombiePlanetOptions.LocalDirectory);
                // The XML is cut off in the middle of a closing tag, so it cannot be parsed even
                // though it begins like a valid options file.
                File.WriteAllText(ZombiePlanetOptions.LocalPath, "<ZombiePlanetOptions><SoundGain>0.5</Sou");
                AssertDefaultOptions(ZombiePlanetOptions.LoadOrDefault());

                // A few raw bytes that are not options text at all; this load must also give the
                // defaults instead of throwing.
                File.WriteAllBytes(ZombiePlanetOptions.LocalPath, new byte[] { 0x1f, 0x8b, 0x08, 0x00 });
                AssertDefaultOptions(ZombiePlanetOptions.LoadOrDefault());

                // -reset deletes the file, and the next start has the defaults again.
                new ZombiePlanetOptions { SoundGain = 0.5f }.Save();
                ZombiePlanetOptions.Delete();
                Assert.False(File.Exists(ZombiePlanetOptions.LocalPath));
                AssertDefaultOptions(ZombiePlanetOptions.LoadOrDefault());
            }
        }

        [Fact]
        public void ProfileWrittenAtFirstStartLoadsBackWithItsMapsPowersAndEquipment()
        {
            using (new ConfigHome())
            using (Host game = new Host())
            {
                // With no profile on disk yet, starting the session creates a profile and writes
                // its file at once.
                game.StartSession();
                Assert.True(File.Exists(ZombiePlanetGame.PlayerProfileLocalPath));

                PlayerProfile profile = AppSession.Instance.ActiveProfile;
                Assert.Equal(PowerDefinition.PowerType.EnergyBeam,
                    profile.LevelEquip.GetEquipmentType(PowerDefinition.PowerClass.EquipmentPlayerCye, 0));

                MapInfo level = profile.FindMapInfoForMapDef(FindMap("level_02"));
                level.CompleteCounter = 2;
                level.Player1Score = 1234;
                level.ScoreStars = 3;
                level.Challenge2Completed = true;
                PowerInfo power = profile.FindPowerInfoByType(PowerDefinition.PowerType.Thundershock);
                power.Status = PowerInfo.InfoStatus.Available;
                power.GetUpgradeInfoByType(PowerDefinition.PowerUpgradeType.Damage).Rank = 2;
                profile.LevelEquip.GetEquipmentSlot(PowerDefinition.PowerClass.EquipmentPlayerCye, 2).ObjectType =
                    PowerDefinition.PowerType.Thundershock;
                profile.LevelEquip.ChromeControllerType = LevelEquipment.ControllerType.Pad2;
                profile.SelectedMapIndex = 3;
                profile.CyeExpPoints = 500;
                // SaveData returns true once the file is written; the reload further down depends
                // on that file.
                Assert.True(profile.SaveData());

                // The next start loads it.
                game.StartSession();
                PlayerProfile loaded = AppSession.Instance.ActiveProfile;

                // A different instance shows that the values below come from the file, not from
                // the profile still held in memory.
                Assert.NotSame(profile, loaded);
                // The loaded profile has one MapInfo for each map definition, and one PowerInfo
                // for each power definition.
                Assert.Equal(GameModel.MapDefinitions.Count, loaded.MapInfos.Count);
                MapInfo loadedLevel = loaded.FindMapInfoForMapDef(FindMap("level_02"));
                Assert.Equal(2, loadedLevel.CompleteCounter);
                Assert.Equal(1234, loadedLevel.Player1Score);
                Assert.Equal(3, loadedLevel.ScoreStars);
                Assert.True(loadedLevel.Challenge2Completed);
                // A map that was never touched stays not completed, so flags do not carry over
                // between map entries.
                Assert.False(loaded.FindMapInfoForMapDef(FindMap("level_01")).IsCompleted);

                Assert.Equal(GameModel.ConfigRaw.PowerDefinitions.Count, loaded.PowerInfos.Count);
                PowerInfo loadedPower = loaded.FindPowerInfoByType(PowerDefinition.PowerType.Thundershock);
                Assert.Equal(PowerInfo.InfoStatus.Available, loadedPower.Status);
                Assert.Equal(3, loadedPower.UpgradeInfoSet.Count);
                Assert.Equal(2, loadedPower.GetUpgradeInfoByType(PowerDefinition.PowerUpgradeType.Damage).Rank);

                // The slot list keeps its full length, which puts the Thundershock set at index 2
                // back at index 2.
                Assert.Equal(GlobalConfig.NUM_OF_EQUIP_SLOTS, loaded.LevelEquip.EquipmentPlayerCye.Slots.Count);
                Assert.Equal(PowerDefinition.PowerType.EnergyBeam,
                    loaded.LevelEquip.GetEquipmentType(PowerDefinition.PowerClass.EquipmentPlayerCye, 0));
                Assert.Equal(PowerDefinition.PowerType.Thundershock,
                    loaded.LevelEquip.GetEquipmentType(PowerDefinition.PowerClass.EquipmentPlayerCye, 2));
                Assert.Equal(PowerDefinition.PowerClass.EquipmentPlayerChrome, loaded.LevelEquip.EquipmentPlayerChrome.GroupClass);
                Assert.Equal(LevelEquipment.ControllerType.Pad2, loaded.LevelEquip.ChromeControllerType);
                Assert.Equal(3, loaded.SelectedMapIndex);
                Assert.Equal(500, loaded.CyeExpPoints);
                Assert.Equal(GlobalConfig.GAME_VERSION_MAJOR, loaded.GameVersionInfo.Major);
            }
        }

        [Fact]
        public void DamagedOrDeletedProfileStartsOverAndALoadedProfileGainsWhatTheConfigurationAdds()
        {
            using (new ConfigHome())
            using (Host game = new Host())
            {
                game.StartSession();
                PlayerProfile profile = AppSession.Instance.ActiveProfile;
                profile.CyeExpPoints = 500;
                // Removing these entries imitates a profile saved by a configuration that lacked
                // this map and this power.
                profile.MapInfos.RemoveAll(info => info.MapDefName == "level_03");
                profile.PowerInfos.RemoveAll(info => info.ObjectType == PowerDefinition.PowerType.AcidTrap);
                // 99 is past the last map, so the load has to bring the index back into range.
                profile.SelectedMapIndex = 99;
                profile.SaveData();

                game.StartSession();
                PlayerProfile loaded = AppSession.Instance.ActiveProfile;
                Assert.Equal(500, loaded.CyeExpPoints);
                // On load, entries the configuration has but the file lacks are added again, while
                // saved values such as the experience points are kept.
                Assert.NotNull(loaded.FindMapInfoForMapDef(FindMap("level_03")));
                PowerInfo acidTrap = loaded.FindPowerInfoByType(PowerDefinition.PowerType.AcidTrap);
                Assert.Equal(3, acidTrap.UpgradeInfoSet.Count);
                // A re-added power has the full set of three upgrades and starts not available,
                // like a power in a new profile.
                Assert.Equal(PowerInfo.InfoStatus.NotAvailable, acidTrap.Status);
                // An index out of range is clamped to the last map. With 27 levels and two
                // tutorials, that is 29 maps, so 99 becomes 28.
                Assert.Equal(GameModel.MapDefinitions.Count - 1, loaded.SelectedMapIndex);

                // An unreadable profile file starts the session with a new profile.
                File.WriteAllText(ZombiePlanetGame.PlayerProfileLocalPath, "not a profile");
                game.StartSession();
                Assert.Equal(0, AppSession.Instance.ActiveProfile.CyeExpPoints);
                // LoadData itself gives a blank profile for a damaged file, but null once the file
                // is gone (checked below).
                Assert.Equal(0, PlayerProfile.LoadData(ZombiePlanetGame.PlayerProfileLocalPath).CyeExpPoints);

                ZombiePlanetGame.DeletePlayerProfile();
                Assert.False(File.Exists(ZombiePlanetGame.PlayerProfileLocalPath));
                Assert.Null(PlayerProfile.LoadData(ZombiePlanetGame.PlayerProfileLocalPath));
            }
        }

        [Fact]
        public void ConfigurationLoadsIntoGameConfigRawWithItsMapsLinked()
        {
            using (Host game = new Host())
            {
                // LoadConfigurationFile reads configuration.xml from the output folder into
                // GameModel.ConfigRaw, and the GameModel lookups that follow read from that state.
                GameConfigRaw config = game.LoadConfigurationFile();

                Assert.Equal("en", config.DefaultLanguageCode);
                Assert.Equal(new[] { "en", "ru" }, config.LanguageCodes);
                Assert.Equal("worlds/templates.world", config.GetVariousSettings().WorldFileTemplates);
                Assert.NotNull(config.GetColorsSettings());
                Assert.NotNull(config.GetModelsSettings());
                Assert.NotNull(config.GetScoreSystemSettings());
                Assert.NotNull(config.GetExperienceSystemSettings());
                Assert.NotNull(config.GetCameraSettings());
                Assert.NotNull(GameModel.GetCharacterPattern("ZombieBasic"));
                Assert.NotNull(GameModel.GetWeaponPattern("PlayerCye"));
                Assert.NotNull(GameModel.FindPowerDefinition(PowerDefinition.PowerType.TurretImpulseGun));

                MapDefinitionsCollection maps = config.GetAllMaps();
                // the level selection's grid of 27 levels, then its two tutorials
                Assert.Equal(Enumerable.Range(1, GlobalConfig.UI_LEVEL_SELECT_LEVEL_NUM).Select(i => "level_" + i.ToString("00"))
                    .Concat(new[] { "tutorial_01", "tutorial_02" }), maps.Select(map => map.Name));
                AssertLinkedInOrder(maps);
                Assert.False(maps[0].IsTutorialLevel);
                // The levels take indices 0 to 26, so index 27 is the first tutorial.
                Assert.True(maps[27].IsTutorialLevel);
            }
        }

        [Fact]
        public void AWonLevelRecordsTheChallengesMetInTheProfile()
        {
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                // the check an enemy's death raises finds none left; no hero died, boosted or moved a turret
                level.LevelManager.OnCheckEndLevel(null);

                // The level counts as won, and each of the three challenges is recorded on the
                // profile's active map entry.
                Assert.Equal(LevelManager.LevelStatus.Victory, level.LevelManager.GetLevelStatus());
                MapInfo info = level.Profile.ActiveMapInfo;
                Assert.True(info.Challenge1Completed && info.Challenge2Completed && info.Challenge3Completed);
            }
        }

        [Fact]
        public void MapsOfSeveralChaptersAreNumberedOnAndLinkedAcrossChapters()
        {
            // A unique folder name keeps parallel or repeated runs from reading one another's
            // configuration.
            string dir = Path.Combine(Path.GetTempPath(), "gartalix-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Three chapters: two maps, none, then three. The empty chapter checks that a
                // chapter without maps leaves no gap in the numbering.
                File.WriteAllText(Path.Combine(dir, "configuration.xml"),
                    "<GameConfigRaw><ChapterDefinitions>" +
                    "<ChapterDefinition><Name>one</Name><Maps><MapDefinition><Name>a</Name></MapDefinition>" +
                    "<MapDefinition><Name>b</Name></MapDefinition></Maps></ChapterDefinition>" +
                    "<ChapterDefinition><Name>empty</Name><Maps /></ChapterDefinition>" +
                    "<ChapterDefinition><Name>two</Name><Maps><MapDefinition><Name>c</Name></MapDefinition>" +
                    "<MapDefinition><Name>d</Name></MapDefinition><MapDefinition><Name>e</Name></MapDefinition></Maps></ChapterDefinition>" +
                    "</ChapterDefinitions></GameConfigRaw>");

                using (Host game = new Host())
                {
                    MapDefinitionsCollection maps = game.LoadConfigurationFile(dir).GetAllMaps();

                    Assert.Equal(new[] { "a", "b", "c", "d", "e" }, maps.Select(map => map.Name));
                    // IndexInChapter starts again at 0 in each chapter that has maps: a, b are 0,
                    // 1 and c, d, e are 0, 1, 2.
                    Assert.Equal(new[] { 0, 1, 0, 1, 2 }, maps.Select(map => map.IndexInChapter));
                    // The overall Index and the sibling links go across chapters: b links on to c,
                    // and e wraps back to a.
                    AssertLinkedInOrder(maps);
                }
            }
            finally
            {
                // After the folder is removed, the output folder's configuration is loaded again,
                // so the static GameModel does not keep the five test maps.
                Directory.Delete(dir, true);
                using (Host game = new Host())
                {
                    game.LoadConfigurationFile();
                }
            }
        }

        private static void AssertDefaultOptions(ZombiePlanetOptions options)
        {
            // The default language is whatever Project.LanguageCode holds at the time of the load,
            // not a fixed code.
            Assert.Equal(Project.LanguageCode, options.LanguageCode);
            Assert.Equal(1.0f, options.GammaCorrection);
            Assert.True(options.IsDefaultScreenSize);
            Assert.Equal(AntialiasingMode.None, options.AntialiasingMode);
            Assert.True(options.ShadowsEnabled);
            Assert.Equal(1.0f, options.SoundGain);
            Assert.Equal(DisplaySynchronization.On, options.DisplaySynchronization);
        }

        /// <summary>
        /// Each map's index is its place, and the maps form a ring: each one's next is the following one and the last
        /// one's next is the first, and the previous ones the other way round.
        /// </summary>
        private static void AssertLinkedInOrder(MapDefinitionsCollection maps)
        {
            // For 5 maps, map 4's next is (4 + 1) % 5 = 0 and map 0's previous is (0 + 5 - 1) % 5
            // = 4. Adding Count keeps the left operand of % from going negative.
            for (int i = 0; i < maps.Count; i++)
            {
                Assert.Equal(i, maps[i].Index);
                Assert.Same(maps[(i + 1) % maps.Count], maps[i].NextSibling);
                Assert.Same(maps[(i + maps.Count - 1) % maps.Count], maps[i].PrevSibling);
            }
        }

        private static MapDefinition FindMap(string name)
        {
            // Single throws if no map, or more than one map, has the name, so a misspelled name
            // fails the test at this point.
            return GameModel.MapDefinitions.Single(map => map.Name == name);
        }
    }
}
