using System;
using System.IO;

using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.GameStates;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.Tests
{
    /// <summary>
    /// A level built in code, as a level's world file would hold it (a <see cref="LevelManager"/> and a player spawn
    /// point), joined as <c>ZombiePlanetGame.LoadLevel</c> joins a level: the game with its configuration, the session
    /// with a player profile in a temp folder whose active map is the named one, a <see cref="ZombiePlanetWorldState"/>
    /// for the map's world file, then the world's load and start events.
    /// </summary>
    public sealed class LevelWorld : IDisposable
    {
        private readonly string tempDir_;
        private readonly Host game_;
        private readonly ZombiePlanetWorldState state_;
        private float time_;

        private LevelWorld(string mapName, Action<GameWorld> fill)
        {
            // A fresh folder for each level, so its profile file never meets that of another
            // level; Dispose deletes it.
            this.tempDir_ = Path.Combine(Path.GetTempPath(), "gartalix-level-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.tempDir_);

            this.game_ = new Host();
            this.game_.UseOptions(new ZombiePlanetOptions());
            this.game_.StartSession(Path.Combine(this.tempDir_, GlobalConfig.PROFILE_FILE_NAME));

            MapDefinition map = FindMap(mapName);
            // The state's world file comes from the map found here, and the profile's selected
            // index must point at the same map.
            AppSession.Instance.ActiveProfile.SelectedMapIndex = map.Index;

            // The player has seen the controls card, so the level does not open paused on it.
            AppSession.Instance.ActiveProfile.ShownFeatureInfos.Add(GameFeatureInfo.Controls);

            // The world file is absent, so the world loads empty; the progress report after loading is where its
            // content is laid, before the state looks for the level manager.
            this.state_ = new ZombiePlanetWorldState(map.WorldFilePath, false, false, progress =>
            {
                // Reads the world through GameWorldState.Current rather than state_, because
                // state_ is assigned only after the state's constructor has returned.
                GameWorld world = GameWorldState.Current.GameWorld;
                LevelManager manager = new LevelManager();
                // An empty set of wave groups rather than null, so the level has no waves unless
                // fill adds some.
                manager.EnemiesMgr.Groups = new WavesGroup[0];
                world.Components.Add(manager);
                SpawnPoint spawn = new SpawnPoint();
                spawn.SpawnerTypeProp = SpawnPoint.SpawnerType.Player;
                GameObject spawnObject = new GameObject("player_spawn", spawn);
                spawnObject.Position = SpawnPosition;
                world.GameObjects.Add(spawnObject);
                if (fill != null)
                {
                    fill(world);
                }
            });
            this.game_.GameState = this.state_;

            // The state must be the game's state before these events are raised, and load comes
            // before start, as in a real level.
            this.GameWorld.RaiseLoadEvent(new LoadEventArgs(false, false, null));
            this.GameWorld.RaiseStartEvent(new StartEventArgs(null));
        }

        /// <summary>
        /// Where the player spawn point stands.
        /// </summary>
        public static readonly Vector3 SpawnPosition = new Vector3(10.0f, 0.0f, 20.0f);

        /// <summary>
        /// Builds, loads and starts the level of the map named <paramref name="mapName"/> in configuration.xml.
        /// </summary>
        public static LevelWorld Create(string mapName)
        {
            return new LevelWorld(mapName, null);
        }

        /// <summary>
        /// As <see cref="Create(string)"/>, with <paramref name="fill"/> adding more of the level (spawners, slots,
        /// ...) to the world before it is loaded.
        /// </summary>
        public static LevelWorld Create(string mapName, Action<GameWorld> fill)
        {
            return new LevelWorld(mapName, fill);
        }

        public ZombiePlanetWorldState State
        {
            get { return this.state_; }
        }

        public GameWorld GameWorld
        {
            get { return this.state_.GameWorld; }
        }

        public LevelManager LevelManager
        {
            get { return this.GameWorld.Components.TryGetItemOfType<LevelManager>(); }
        }

        public PlayerProfile Profile
        {
            get { return AppSession.Instance.ActiveProfile; }
        }

        /// <summary>
        /// Updates the level as the game loop does, by steps of at most 0.1 s until <paramref name="seconds"/> passed.
        /// </summary>
        public void Update(float seconds)
        {
            while (seconds > 0.0f)
            {
                // The last step takes the remainder: Update(0.25f) runs steps of 0.1, 0.1 and
                // about 0.05.
                float step = Math.Min(seconds, 0.1f);
                seconds -= step;
                // Time keeps growing across calls, so the state never sees it go back.
                this.time_ += step;
                Host.UpdateState(this.state_, this.time_, step);
            }
        }

        public void Dispose()
        {
            this.game_.Dispose();
            // A file still held in the folder leaves it behind rather than failing the test; other
            // exceptions still propagate.
            try
            {
                Directory.Delete(this.tempDir_, true);
            }
            catch (IOException)
            {
            }
        }

        private static MapDefinition FindMap(string mapName)
        {
            foreach (MapDefinition map in GameModel.MapDefinitions)
            {
                if (map.Name == mapName)
                {
                    return map;
                }
            }

            // Names are compared exactly, case included.
            throw new ArgumentException("No map named " + mapName + " in configuration.xml.", "mapName");
        }
    }
}
