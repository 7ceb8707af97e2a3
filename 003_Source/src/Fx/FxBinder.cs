/*
 * Attaches effects described by a rigged mesh's joint names to a game object and keeps them in
 * step with the object's lifetime. All the work goes to one FxBinderRaw. Joints are parsed once on
 * load outside design mode. References and transforms are rebuilt whenever the game object or its
 * spatial object changes. Instances are cleaned up before the game world changes, and each update
 * and the disposal are forwarded to it.
 */
using System;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.Templates;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Fx
{
    [GameObjectComponent]
    public class FxBinder : Component
    {
        FxBinderRaw fxBinderRaw_ = new FxBinderRaw();

        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);

            // Only while running
            if (!e.DesignMode)
            {
                ParseJointsNames();
            }
        }

        private void ParseJointsNames()
        {
            if (GameObject == null) return;
            RiggedObject riggedObj = GameObject.MeshRenderer.RiggedObject;
            if (riggedObj == null) return;

            // The game object is passed here, so the raw binder initialises each instance against
            // the game object rather than the rigged object.
            fxBinderRaw_.ParseJointsNames(GameWorld, riggedObj, GameObject);
          }

        protected override void Dispose(bool disposing)
        {
            fxBinderRaw_.Dispose(disposing);
            base.Dispose(disposing);
        }

        protected override void OnGameObjectChanged(EventArgs e)
        {
            base.OnGameObjectChanged(e);
            RebuildAll();
        }

        protected override void OnGameObjectSpatialObjectChanged(EventArgs e)
        {
            base.OnGameObjectSpatialObjectChanged(e);
            RebuildAll();
        }

        private void RebuildAll()
        {
            fxBinderRaw_.RefreshAllReferences();
            fxBinderRaw_.UpdateTransformAndVelocity();
        }

        protected override void OnGameWorldChanging(EventArgs e)
        {
            base.OnGameWorldChanging(e);
            fxBinderRaw_.CleanUp();
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
            fxBinderRaw_.OnUpdate(e);
        }
    }
}
