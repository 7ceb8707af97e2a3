using System;

using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem;
using Xunit;

namespace GartaLix.Tests
{
    public class GameplayTests
    {
        [Fact]
        public void LoadAndStartCreateBothHeroesAtTheSpawnPoint()
        {
            using (LevelWorld level = LevelWorld.Create("level_01"))
            {
                LevelManager manager = level.LevelManager;
                Assert.NotNull(manager.Player1);
                Assert.NotNull(manager.Player2);
                Assert.Equal(3.0f, (manager.Player1.GameObject.Position - manager.Player2.GameObject.Position).Length, 3);
                Assert.Equal(LevelWorld.SpawnPosition, (manager.Player1.GameObject.Position + manager.Player2.GameObject.Position) * 0.5f);
                level.Update(1.0f);
            }
        }
    }
}
