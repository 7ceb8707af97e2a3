/*
 * Tests two game tools by driving worlds through load, start and update by hand. The first tool is
 * the FxBinder, which turns rigged-model joint names into effect instances. The second is the
 * gameplay session logger, whose written level runs the GameplayAnalyser reads back. Each test
 * then reads a private field by reflection to see what the tool built. AddTemplate must run before
 * LoadBoundModel so the light template exists in GameModel's static template world. The session
 * tests log a level, dispose it, then open a fresh world of the same or another name for the
 * analyser.
 */
using System.Collections.Generic;
using System.Drawing;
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

            // The joint name carries "light:" and a template name; the binder should make one
            // LightHolder named after the whole joint name.
            List<FxInstance> instances = LoadBoundModel("hand;light:test_light");

            LightHolder light = Assert.IsType<LightHolder>(Assert.Single(instances));
            Assert.Equal("hand;light:test_light", light.SpatialObjectName);
        }

        [Fact]
        public void FxBinderAttachesNothingForALightWithoutTemplate()
        {
            AddTemplate("test_light", new TemplateLight());

            // The known template is in place, so an empty result here comes from the name alone:
            // an unknown template, or a bare "light" tag with no template part.
            Assert.Empty(LoadBoundModel("hand;light:no_such_light"));
            Assert.Empty(LoadBoundModel("hand;light"));
        }

        [Fact]
        public void SessionLoggerWritesALevelRunThatTheAnalyserReadsBack()
        {
            using (new ConfigHome())
            {
                string worldName;
                Dictionary<int, Vector3[]> playerPaths = new Dictionary<int, Vector3[]>();
                Dictionary<int, bool> playerAi = new Dictionary<int, bool>();
                // The world name and per-player facts are copied out inside this block because the
                // level is disposed before the analyser loads a new world with the same name.
                using (LevelWorld level = CreateLoggedLevel("level_01"))
                {
                    worldName = level.GameWorld.Name;
                    NPCController[] players = { level.LevelManager.Player1, level.LevelManager.Player2 };

                    // both players stand on one spot for the first logged position; player 1 walks diagonally to the next
                    Vector3 start = players[0].GameObject.Position;
                    Vector3 walkEnd = start + new Vector3(6.0f, 0.0f, 6.0f);
                    // Player 2 is moved onto player 1's start so both players' first logged
                    // position equals start.
                    players[1].SetPhysicsPosition(start);
                    // The test expects exactly one logged position per player from each of these
                    // two updates (1.5 s, then 1.0 s), so a change to how often the logger samples
                    // changes those counts.
                    level.Update(1.5f);
                    players[0].SetPhysicsPosition(walkEnd);
                    level.Update(1.0f);
                    playerPaths[1] = new[] { start, walkEnd };
                    // Player 2 never moves, so its expected path is start twice.
                    playerPaths[2] = new[] { start, start };
                    for (int id = 1; id <= 2; id++)
                    {
                        // Ids run 1 and 2 while the array is zero-based; the AI flag is stored per
                        // id so every logged position can be checked against it.
                        playerAi[id] = players[id - 1].IsControlledByAi();
                    }

                    // the level holds no enemies: checking its end wins it
                    level.LevelManager.OnCheckEndLevel(null);
                }

                GameWorld analysed;
                Session data = Analyse(worldName, out analysed);
                Assert.NotNull(data);
                // The session must open with a start action and close with an end action that
                // carries the Victory status set by OnCheckEndLevel.
                Assert.IsType<Session.GSActionLevelSessionStart>(data.LoggedActions.First());
                Session.GSActionLevelSessionEnd end = Assert.IsType<Session.GSActionLevelSessionEnd>(data.LoggedActions.Last());
                Assert.Equal(LevelManager.LevelStatus.Victory, end.LvlStatus);

                List<Session.GSActionPlayerPosition> positions = data.LoggedActions.OfType<Session.GSActionPlayerPosition>().ToList();
                for (int id = 1; id <= 2; id++)
                {
                    // Compares the positions in logged order, so both count and sequence must
                    // match the expected path.
                    Assert.Equal(playerPaths[id], positions.Where(p => p.PlayerId == id).Select(p => p.Position));
                }
                foreach (Session.GSActionPlayerPosition position in positions)
                {
                    Assert.Equal(playerAi[position.PlayerId], position.IsControlledByAi);
                }

                // The analyser adds this named layer to the scene; the other test shows it stays
                // hidden when no session was loaded.
                GeometricObject layer = (GeometricObject)analysed.Scene.Objects.FindByName(MovementLayerName);
                Assert.True(layer.Visible);

                // the walk is the diagonal of the layer's picture: lit halfway along it, dark in the corners off it
                Bitmap image = (Bitmap)layer.Materials[0].ColorMap.TextureImage.BaseImage;
                // The walk moves equally in X and Z (6 and 6), so on a square picture it maps to
                // the diagonal from (0,0) to the far corner: the centre is lit, and the two other
                // corners stay black.
                Assert.Equal(image.Width, image.Height);
                Assert.NotEqual(Color.Black.ToArgb(), image.GetPixel(image.Width / 2, image.Height / 2).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(image.Width - 1, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(0, image.Height - 1).ToArgb());
                analysed.Dispose();
            }
        }

        [Fact]
        public void AnalyserLeavesSessionsOfOtherLevelsOut()
        {
            using (new ConfigHome())
            {
                // Logs a level_01 session and disposes it at once, so stored data exists only for
                // another level.
                CreateLoggedLevel("level_01").Dispose();

                GameWorld analysed;
                // No session matches level_02, so the analyser's logger data stays null and its
                // movement layer is not shown.
                Assert.Null(Analyse("level_02", out analysed));
                Assert.False(((GeometricObject)analysed.Scene.Objects.FindByName(MovementLayerName)).Visible);
                analysed.Dispose();
            }
        }

        /// <summary>
        /// Scene object name the analyser gives its players' movement picture; the tests find the
        /// layer by it.
        /// </summary>
        private const string MovementLayerName = "GameplayAnalyser_GridRenderer_PlayersMovement";

        /// <summary>
        /// A level built in code with a session logger, set before the level loads so its start is logged.
        /// </summary>
        private static LevelWorld CreateLoggedLevel(string mapName)
        {
            // The callback gets the world before it loads, so the logger is on the LevelManager
            // when the level start is logged.
            return LevelWorld.Create(mapName, world =>
            {
                LevelManager manager = world.Components.TryGetItemOfType<LevelManager>();
                manager.GsLogger = new Session(manager);
            });
        }

        /// <summary>
        /// Starts a GameplayAnalyser in a world of the given name, looking for play-test folders in the game's own
        /// storage folder; gives the session data it loaded.
        /// </summary>
        private static Session Analyse(string worldName, out GameWorld analysed)
        {
            GameplayAnalyser analyser = new GameplayAnalyser();
            analyser.DataDirectory = ZombiePlanetGame.DataStoragePath(null, false);
            analysed = GameWorld.Load(worldName);
            analysed.Components.Add(analyser);
            // Load is raised before Start, in the engine's order; the analyser's private data is
            // read only after both.
            analysed.RaiseLoadEvent(new LoadEventArgs(false, false, null));
            analysed.RaiseStartEvent(new StartEventArgs(null));

            // Reads the private loggerData_ field; renaming that field breaks this helper at run
            // time.
            return (Session)typeof(GameplayAnalyser).GetField("loggerData_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(analyser);
        }

        /// <summary>
        /// Loads the game's configuration and template world as ZombiePlanetGame does, and lays a template object
        /// into the template world, whose file is absent here.
        /// </summary>
        private static void AddTemplate(string name, TemplateBase template)
        {
            Host.UseOutputFolder();

            Assert.NotNull(Project.Configuration);
            // GameModel is static state shared across tests, so the template world can already
            // hold the name from an earlier test; the check below keeps the name from being added
            // twice.
            GameModel.Initialize(true, false);

            // templatesWorld_ is a private static field, so it is read with a null target.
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
            // The joint is added to the renderer's rigged object so the binder finds it by its
            // name.
            renderer.RiggedObject.Joints.Add(joint);
            FxBinder binder = new FxBinder();

            GameWorld world = new GameWorld();
            world.GameObjects.Add(new GameObject("model", renderer, binder));
            world.RaiseLoadEvent(new LoadEventArgs(false, false, null));
            world.RaiseStartEvent(new StartEventArgs(null));
            // One 0.1 s update after load and start gives the binder its chance to create
            // instances before they are read.
            world.Update(new UpdateEventArgs(0.1f, 0.1f));

            // Two reflection steps: the binder's private FxBinderRaw, then that object's private
            // instance list.
            object raw = typeof(FxBinder).GetField("fxBinderRaw_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(binder);
            return (List<FxInstance>)typeof(FxBinderRaw).GetField("fxInstances_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(raw);
        }
    }
}
