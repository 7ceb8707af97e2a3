/*
 * Integration tests that load level_01 through LevelWorld.Create, advance simulated time with
 * level.Update, and check heroes, enemies, money, powers, profile progress and bases. An optional
 * setup callback edits the GameWorld before play, and the callbacks build on each other:
 * WithInfectedBase calls WithBase, which calls WithWave, so every richer scenario still has the
 * portal and its two-enemy wave. SpawnWave triggers that wave, runs 12 s and returns the zombie
 * NPCs for the tests to damage or inspect. Each level is disposed by its using block.
 */
using System;
using System.Collections.Generic;

using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.PowerUps;
using Xunit;

namespace GartaLix.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// The portal spawner sits here; tests measure spawned enemies and their money drop against
        /// it and place extra enemies at +X offsets from it.
        /// </summary>
        private static readonly Vector3 PortalPosition = new Vector3(40.0f, 0.0f, 20.0f);
        /// <summary>
        /// Three units along Z from the spawn point; the respawn test expects the revived hero at
        /// exactly this X and Z.
        /// </summary>
        private static readonly Vector3 BasePosition = LevelWorld.SpawnPosition + new Vector3(0.0f, 0.0f, 3.0f);

        [Fact]
        public void LoadAndStartCreateBothHeroesAtTheSpawnPoint()
        {
            // No setup callback, so the level holds only what level_01 itself provides.
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                NPCController cye = level.LevelManager.Player1;
                NPCController chrome = level.LevelManager.Player2;

                Assert.Equal(GlobalConfig.PATTERN_NAME_PLAYER_1, cye.PatternName);
                Assert.Equal(GlobalConfig.PATTERN_NAME_PLAYER_2, chrome.PatternName);
                // Three units apart with their midpoint on the spawn point means each hero stands
                // 1.5 units from it.
                Assert.Equal(3.0f, (cye.GameObject.Position - chrome.GameObject.Position).Length, 3);
                Assert.Equal(LevelWorld.SpawnPosition, (cye.GameObject.Position + chrome.GameObject.Position) * 0.5f);
                Assert.NotNull(cye.WeaponSlotPrimary.GetActiveWeapon());
                Assert.NotNull(chrome.WeaponSlotPrimary.GetActiveWeapon());
            }
        }

        [Fact]
        public void TriggeredWaveSpawnsFromItsSpawnerAndWalksTowardsTheHeroes()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithBase))
            {
                List<NPCController> enemies = SpawnWave(level);

                Assert.Equal(2, enemies.Count);
                foreach (NPCController enemy in enemies)
                {
                    Assert.Equal(GameplayStatesUser.GameplayStates.Default, enemy.GetGameplayState());
                    // A 5-unit radius allows for movement during the 12 s that SpawnWave runs.
                    Assert.True((enemy.GameObject.Position - PortalPosition).Length < 5.0f);
                    // Negative X means the enemy moves away from the portal at X 40 towards
                    // smaller X.
                    Assert.True(enemy.GetPhysicsVelocity().X < -1.0f, "walks towards the heroes: " + enemy.GetPhysicsVelocity());
                }

                // with no damaged enemy about, the shaman's profile heads for the heroes before the base
                TargetsSelectorForPathfinder selector = ((AiUserComponent)enemies[0].AiUser).TargetsSelectorForPathFinder;
                // Setting the profile explicitly keeps the assertion independent of whatever
                // profile the pattern starts with.
                selector.SetSelectorProfile(TargetsSelectorForPathfinder.SelectorProfile.DamagedNPC_Players_Bases);
                List<TargetDescriptor> goals = selector.FindTargets();
                // Two goals, both players, so the bases rank behind the heroes and do not appear.
                Assert.Equal(2, goals.Count);
                Assert.All(goals, goal => Assert.True(TargetsSelectorForPathfinder.CompareTargetType(goal.Target, TargetsType.Player)));
            }
        }

        [Fact]
        public void DamageKillsAnEnemyThatDropsMoneyTheHeroesCollect()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithWave))
            {
                NPCController enemy = SpawnWave(level)[0];
                NPCController chrome = level.LevelManager.Player2;

                // A 1000-point hit is used so a single call brings the enemy down; the test
                // expects the call to return true.
                Assert.True(enemy.OnDamageByWeapon(chrome.WeaponSlotPrimary.GetActiveWeapon(), 1000.0f, false, false));
                // Half a second lets the death start and the money drop appear.
                level.Update(0.5f);

                Assert.True(enemy.IsDyingOrDead);
                // Only a drop in the Default state is picked; if none exists Find returns null and
                // the next assertion fails with an exception.
                PowerUpMoney drop = level.LevelManager.GetAllMoneyPowerUps().Find(
                    money => money.GetGameplayState() == GameplayStatesUser.GameplayStates.Default);
                Assert.Equal(PowerUpMoney.MoneyPackType.Tiny, drop.PackType);
                // Seven units allows for the 5-unit spread of enemies around the portal plus where
                // the drop lands.
                Assert.True((drop.GameObject.Position - PortalPosition).Length < 7.0f, "dropped where the enemy fell: " + drop.GameObject.Position);

                int money = level.LevelManager.GetMoney();
                // Calling CollisionReaction directly stands for Chrome touching the drop, without
                // moving him to it.
                drop.CollisionReaction(chrome);
                Assert.True(level.LevelManager.GetMoney() > money);
            }
        }

        [Fact]
        public void BuyingAPowerTakesItsCostAndStartsTheCooldown()
        {
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                LevelManager manager = level.LevelManager;
                NPCController cye = manager.Player1;
                PowerEquipmentSlot slot = cye.GetEquipmentGroup().GetEquipmentSlot(0);
                // The 250 credits fund the purchase; the expected balance below is 250 minus the
                // slot's cost.
                manager.IncreaseMoney(250);

                Assert.True(cye.HandleMenuAction(0));

                Assert.Equal(250 - slot.GetCostInLevel(), manager.GetMoney());
                Assert.True(slot.IsCoolingDown());
                // A second purchase is refused while the slot is still cooling down.
                Assert.False(cye.HandleMenuAction(0));
                level.Update(5.0f);
                // A level between 0.4 and 0.6 after 5 s puts the cooldown near 10 s (5 / 10 =
                // 0.5); the further 5.5 s takes it past the end.
                Assert.InRange(slot.GetCooldownLevel(), 0.4f, 0.6f);
                level.Update(5.5f);
                Assert.False(slot.IsCoolingDown());
            }
        }

        [Fact]
        public void WinningTheLevelRecordsItsResultsInTheProfile()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithWave))
            {
                NPCController chrome = level.LevelManager.Player2;
                // Level 1 starts locked, so the later assertion proves the victory unlocked it.
                Assert.True(level.Profile.IsLevelLocked(1));
                foreach (NPCController enemy in SpawnWave(level))
                {
                    enemy.OnDamageByWeapon(chrome.WeaponSlotPrimary.GetActiveWeapon(), 1000.0f, false, false);
                }
                // the dead take 1/0.75 s to dissolve
                level.Update(1.5f);

                // Victory is expected once both wave enemies have died and dissolved.
                Assert.Equal(LevelManager.LevelStatus.Victory, level.LevelManager.GetLevelStatus());
                MapInfo info = level.Profile.ActiveMapInfo;
                Assert.Equal(1, info.CompleteCounter);
                // the grid's second level is unlocked by winning the first
                Assert.False(level.Profile.IsLevelLocked(1));
                Assert.True(info.PlayTime > 0.0f);
                // The profile's map info holds the same score as the level's play results.
                Assert.Equal(level.LevelManager.PlayResults.Player2Score, info.Player2Score);
                Assert.True(info.Player2Score > 0);
                // the experience a level needs reaches that level
                Assert.Equal(2, ExperienceSystemManager.CalculateLevelFromExp(ExperienceSystemManager.CalculateExpFromLevel(2)));
            }
        }

        [Fact]
        public void ADeadHeroRespawnsAtTheBaseAndIsPushedOutAlongItsFacing()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithBase))
            {
                NPCController chrome = level.LevelManager.Player2;
                GameObject baseObject = level.GameWorld.GameObjects["base"];
                // This enemy stands 30 units beyond the portal and serves only as the weapon
                // source for the fatal hit.
                NPCController enemy = ScriptHelpers.InitNpc(level.GameWorld, "ZombieBasic", "enemy", PortalPosition + new Vector3(30.0f, 0.0f, 0.0f));
                level.Update(2.0f);

                Assert.True(chrome.OnDamageByWeapon(enemy.WeaponSlotPrimary.GetActiveWeapon(), 1000.0f, false, false));
                level.Update(0.1f);
                // After 0.1 s the hero is still dissolving; another 1.3 s (1.4 s in all) exceeds
                // the 1/0.75 s dissolve.
                Assert.False(chrome.IsDead, "dissolves while dying");
                level.Update(1.3f);
                Assert.True(chrome.IsDead);
                // the base near his partner respawns him after the delay; his steering stays off for 0.9 s after the push
                level.Update(GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDelay + 0.4f);

                Assert.False(chrome.IsDead);
                // Only X and Z are compared, so the height after respawn may differ from the
                // base's.
                Assert.Equal(BasePosition.X, chrome.GameObject.Position.X, 3);
                Assert.Equal(BasePosition.Z, chrome.GameObject.Position.Z, 3);
                Vector3 push = chrome.GetPhysicsVelocity();
                push.Normalize();
                // A normalized velocity whose dot product with the base's Forward is 1 points
                // exactly along that facing.
                Assert.Equal(1.0f, Vector3.Dot(push, baseObject.Forward), 3);
            }
        }

        [Fact]
        public void AnInfectedBaseDropsItsShieldOnceItsWaveIsKilledAndChromeHacksIt()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithInfectedBase))
            {
                NPCController chrome = level.LevelManager.Player2;
                Cocon infected = level.GameWorld.GameObjects["base"].Components.TryGetItemOfType<Cocon>();
                List<NPCController> enemies = SpawnWave(level);

                // The shield stays up while the wave spawned by the portal is still alive.
                Assert.True(infected.IsShieldEnabled());
                foreach (NPCController enemy in enemies)
                {
                    enemy.OnDamageByWeapon(chrome.WeaponSlotPrimary.GetActiveWeapon(), 1000.0f, false, false);
                }
                // 1.5 s covers the 1/0.75 s dissolve of the dead enemies.
                level.Update(1.5f);
                Assert.False(infected.IsShieldEnabled());

                // Starting the manipulation action is what selects the hack target checked next.
                chrome.GetWeaponBuilder().ActionManipulateInit();
                Assert.Same(infected, chrome.GetWeaponBuilder().GetHackTarget());
                // Running past the hacking time limit completes the hack and turns the infected
                // base into a plain Base.
                level.Update(GlobalConfig.HACKING_TIME_LIMIT + 0.5f);
                Assert.Equal(Cocon.ObjectType.Base, infected.ObjType);
            }
        }

        private static List<NPCController> SpawnWave(LevelWorld level)
        {
            // the portal spawns one enemy every 2 s, then shields them in its safe area for 3 s more
            ScriptHelpers.TriggerSpawning(level.LevelManager);
            // With the 0.5 s wave delay, two spawns 2 s apart and 3 s of shielding, the wave
            // settles in about 7.5 s, so 12 s leaves slack.
            level.Update(12.0f);

            List<NPCController> enemies = new List<NPCController>();
            foreach (NPCController npc in level.LevelManager.GetAllNpcs())
            {
                // The IsZombie check keeps the two heroes out of the returned list.
                if (npc.IsZombie)
                {
                    enemies.Add(npc);
                }
            }

            return enemies;
        }

        private static void WithBase(GameWorld world)
        {
            // the wave keeps the level going; it is not triggered
            WithWave(world);
            // The name "base" is how the tests find this object later through GameObjects["base"].
            GameObject baseObject = new GameObject("base", new RiggedMeshRenderer(), new Cocon());
            baseObject.Position = BasePosition;
            world.GameObjects.Add(baseObject);
        }

        private static void WithInfectedBase(GameWorld world)
        {
            WithBase(world);
            // The type is switched before the level starts, so the base begins infected and
            // shielded.
            world.GameObjects["base"].Components.TryGetItemOfType<Cocon>().ObjType = Cocon.ObjectType.BaseInfected;
            // an enemy far outside the group keeps the level going
            ScriptHelpers.InitNpc(world, "ZombieBasic", "straggler", PortalPosition + new Vector3(500.0f, 0.0f, 0.0f));
        }

        private static void WithWave(GameWorld world)
        {
            // The name must match the wave's SpawnerName below, or the wave has no spawner.
            GameObject portal = new GameObject("portal", new RiggedMeshRenderer(), new PortalSpawner());
            portal.Position = PortalPosition;
            world.GameObjects.Add(portal);

            WaveEntry entry = new WaveEntry();
            entry.PatternName = "ZombieBasic";
            // Two enemies in the single entry give the two NPCs the tests expect from SpawnWave.
            entry.Count = 2;
            SingleWave wave = new SingleWave();
            wave.WaveEntries = new WaveEntry[] { entry };
            wave.Delay = 0.5f;
            wave.SpawnerName = "portal";
            WavesGroup group = new WavesGroup();
            group.Waves = new SingleWave[] { wave };
            // This replaces the LevelManager's wave groups with just this one group.
            world.Components.TryGetItemOfType<LevelManager>().EnemiesMgr.Groups = new WavesGroup[] { group };
        }
    }
}
