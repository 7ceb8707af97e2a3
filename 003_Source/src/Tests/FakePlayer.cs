/*
 * Test component that moves its object on the horizontal plane with W, A, S and D, relative to the
 * active camera's facing. It then places the object named "camera_01" 25 units behind it, at that
 * camera's own height. The camera is looked up once in OnStart, and OnUpdate uses it on every
 * frame.
 */
using System;

using Engine.Math;
using Engine.ObjectSystem;
using Engine.Input;
using Engine.Framework;


namespace GartaLix.ObjectSystem.Tests
{
    [GameObjectComponent]
    public class FakePlayer : Engine.ObjectSystem.Component
    {
        Engine.ObjectSystem.GameObject cameraObj_;


        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);
            cameraObj_ = GameWorld.GameObjects.TryGetNamedItem("camera_01");
        }

		public FakePlayer()
		{
		}

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            Vector3 forward = Engine.Math.Vector3.UnitZ * GameWorld.Scene.ActiveCamera.Orientation;
            // Flattening and renormalizing keep movement horizontal whatever the camera's pitch.
            forward.Y = 0;
            forward.Normalize();

            Vector3 lat = Engine.Math.Vector3.Cross(forward, Engine.Math.Vector3.UnitY);

            Vector3 move = Vector3.Zero;

            if (InputHandler.IsKeyDown(KeyCode.W))
            {
                move += forward;
            }
            if (InputHandler.IsKeyDown(KeyCode.S))
            {
                move -= forward;
            }
            if (InputHandler.IsKeyDown(KeyCode.A))
            {
                move += lat;
            }
            if (InputHandler.IsKeyDown(KeyCode.D))
            {
                move -= lat;
            }

            // Normalizing keeps diagonals from being faster: W and A together give length about
            // 1.41, scaled to 1. Opposite keys cancel to zero, which is left unnormalized.
            if (move.LengthSquared > 0)
            {
                move.Normalize();
            }

            // Speed is 20 units per unit of time step.
            GameObject.Position += 20f * e.TimeStep * move;

            Vector3 v = GameObject.Position -25f * forward;
            v.Y = cameraObj_.Position.Y;
            cameraObj_.Position = v; 
        }
    }
}
