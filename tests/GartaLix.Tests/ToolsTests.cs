using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Templates;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;
using Xunit;

using Session = GartaLix.ObjectSystem.Utils.GameplaySessionLogger;

namespace GartaLix.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void FxBinderAttachesALightHolderForALightJoint()
        {
            AddTemplate("test_light", new TemplateLight());

            List<FxInstance> instances = LoadBoundModel("hand;light:test_light");

            LightHolder light = Assert.IsType<LightHolder>(Assert.Single(instances));
            Assert.Equal("hand;light:test_light", light.SpatialObjectName);
        }

        [Fact]
        public void FxBinderAttachesNothingForALightWithoutTemplate()
        {
            AddTemplate("test_light", new TemplateLight());

            Assert.Empty(LoadBoundModel("hand;light:no_such_light"));
            Assert.Empty(LoadBoundModel("hand;light"));
        }

        [Fact]
        public void SessionLoggerWritesALevelRunThatTheAnalyserReadsBack()
        {
            string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string tempHome = Path.Combine(Path.GetTempPath(), "gartalix-tools-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", tempHome);
            try
            {
                string worldName;
                Dictionary<int, NPCController> players = new Dictionary<int, NPCController>();
                Dictionary<int, Vector3> playerPositions = new Dictionary<int, Vector3>();
                Dictionary<int, bool> playerAi = new Dictionary<int, bool>();
                using (LevelWorld level = LevelWorld.Create("level_01", world =>
                {
                    LevelManager manager = world.Components.TryGetItemOfType<LevelManager>();
                    manager.GsLogger = new Session(manager);
                }))
                {
                    worldName = level.GameWorld.Name;
                    players[1] = level.LevelManager.Player1;
                    players[2] = level.LevelManager.Player2;
                    level.Update(1.5f);
                    foreach (int id in players.Keys)
                    {
                        playerPositions[id] = players[id].GameObject.Position;
                        playerAi[id] = players[id].IsControlledByAi();
                    }

                    // the level holds no enemies: checking its end wins it
                    level.LevelManager.OnCheckEndLevel(null);
                }

                // the analyser looks for the play-test folders in a folder, here the game's own storage folder
                GameplayAnalyser analyser = new GameplayAnalyser();
                analyser.DataDirectory = ZombiePlanetGame.DataStoragePath(null, false);
                GameWorld analysed = GameWorld.Load(worldName);
                analysed.Components.Add(analyser);
                analysed.RaiseLoadEvent(new LoadEventArgs(false, false, null));
                analysed.RaiseStartEvent(new StartEventArgs(null));

                Session data = (Session)typeof(GameplayAnalyser).GetField("loggerData_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(analyser);
                Assert.NotNull(data);
                Assert.IsType<Session.GSActionLevelSessionStart>(data.LoggedActions.First());
                Session.GSActionLevelSessionEnd end = Assert.IsType<Session.GSActionLevelSessionEnd>(data.LoggedActions.Last());
                Assert.Equal(LevelManager.LevelStatus.Victory, end.LvlStatus);

                List<Session.GSActionPlayerPosition> positions = data.LoggedActions.OfType<Session.GSActionPlayerPosition>().ToList();
                Assert.Equal(new[] { 1, 2 }, positions.Select(p => p.PlayerId).OrderBy(id => id));
                foreach (Session.GSActionPlayerPosition position in positions)
                {
                    Assert.Equal(playerPositions[position.PlayerId], position.Position);
                    Assert.Equal(playerAi[position.PlayerId], position.IsControlledByAi);
                }

                Assert.True(((GeometricObject)analysed.Scene.Objects.FindByName("GameplayAnalyser_GridRenderer_PlayersMovement")).Visible);
                analysed.Dispose();
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
                if (Directory.Exists(tempHome))
                {
                    Directory.Delete(tempHome, true);
                }
            }
        }

        /// <summary>
        /// Loads the game's configuration and template world as ZombiePlanetGame does, and lays a template object
        /// into the template world, whose file is absent here.
        /// </summary>
        private static void AddTemplate(string name, TemplateBase template)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!Project.ReferencedAssemblies.Contains(typeof(NPCController).Assembly))
            {
                Project.ReferencedAssemblies.Add(typeof(NPCController).Assembly);
            }

            Assert.NotNull(Project.Configuration);
            GameModel.Initialize(true, false);

            GameWorld templates = (GameWorld)typeof(GameModel).GetField("templatesWorld_", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (templates.GameObjects.TryGetNamedItem(name) == null)
            {
                templates.GameObjects.Add(new GameObject(name, template));
            }
        }

        /// <summary>
        /// Loads a world with one rigged model whose joint has the given name and an FxBinder; gives the binder's
        /// effect instances.
        /// </summary>
        private static List<FxInstance> LoadBoundModel(string jointName)
        {
            RiggedMeshRenderer renderer = new RiggedMeshRenderer("models\\test.dae");
            Joint joint = new Joint();
            joint.Name = jointName;
            renderer.RiggedObject.Joints.Add(joint);
            FxBinder binder = new FxBinder();

            GameWorld world = new GameWorld();
            world.GameObjects.Add(new GameObject("model", renderer, binder));
            world.RaiseLoadEvent(new LoadEventArgs(false, false, null));
            world.RaiseStartEvent(new StartEventArgs(null));
            world.Update(new UpdateEventArgs(0.1f, 0.1f));

            object raw = typeof(FxBinder).GetField("fxBinderRaw_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(binder);
            return (List<FxInstance>)typeof(FxBinderRaw).GetField("fxInstances_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(raw);
        }
    }
}
