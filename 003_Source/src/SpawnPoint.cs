using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem
{
    /// <summary>
    /// Marks a place in the level where players, bosses or enemies appear.
    /// </summary>
    [GameObjectComponent]
    public class SpawnPoint : Component
    {
        /// <summary>
        /// Player is the default. PatternName is only read for standalone enemy spawn points and
        /// defaults to an empty string.
        /// </summary>
        public enum SpawnerType
        {
            Player,
            Enemy,
            Boss,
            BossAttack
        }

        [System.ComponentModel.DisplayName("Spawner type")]
        [System.ComponentModel.Category("Spawner")]
        public SpawnerType SpawnerTypeProp
        {
            get { return spawnerType_; }
            set { spawnerType_ = value; }
        }

        /// <summary>
        /// Character pattern spawned here (used by standalone enemy spawn points).
        /// </summary>
        [System.ComponentModel.DisplayName("Pattern name")]
        [System.ComponentModel.Category("Spawner")]
        public string PatternName
        {
            get { return patternName_; }
            set { patternName_ = value; }
        }

        SpawnerType spawnerType_ = SpawnerType.Player;
        string patternName_ = "";
    }
}
