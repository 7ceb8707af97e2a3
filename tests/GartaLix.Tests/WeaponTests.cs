/*
 * Checks heroes' weapons, turret building, the ant queen boss and a named effect in level_01. Each
 * test builds the level with LevelWorld.Create, sometimes passing a callback that changes the
 * world before it loads. Tests advance time with level.Update and check life points, lock timers,
 * money and level status. PlaceEnemy puts a ZombieHeavy at a given distance along the hero's
 * forward direction and aims the hero's weapons at it. Press starts and stops shooting at once,
 * acting as one trigger press.
 */
using System;

using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using Xunit;

namespace GartaLix.Tests
{
    public class WeaponTests
    {
        [Fact]
        public void HeroWeaponFromItsPatternShootsAndDamagesATargetInRange()
        {
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                NPCController cye = level.LevelManager.Player1;
                NPCController target = PlaceEnemy(level, cye, 5.0f);
                Weapon weapon = cye.WeaponSlotPrimary.GetActiveWeapon();

                Assert.Equal(GlobalConfig.PATTERN_NAME_PLAYER_1, weapon.Pattern.PatternName);
                cye.StartShooting();
                level.Update(1.0f);
                cye.StopShooting();

                // ticks of the pattern's damage, every 0.25 s
                float damage = target.MaxLifePoints - target.LifePoints.Value;
                // One second of shooting at a tick every 0.25 s gives 3 or 4 ticks, depending on
                // where the first tick falls; with a strength of 10 the damage lies between 30 and
                // 40.
                Assert.InRange(damage, 3 * weapon.Pattern.DamageStrength, 4 * weapon.Pattern.DamageStrength);
                // A zero remainder (to 3 decimals) means the damage is a whole number of ticks.
                Assert.Equal(0.0f, damage % weapon.Pattern.DamageStrength, 3);
            }
        }

        [Fact]
        public void ChargedWeaponLocksAfterTheAttackAndUnlocksWhenItsLockTimerRunsOut()
        {
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                NPCController chrome = level.LevelManager.Player2;
                NPCController target = PlaceEnemy(level, chrome, 2.0f);
                WeaponLockable weapon = (WeaponLockable)chrome.WeaponSlotPrimary.GetActiveWeapon();

                // A single press attacks and locks the weapon at once.
                Press(chrome);
                Assert.True(weapon.IsLocked());
                float lockTime = weapon.LockTimer;
                level.Update(0.2f);
                float afterAttack = target.LifePoints.Value;
                Assert.True(afterAttack < target.MaxLifePoints);

                // A press while locked must deal no damage; the two 0.2 s updates take 0.4 s off
                // the timer, e.g. 1.5 down to 1.1.
                Press(chrome);
                level.Update(0.2f);
                Assert.Equal(afterAttack, target.LifePoints.Value);
                Assert.Equal(lockTime - 0.4f, weapon.LockTimer, 3);

                // Runs 0.05 s past the remaining lock time so the lock surely ends within this
                // update.
                level.Update(weapon.LockTimer + 0.05f);
                Assert.False(weapon.IsLocked());
                Press(chrome);
                Assert.True(weapon.IsLocked());
                level.Update(0.2f);
                Assert.True(target.LifePoints.Value < afterAttack);
            }
        }

        [Fact]
        public void BuilderBuildsATurretOnASlotAndChargesItsCost()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithUpgradeSlot))
            {
                LevelManager manager = level.LevelManager;
                NPCController chrome = manager.Player2;
                // The index of the turret slot in the equipment group is also the menu action that
                // picks it.
                int slotIndex = chrome.GetEquipmentGroup().Slots.FindIndex(slot => slot.ObjectType == PowerDefinition.PowerType.TurretImpulseGun);
                PowerEquipmentSlot power = chrome.GetEquipmentGroup().GetEquipmentSlot(slotIndex);
                WeaponBuilder builder = chrome.GetWeaponBuilder();
                // The money left afterwards is 200 minus the slot's cost in this level, so 200
                // must cover that cost.
                manager.IncreaseMoney(200);

                Assert.True(chrome.HandleMenuAction(slotIndex));
                Assert.True(builder.IsBuildingTurret());
                MobileItem turret = builder.GetMobileItem();
                // A press while carrying places the turret, which should snap onto the upgrade
                // slot.
                Press(chrome);
                level.Update(0.1f);

                Assert.False(builder.IsCarrying());
                // Only X and Z are compared, to 3 decimals; height is left out.
                Assert.Equal(UpgradeSlotPosition.X, turret.GameObject.Position.X, 3);
                Assert.Equal(UpgradeSlotPosition.Z, turret.GameObject.Position.Z, 3);
                Assert.True(turret.GetUpgradeSlot().IsOccupied());
                Assert.Equal(200 - power.GetCostInLevel(), manager.GetMoney());
            }
        }

        [Fact]
        public void BuiltTurretFiresAtAnEnemyInRangeAndDamagesIt()
        {
            using (LevelWorld level = LevelWorld.Create("level_01", WithUpgradeSlot))
            {
                NPCController chrome = level.LevelManager.Player2;
                level.LevelManager.IncreaseMoney(200);
                chrome.HandleMenuAction(chrome.GetEquipmentGroup().Slots.FindIndex(slot => slot.ObjectType == PowerDefinition.PowerType.TurretImpulseGun));
                Press(chrome);
                NPCController enemy = PlaceEnemy(level, chrome, 10.0f);
                // The enemy list is refreshed so the new enemy is one the turret can target.
                ScriptHelpers.RefreshEnemyList(level.LevelManager);
                // its missiles fly at the pattern's default speed of 1 m/s
                level.Update(10.0f);

                Assert.True(enemy.LifePoints.Value < enemy.MaxLifePoints);
            }
        }

        [Fact]
        public void AntQueenSpawnsInABossLevelAndHerDeathWinsIt()
        {
            // The boss controller is created in the setup callback, before the level loads.
            using (LevelWorld level = LevelWorld.Create("level_01", world => world.Components.TryGetItemOfType<LevelManager>().CreateBossControllerAntQueen()))
            {
                BossAntQueen queen = level.GameWorld.GameObjects["BossAntQueen_GO"].Components.TryGetItemOfType<BossAntQueen>();
                Assert.Equal(GameplayStatesUser.GameplayStates.Default, queen.GetGameplayState());
                Assert.NotNull(queen.LeftLeg.WeaponSlotPrimary.GetActiveWeapon());

                // she stands her ground, then falls as her dead state kills her
                level.Update(5.0f);
                Assert.False(queen.IsDyingOrDead);
                // Twice the maximum life kills her whatever her current life points.
                queen.DoDamageFromNowhere(queen.MaxLifePoints * 2.0f);
                level.Update(0.5f);

                Assert.Equal(LevelManager.LevelStatus.Victory, level.LevelManager.GetLevelStatus());
            }
        }

        [Fact]
        public void AnEffectPlayedByNameIsActive()
        {
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                VfxInstance effect = level.LevelManager.VfxMgr.PlayOnPosition("BaseWreck", LevelWorld.SpawnPosition, false);
                level.Update(0.1f);

                Assert.True(effect.IsActive());
            }
        }

        /// <summary>
        /// The slot sits 1.5 left and 2 ahead of the spawn point, off the heroes' start.
        /// </summary>
        private static readonly Vector3 UpgradeSlotPosition = LevelWorld.SpawnPosition + new Vector3(-1.5f, 0.0f, 2.0f);

        private static void WithUpgradeSlot(GameWorld world)
        {
            GameObject slot = new GameObject("upgrade_slot", new MeshRenderer(), new UpgradeSlot());
            slot.Position = UpgradeSlotPosition;
            world.GameObjects.Add(slot);
        }

        private static void Press(NPCController hero)
        {
            hero.StartShooting();
            hero.StopShooting();
        }

        private static NPCController PlaceEnemy(LevelWorld level, NPCController hero, float distance)
        {
            Vector3 position = hero.GameObject.Position + distance * hero.GameObject.Forward;
            NPCController enemy = ScriptHelpers.InitNpc(level.GameWorld, "ZombieHeavy", "target", position);
            // One update runs before the enemy is revived at the same spot; only after that are
            // the hero's weapons aimed there.
            level.Update(0.1f);
            ScriptHelpers.ReviveNPCOnPosition(enemy, position);
            hero.SetTargetPositionForWeapons(position);
            return enemy;
        }
    }
}
