/*
 * Moves a rigged mesh's joints by hand from the keyboard to try out joint motion. On start,
 * AnimationTester wraps every joint of the object's rigged model in a JointContainer that records
 * the joint's starting position and orientation and holds six DynamicFloat channels. Each update,
 * held keys set target values on a few channels of joints 1 to 3, every channel is advanced by the
 * time step, and each joint is rebuilt from its recorded pose plus the channel values. Releasing a
 * key sets that channel's target back to zero.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Engine.Input;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
#endregion

namespace GartaLix.ObjectSystem.Tests
{
    /// <summary>
    /// One joint with the pose it had at start. The three position channels are added to
    /// initialPosition_, and the three rotation channels are scaled into angles about X, Y and Z in
    /// AnimationTester.OnUpdate.
    /// </summary>
    public class JointContainer
    {
        public Engine.Graphics.Joint joint_;
        public Engine.Math.Vector3 initialPosition_ = Vector3.Zero;
        public Matrix3 initialOrientation_ = Matrix3.Identity;

        public GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat posX_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();
        public GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat posY_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();
        public GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat posZ_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();
        public GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat rotX_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();
        public GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat rotY_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();
        public GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat rotZ_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();

    }

	[GameObjectComponent]
	public class AnimationTester : Component
	{
        private Engine.Graphics.RiggedObject riggedObj_;

		#region Dynamic floats
        private GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat weightWalk_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();
        private GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat weightCarry_ = new GartaLix.ObjectSystem.SoltaNia.Utils.DynamicFloat();

        private List<JointContainer> jointContainers_ = new List<JointContainer>();
        #endregion

		protected override void OnStart(Engine.ObjectSystem.StartEventArgs e)
		{
			base.OnStart(e);

			weightWalk_.InitializeSpring(10.0f, 3.0f, 0.5f, true);
			weightCarry_.InitializeSpring(10.0f, 5.0f, 0.7f, true);
			// Playback of the model's own animation follows the global debug flag, separate from
			// the manual joint control below.
			GameObject.MeshRenderer.Animated = !GlobalConfig.DEBUG_NO_ANIMATIONS;

			// If there is no rigged object, no controllers or no joints, jointContainers_ stays
			// empty, and OnUpdate then returns early on its count check.
			riggedObj_ = GameObject.MeshRenderer.RiggedObject;
            if (riggedObj_ == null)
            {
                return;
            }

            if (riggedObj_.Controllers.Count == 0)
            {
                return;
            }

			if (riggedObj_.Joints.Count == 0)
			{
				return;
			}

			JointContainer tmpContainer;

			foreach (Joint j in riggedObj_.Joints)
			{
				tmpContainer = new JointContainer();
				tmpContainer.joint_ = j;
				// Captured once here. Each update rebuilds the joint from these values, so offsets
				// never pile up from frame to frame.
				tmpContainer.initialPosition_ = j.Position;
				tmpContainer.initialOrientation_ = j.Orientation;

				tmpContainer.posX_.InitializeSpring(100f, 2, 0.1f, true);
				tmpContainer.posY_.InitializeSpring(100f, 2, 0.1f, true);
				tmpContainer.posZ_.InitializeSpring(100f, 2, 0.1f, true);
				tmpContainer.rotX_.InitializeSpring(10f, 3, 0.5f, true);
				tmpContainer.rotY_.InitializeSpring(10f, 1, 0.6f, true);
				tmpContainer.rotZ_.InitializeSpring(10f, 1, 0.3f, true);

				jointContainers_.Add(tmpContainer);
			}

		}

        protected override void OnUpdate(UpdateEventArgs e)
        {
			base.OnUpdate(e);

			if (riggedObj_ == null)
			{
				return;
			}

			// Joints 1 to 3 are driven below, so at least four joints are needed. Joint 0 is never
			// driven.
			if (jointContainers_.Count < 4)
			{
				return;
			}

			// Every frame each key writes its target, either its signed value or zero, so a
			// channel's target is nonzero only while its key is held.
			jointContainers_[1].rotX_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.A) ? -1 : 0);
			jointContainers_[1].rotY_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.S) ? 1 : 0);
			jointContainers_[2].rotX_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.D) ? 1 : 0);
			jointContainers_[2].rotY_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.F) ? -1 : 0);

			jointContainers_[2].rotZ_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.G) ? 1 : 0);
			jointContainers_[3].rotZ_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.H) ? -1 : 0);
			jointContainers_[3].posZ_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.J) ? 2 : 0);
			jointContainers_[2].posX_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.K) ? 2 : 0);
			jointContainers_[3].posY_.SetValue(Engine.Input.InputHandler.IsKeyDown(Engine.Input.KeyCode.L) ? -2 : 0);

			Matrix3 tmpMat;
			foreach (JointContainer cont in jointContainers_)
			{
				cont.posX_.Update(e.TimeStep);
				cont.posY_.Update(e.TimeStep);
				cont.posZ_.Update(e.TimeStep);
				cont.rotX_.Update(e.TimeStep);
				cont.rotY_.Update(e.TimeStep);
				cont.rotZ_.Update(e.TimeStep);

				// Starting from the recorded orientation each frame keeps rotations from
				// compounding.
				tmpMat = cont.initialOrientation_;
				// A channel value of 1 becomes 1 * 0.5 * HalfPi, a quarter of pi (45 degrees),
				// about X or Y. The Z rotation uses a full HalfPi, so 1 there gives 90 degrees.
				tmpMat.Rotate(Axis.X, cont.rotX_.GetValue() * 0.5f * Functions.HalfPi);
				tmpMat.Rotate(Axis.Y, cont.rotY_.GetValue() * 0.5f * Functions.HalfPi);
				tmpMat.Rotate(Axis.Z, cont.rotZ_.GetValue() * 1.0f * Functions.HalfPi);
				cont.joint_.Orientation = tmpMat;
				// For example, holding J sets joint 3's posZ_ target to 2, so the joint is placed
				// at its initial position plus (0, 0, posZ_ value) as that channel moves toward 2.
				cont.joint_.Position = cont.initialPosition_ + new Vector3(cont.posX_.GetValue(), cont.posY_.GetValue(), cont.posZ_.GetValue());
			}
		}
    }
}
