using System;
using System.Collections.Generic;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;

using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem
{
    /// <summary>
    /// Owns a separate game object carrying a rigged mesh, plus a command queue that is advanced on
    /// every Update.
    /// </summary>
    class GfxPart
    {
        GameObject gfxObject_;
        CommandQueue commandQueue_ = new CommandQueue();

        public GameObject GfxObject { get { return gfxObject_; } }
        public CommandQueue CommandQueue { get { return commandQueue_; } }

        /// <summary>
        /// Creates the graphics object in the parent's world at the parent's position.
        /// </summary>
        /// <param name="parentGameObject">object whose world and position are used</param>
        /// <param name="gameObjectName">name of the created game object</param>
        /// <param name="filename">filename of the rigged mesh</param>
        public void Initialize(GameObject parentGameObject, String gameObjectName, String filename)
        {
            // The renderer needs shadows and the animation flag set before the game object is
            // built from the component array.
            List<Component> components = new List<Component>();
            RiggedMeshRenderer renderer = new RiggedMeshRenderer( filename );
            components.Add(renderer);
            Helpers.EnableShadowsForRenderer(renderer);
            // Animation is turned off while GlobalConfig.DEBUG_NO_ANIMATIONS is set. The flag is
            // read only once, when the object is created.
            renderer.Animated = !GlobalConfig.DEBUG_NO_ANIMATIONS;

            gfxObject_ = new GameObject(gameObjectName, components.ToArray());
            parentGameObject.GameWorld.GameObjects.Add(gfxObject_);
            // The position is copied once after the object is added. The object does not follow
            // the parent later.
            gfxObject_.Position = parentGameObject.Position;
        }

        public void Update(UpdateEventArgs e)
        {
            commandQueue_.Update(e.TimeStep);
        }


    }
}
