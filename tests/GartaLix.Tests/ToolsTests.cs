using System;
using System.Collections.Generic;
using System.Reflection;

using Engine.Framework;
using Engine.Graphics;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Templates;
using Xunit;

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
