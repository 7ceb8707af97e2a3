/*
 * Moves a game object's position and local rotation, and the zoom factor of a PerspectiveCamera on
 * the same object, to the pose of another PerspectiveCamera. Late initialization finds that camera
 * component. MoveToState snaps to the target pose at once. BlendToState captures the current pose
 * and sets up seven ease-in-out interpolators, one per position axis, rotation axis and zoom,
 * toward the target over a duration. Each update advances all seven by the time step and writes
 * their values back, but only while the game is not paused and the last requested duration is
 * positive.
 */
using System;

using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;
using Engine.Input;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem
{
    [GameObjectComponent]
    public class CutsceneCamera : BaseComponent
    {
        //================================================================================
        //################################################################################
        PerspectiveCamera internalCamera_;

        /// <summary>
        /// Start and end pose of the current transition; they only seed the interpolators and are
        /// not read during updates.
        /// </summary>
        Vector3 startPos_ = new Vector3(0, 0, 0);
        Euler startRot_ = new Euler();
        float startZoomFactor_;
        Vector3 endPos_ = new Vector3(0, 0, 0);
        Euler endRot_ = new Euler();
        float endZoomFactor_;
        /// <summary>
        /// Length of the current blend, in the units of e.TimeStep; MoveToState sets it to zero,
        /// which makes OnUpdate skip all work so the snapped pose is not overwritten.
        /// </summary>
        float actionDuration_;

        /// <summary>
        /// All seven interpolators are initialized together in MoveToState or BlendToState and
        /// advanced together in OnUpdate.
        /// </summary>
        SmoothInterpolation interpPosX_ = new SmoothInterpolation();
        SmoothInterpolation interpPosY_ = new SmoothInterpolation();
        SmoothInterpolation interpPosZ_ = new SmoothInterpolation();
        SmoothInterpolation interpRotX_ = new SmoothInterpolation();
        SmoothInterpolation interpRotY_ = new SmoothInterpolation();
        SmoothInterpolation interpRotZ_ = new SmoothInterpolation();
        SmoothInterpolation interpZoomFactor_ = new SmoothInterpolation();
        //================================================================================
        public PerspectiveCamera InternalPerspectiveCamera
        {
            get { return this.internalCamera_; }
        }
        //--------------------------------------------------------------------------------
        protected override void InitializeLate()
        {
            base.InitializeLate();
            this.BindInternalCamera();
        }
        //--------------------------------------------------------------------------------
        public void BindInternalCamera()
        {
            // Takes the PerspectiveCamera component found on this object; if none is found, it
            // only prints a warning and leaves the field null.
            this.internalCamera_ = this.GameObject.Components.TryGetItemOfType<PerspectiveCamera>();
            if (internalCamera_ == null)
            {
                System.Console.WriteLine("WARNING: internal camera (PerspectiveCamera) not found in object: {0}", this.GameObject.Name);
                return;
            }
        }
        //--------------------------------------------------------------------------------
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // While paused the interpolators get no time steps, so the blend resumes where it
            // stopped.
            if (this.IsGamePaused)
                return;
            // A duration of zero or less means no blend is active, either at start or after
            // MoveToState.
            if (this.actionDuration_ <= 0)
                return;

            interpPosX_.Update(e.TimeStep);
            interpPosY_.Update(e.TimeStep);
            interpPosZ_.Update(e.TimeStep);

            interpRotX_.Update(e.TimeStep);
            interpRotY_.Update(e.TimeStep);
            interpRotZ_.Update(e.TimeStep);

            interpZoomFactor_.Update(e.TimeStep);

            float x = interpPosX_.Value;
            float y = interpPosY_.Value;
            float z = interpPosZ_.Value;

            float rotX = interpRotX_.Value;
            float rotY = interpRotY_.Value;
            float rotZ = interpRotZ_.Value;

            float zoom = interpZoomFactor_.Value;

            this.GameObject.Position = new Vector3(x, y, z);
            // Only the three angles come from the interpolators; the object's existing rotation
            // order is kept.
            this.GameObject.LocalRotation = new Euler(rotX, rotY, rotZ, GameObject.LocalRotation.Order);
            this.internalCamera_.ZoomFactor = zoom;
        }

        //--------------------------------------------------------------------------------
        public void MoveToState(PerspectiveCamera state)
        {
            // Start and end are both the target, so the interpolators get equal endpoints and zero
            // duration, and OnUpdate then leaves the object alone.
            if (state == null)
                return;

            this.startPos_ = state.GameObject.Position;
            this.startRot_ = state.GameObject.LocalRotation;
            this.startZoomFactor_ = state.ZoomFactor;

            this.endPos_ = state.GameObject.Position;
            this.endRot_ = state.GameObject.LocalRotation;
            this.endZoomFactor_ = state.ZoomFactor;

            this.actionDuration_ = 0;

            // The pose is applied right here because OnUpdate does nothing while the duration is
            // zero.
            this.GameObject.Position = this.startPos_;
            this.GameObject.LocalRotation = this.startRot_;
            this.internalCamera_.ZoomFactor = this.startZoomFactor_;

            SmoothInterpolation.InterpolationType interpolType = SmoothInterpolation.InterpolationType.EaseInOut;
            interpPosX_.Initialize(startPos_.X, endPos_.X, this.actionDuration_, interpolType);
            interpPosY_.Initialize(startPos_.Y, endPos_.Y, this.actionDuration_, interpolType);
            interpPosZ_.Initialize(startPos_.Z, endPos_.Z, this.actionDuration_, interpolType);

            interpRotX_.Initialize(startRot_.X, endRot_.X, this.actionDuration_, interpolType);
            interpRotY_.Initialize(startRot_.Y, endRot_.Y, this.actionDuration_, interpolType);
            interpRotZ_.Initialize(startRot_.Z, endRot_.Z, this.actionDuration_, interpolType);

            interpZoomFactor_.Initialize(startZoomFactor_, endZoomFactor_, this.actionDuration_, interpolType);
        }
        //--------------------------------------------------------------------------------
        public void BlendToState(PerspectiveCamera state, float duration = 1.0f)
        {
            if (state == null)
                return;

            // The blend starts from this object's current pose, so calling it during a blend
            // continues from wherever the previous blend had reached.
            this.startPos_ = this.GameObject.Position;
            this.startRot_ = this.GameObject.LocalRotation;
            this.startZoomFactor_ = this.internalCamera_.ZoomFactor;

            this.endPos_ = state.GameObject.Position;
            this.endRot_ = state.GameObject.LocalRotation;
            this.endZoomFactor_ = state.ZoomFactor;

            this.actionDuration_ = duration;

            // Only the end angles are shifted, so each axis turns the shorter way round; the start
            // stays the current angle.
            endRot_.X = CorrectEulerAngle(startRot_.X, endRot_.X);
            endRot_.Y = CorrectEulerAngle(startRot_.Y, endRot_.Y);
            endRot_.Z = CorrectEulerAngle(startRot_.Z, endRot_.Z);

            SmoothInterpolation.InterpolationType interpolType = SmoothInterpolation.InterpolationType.EaseInOut;
            interpPosX_.Initialize(startPos_.X, endPos_.X, this.actionDuration_, interpolType);
            interpPosY_.Initialize(startPos_.Y, endPos_.Y, this.actionDuration_, interpolType);
            interpPosZ_.Initialize(startPos_.Z, endPos_.Z, this.actionDuration_, interpolType);

            interpRotX_.Initialize(startRot_.X, endRot_.X, this.actionDuration_, interpolType);
            interpRotY_.Initialize(startRot_.Y, endRot_.Y, this.actionDuration_, interpolType);
            interpRotZ_.Initialize(startRot_.Z, endRot_.Z, this.actionDuration_, interpolType);

            interpZoomFactor_.Initialize(startZoomFactor_, endZoomFactor_, this.actionDuration_, interpolType);
        }
        //--------------------------------------------------------------------------------
        private float CorrectEulerAngle(float start, float end)
        {
            // Example: start 0.1 and end 6.2 give a distance of 6.1, which is more than π. coeff =
            // floor(6.1/6.283 + 0.5) = 1. Because end > start, end becomes 6.2 − 6.283 = −0.083,
            // so the blend turns 0.183 instead of 6.1. A distance of π or less returns end
            // unchanged.
            float angleDist = System.Math.Abs(end - start);
            // Rounds the distance to the nearest whole number of full turns; it is at least 1
            // whenever the distance is more than π.
            int coeff = (int)System.Math.Floor(angleDist / (2.0f * Functions.Pi) + 0.5f);
            if (angleDist > Functions.Pi)
            {
                // if the distance is greater than "half the circle", then interpolated in the other direction
                if (end > start)
                {
                    end = end - ((float)coeff * 2.0f * Functions.Pi);
                }
                else
                {
                    end = end + ((float)coeff * 2.0f * Functions.Pi);
                }
            }
            return end;
        }
        //--------------------------------------------------------------------------------

    }
}
