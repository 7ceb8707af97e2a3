/*
 * Hides level objects that come between the camera and a human-controlled player in the two-player
 * split view. At start it gathers every VanishUser component, marks each as not vanished and
 * builds two ghost box colliders, one per player. Each frame it puts both boxes at the camera and
 * turns each one by a quaternion built from the camera-to-player vector. It then clears every
 * VanishUser's vanish state and, for players not run by AI, dispatches the box's contacts to
 * DispatchCollisionsInternal, which vanishes what they touch. Because the clear runs before the
 * dispatch, only objects touched in the current frame stay vanished.
 */
using System;
using System.Collections.Generic;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Math;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using Engine.Framework;
using Engine.Physics;
using Engine.Graphics;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.VanishSystem
{
    [GameWorldComponentAttribute]
    public class VanishManager : Component
    {
        /// <summary>
        /// Filled once in OnStart; components added to the world afterwards are not in this list.
        /// </summary>
        List<VanishUser> vanishUsers_;
        LevelManager levelManager_;

        #region inspector variables
        /// <summary>
        /// By default the box spans 2 by 2 units across and 200 units along Z, centred on the
        /// camera. Setting HalfDimensions does not resize existing colliders; the new size is used
        /// at the next RecreatePlayerCollisions.
        /// </summary>
        Vector3 halfDimensions_ = new Vector3(1, 1, 100);
        [DisplayName("Collision Box HalfDimensions")]
        public Vector3 HalfDimensions
        {
            get { return halfDimensions_; }
            set { halfDimensions_ = value; }
        }

        /// <summary>
        /// Passed to every SetVanish call, whether vanishing or restoring.
        /// </summary>
        float vanishingDegree_ = 0;
        [DisplayName("Vanishing Bottom Degree")]
        public float VanishingDegree
        {
            get { return vanishingDegree_; }
            set { vanishingDegree_ = value; }
        }
#endregion

        //auxiliar collider data for calculating collision with players
        YawPitchRoll ypr = YawPitchRoll.Zero;
        /// <summary>
        /// Replaced as a pair by RecreatePlayerCollisions.
        /// </summary>
        Ghost colPlayer1_;
        Ghost colPlayer2_;

        public VanishManager()
        {

        }

        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);

            vanishUsers_ = new List<VanishUser>();
            levelManager_ = GameWorld.Components.TryGetItemOfType<LevelManager>();

            // initialize VanishUser components

            IEnumerable<Component> userList = GameWorld.GameObjects.FindAllComponentsByType<VanishUser>();

            // When the search yields no list, OnStart returns before the error messages and before
            // the player colliders are built.
            if (userList == null)
                return;

            foreach (VanishUser user in userList)
            {
                vanishUsers_.Add(user);
                user.SetVanish(false, vanishingDegree_);
            }

            // error assertions
            if(vanishUsers_ == null)
            {
                System.Console.WriteLine("ERROR: NO VANISH USERS FOUND");
            }

            if(levelManager_ == null)
            {
                System.Console.WriteLine("ERROR: NO LEVEL MANAGER FOUND");
            }

            RecreatePlayerCollisions();
        }

        internal void RecreatePlayerCollisions()
        {
            // dispose old colliders
            if (colPlayer1_ != null)
            {
                // A collider still attached to an owner is removed from that owner's collider list
                // before it is disposed.
                if (colPlayer1_.HasOwner)
                {
                    colPlayer1_.Owner.Colliders.Remove(colPlayer1_);
                }

                colPlayer1_.Dispose();
                colPlayer1_ = null;
            }

            if (colPlayer2_ != null)
            {
                if (colPlayer2_.HasOwner)
                {
                    colPlayer2_.Owner.Colliders.Remove(colPlayer2_);
                }

                colPlayer2_.Dispose();
                colPlayer2_ = null;
            }

            // create new ones
            Box g = new Box(Vector3.Zero, Matrix3.Identity, halfDimensions_);
            Shape collisionShape = new Shape(g);
            colPlayer1_ = new Ghost("_camera_collider_player1", collisionShape);

            Box gg = new Box(Vector3.Zero, Matrix3.Identity, halfDimensions_);
            Shape collisionShape2 = new Shape(gg);
            colPlayer2_ = new Ghost("_camera_collider_player2", collisionShape2);

            GameWorld.DynamicsWorld.Colliders.Add(colPlayer1_);
            // The ghosts report contacts without a physical response; category 8192 and mask 16
            // limit which colliders they are tested against.
            colPlayer1_.CollisionResponse = false;
            colPlayer1_.CollisionCategory = 8192;
            colPlayer1_.CollisionMask = 16;

            GameWorld.DynamicsWorld.Colliders.Add(colPlayer2_);
            colPlayer2_.CollisionResponse = false;
            colPlayer2_.CollisionCategory = 8192;
            colPlayer2_.CollisionMask = 16;
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // this logic is for twoplayer split camera view seams
            Camera cam = GameWorld.Camera;

            // camera position
            Vector3 camPos = cam.Position;

            // get player positions
            Vector3 p1_camPos = levelManager_.Player1.GameObject.Position - camPos;
            Vector3 p2_camPos = levelManager_.Player2.GameObject.Position - camPos;

            // quaternions for rotations
            Quaternion p1Q = new Quaternion(p1_camPos);
            Quaternion p2Q = new Quaternion(p2_camPos);


            // Recreate Player Collider For Each player

            colPlayer1_.Position = camPos;
            colPlayer2_.Position = camPos;

            colPlayer1_.Orientation = Matrix3.FromQuaternion(p1Q);
            colPlayer2_.Orientation = Matrix3.FromQuaternion(p2Q);

            foreach (VanishUser user in vanishUsers_)
            {
                user.SetVanish(false, vanishingDegree_);
            }

            // AI-driven players dispatch nothing, so objects near them stay visible this frame.
            if (!levelManager_.Player1.IsControlledByAi())
            {
                colPlayer1_.DispatchCollisions(new CollisionDelegate(DispatchCollisionsInternal));
            }

            if (!levelManager_.Player2.IsControlledByAi())
            {
                colPlayer2_.DispatchCollisions(new CollisionDelegate(DispatchCollisionsInternal));
            }
        }

        /// <summary>
        /// Hides every VanishUser that touches the collision box.
        /// </summary>
        /// <param name="colliderA"></param>
        /// <param name="colliderB"></param>
        /// <param name="contactPoints"></param>
        private void DispatchCollisionsInternal(Collider colliderA, Collider colliderB, ContactPoint[] contactPoints)
        {
            // The touched object is looked up by the other collider's name in the world's object
            // collection.
            GameObject obj = GameWorld.GameObjects[colliderB.Name];

            // A VanishUser on the object takes precedence; only when there is none is a
            // VanishExternalDetector vanished instead, and objects with neither are left alone.
            VanishUser user = obj.Components.TryGetItemOfType<VanishUser>();
            if (user != null)
            {
                user.SetVanish(true, vanishingDegree_);
                return;
            }

            VanishExternalDetector ext = obj.Components.TryGetItemOfType<VanishExternalDetector>();
            if (ext != null)
            {
                ext.SetVanish(true, vanishingDegree_);
                return;
            }
        }
    }
}
