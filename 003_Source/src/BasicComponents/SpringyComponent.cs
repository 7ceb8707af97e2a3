using System.ComponentModel;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using System;


using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;

/// <namespace>
/// GartaLix.ObjectSystem.BasicComponents
/// </namespace>
namespace GartaLix.ObjectSystem.BasicComponents
{
    /// <summary>
    /// Represents a GameObject component that introduces springy behavior to position, rotation, scale, and dissolve attributes.
    /// </summary>
    [GameObjectComponent]
    public class SpringyComponent : VoicesContainerComponent
    {
        /// <summary>
        /// !!! Do not change the initial values !!!, except if you want to affect every object in the game
        /// </summary>
        private Vector3 initialPos_ = new Vector3();
        private Euler initialRot_ = new Euler();
        private Vector3 initialScale_ = new Vector3();



        /// <summary>
        /// Springy params, that represent:
        /// X,Y,Z - World position of the object
        /// X,Y,Z - Euler rotation of the object (in Deg)
        /// X,Y,Z - Local scale
        /// Dissolve - the dissolve intensity vector
        /// </summary>
        private DynamicFloat posX_ = new DynamicFloat();
        private DynamicFloat posY_ = new DynamicFloat();
        private DynamicFloat posZ_ = new DynamicFloat();
        private DynamicFloat rotX_ = new DynamicFloat();
        private DynamicFloat rotY_ = new DynamicFloat();
        private DynamicFloat rotZ_ = new DynamicFloat();
        private DynamicFloat scaleX_ = new DynamicFloat();
        private DynamicFloat scaleY_ = new DynamicFloat();
        private DynamicFloat scaleZ_ = new DynamicFloat();

        private DynamicFloat dissolve_ = new DynamicFloat();



        // Flags to indicate which attributes will be affected by the springy system
        private bool affectPosition_;
        /// <summary>
        /// Each flag gates the per-frame update and the Set, Shake and Reset methods of its
        /// attribute. With a flag off, the SetSpringy methods write straight to the object (except
        /// the flag-based rotation overload), and the Update method never runs, so direct writes
        /// stay.
        /// </summary>
        private bool affectRotation_;
        private bool affectScale_;
        private bool affectDissolve_;

        /// <summary>
        /// Read from the mesh renderer at init, or 0 without one; UpdateDissolve blends the spring
        /// value on top of it.
        /// </summary>
        private float initialDissolve_;

        /// <summary>
        /// Only position and rotation honour this flag. Scale always multiplies initialScale_, and
        /// dissolve always blends with initialDissolve_.
        /// </summary>
        private bool absoluteValues_;





        /// <summary>
        /// Gets or sets the absolute values flag.
        /// When true, set values are absolute positions.
        /// When false, set values are relative to the initial position.
        /// </summary>
        [Category("Springy behaviour")]
        public bool AbsoluteValues
        {
            get { return absoluteValues_; }
            set { absoluteValues_ = value; }
        }

        /// <summary>
        /// Gets or sets the flag to enable springy position.
        /// </summary>
        [Category("Springy behaviour")]
        public bool EnableSpringyPosition
        {
            get { return affectPosition_; }
            set { affectPosition_ = value; }
        }

        /// <summary>
        /// Gets or sets the flag to enable springy rotation.
        /// </summary>
        [Category("Springy behaviour")]
        public bool EnableSpringyRotation
        {
            get { return affectRotation_; }
            set { affectRotation_ = value; }
        }

        /// <summary>
        /// Gets or sets the flag to enable springy scale.
        /// </summary>
        [Category("Springy behaviour")]
        public bool EnableSpringyScale
        {
            get { return affectScale_; }
            set { affectScale_ = value; }
        }

        /// <summary>
        /// Gets or sets the flag to enable springy dissolve.
        /// </summary>
        [Category("Springy behaviour")]
        public bool EnableSpringyDissolve
        {
            get { return affectDissolve_; }
            set { affectDissolve_ = value; }
        }



        /// <summary>
        /// Initializes the component after all other necessary changes.
        /// </summary>
        protected override void InitializeLate()
        {
            // base.InitializeLate runs first; the initial pose below is taken from the object as
            // it then stands, and relative mode offsets from it.
            base.InitializeLate();

            // Without a GameObject the whole setup is skipped: initial pose, spring params,
            // cutoffs and scale start values keep their constructed state.
            if (GameObject == null)
            {
                System.Console.WriteLine("SpringyComponent fatal error: GameObject == null");

                return;
            }


            // Initial object params
            ResetInitialPosition();
            ResetInitialRotation();
            ResetInitialScale();
            ResetInitialDissolve();



            // Default springy params
            SetSpringyParams(SpringyFlags.Position, 10f, 3f, 0.5f, true);
            // Defaults pass reset as true, so earlier spring state is dropped. Dissolve gets no
            // spring here; it is set up below.
            SetSpringyParams(SpringyFlags.Rotation, 10f, 6f, 1f, true);
            SetSpringyParams(SpringyFlags.Scale, 10f, 6f, 1f, true);



            // Cutoff values
            posX_.SetCutoff(true, 1e-3f, 1e-4f);
            posY_.SetCutoff(true, 1e-3f, 1e-4f);
            posZ_.SetCutoff(true, 1e-3f, 1e-4f);

            // Rotation uses a larger first cutoff value (5e-3) than position and scale (1e-3).
            rotX_.SetCutoff(true, 5e-3f, 1e-4f);
            rotY_.SetCutoff(true, 5e-3f, 1e-4f);
            rotZ_.SetCutoff(true, 5e-3f, 1e-4f);

            scaleX_.SetCutoff(true, 1e-3f, 1e-4f);
            scaleY_.SetCutoff(true, 1e-3f, 1e-4f);
            scaleZ_.SetCutoff(true, 1e-3f, 1e-4f);

            scaleX_.SetValue(1f); // Scale XYZ set to default value for scale of 1. 
            scaleY_.SetValue(1f);
            scaleZ_.SetValue(1f);
            // Scale springs are multipliers of initialScale_, so their rest value must be 1; at 0
            // UpdateScale would shrink the object to zero size. Reset runs after SetValue; keep
            // this order.
            scaleX_.Reset();
            scaleY_.Reset();
            scaleZ_.Reset();



            // Dissolve always uses the linear system
            dissolve_.InitializeLinear(1f, true);
        }



        /// <summary>
        /// Updates the component each frame.
        /// </summary>
        /// <param name="e">The update event args.</param>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // The pause check follows base.OnUpdate, so the base still updates while paused; only
            // the springs stop.
            if (IsGamePaused == true)
            {
                return;
            }


            if (GameObject == null)
            { // Happens on removing the parent game object
                return;
            }

            float dt = e.TimeStep;



            // Update component params if they are being affected
            if (affectPosition_ == true)
            {
                // Springs advance only while their flag is on; a disabled attribute keeps its
                // spring state frozen and is not written to the object.
                posX_.Update(dt);
                posY_.Update(dt);
                posZ_.Update(dt);

                UpdatePosition();
            }
            if (affectRotation_ == true)
            {
                rotX_.Update(dt);
                rotY_.Update(dt);
                rotZ_.Update(dt);

                UpdateRotation();
            }
            if (affectScale_ == true)
            {
                scaleX_.Update(dt);
                scaleY_.Update(dt);
                scaleZ_.Update(dt);

                UpdateScale();
            }
            if (affectDissolve_ == true)
            {
                dissolve_.Update(dt);

                UpdateDissolve();
            }
        }



        /// <summary>
        /// Updates the position of the GameObject based on the springy system.
        /// </summary>
        internal void UpdatePosition()
        {
            Vector3 val = new Vector3(posX_.GetValue(), posY_.GetValue(), posZ_.GetValue());

            if (absoluteValues_ == false)
            {
                // In relative mode a spring value of 0 means the initial position. Example:
                // initial (2, 0, 5) plus spring (0, 1, 0) gives (2, 1, 5).
                val = val + initialPos_;
            }

            GameObject.Position = val;
        }



        /// <summary>
        /// Updates the rotation of the GameObject based on the springy system.
        /// </summary>
        internal void UpdateRotation()
        {
            // The Euler order always comes from initialRot_, not from the object's current
            // rotation.
            Euler val = new Euler(rotX_.GetValue(), rotY_.GetValue(), rotZ_.GetValue(), initialRot_.Order);

            if (absoluteValues_ == false)
            {
                val = val + new Euler(initialRot_.X, initialRot_.Y, initialRot_.Z, initialRot_.Order);
            }

            GameObject.LocalRotation = val;
        }



        /// <summary>
        /// Updates the scale of the GameObject based on the springy system.
        /// </summary>
        private void UpdateScale()
        {
            Vector3 val = new Vector3(scaleX_.GetValue(), scaleY_.GetValue(), scaleZ_.GetValue());

            // Scale is initialScale_ times the spring value, floored at 0 so an undershoot below
            // zero never flips the object. Example: initial 2 with spring 1.2 gives 2.4; spring
            // -0.1 gives 0.
            GameObject.LocalScale = new Vector3(
                Functions.Max(initialScale_.X * val.X, 0f),
                Functions.Max(initialScale_.Y * val.Y, 0f),
                Functions.Max(initialScale_.Z * val.Z, 0f)
            );
        }



        /// <summary>
        /// Updates the dissolve of the GameObject based on the springy system.
        /// </summary>
        private void UpdateDissolve()
        {
            // Without a renderer there is nothing to dissolve, although the spring still advances.
            if (GameObject.MeshRenderer == null) {
                return;
            }       

            // Blends initial dissolve d0 with spring value s as 1 - (1 - d0)(1 - s): s = 0 keeps
            // d0, s = 1 gives 1. Example: d0 = 0.2 and s = 0.5 give 1 - 0.8 * 0.5 = 0.6.
            float val = (1f - initialDissolve_) * (1f - dissolve_.GetValue());


            // Clamped to 0..1 because the spring value is not bounded here.
            float clampedVal = Functions.Clamp((1f - val), 0f, 1f);

            GameObject.MeshRenderer.Dissolve = clampedVal;
        }



        /// <summary>
        /// Sets springy parameters for the specified attributes.
        /// </summary>
        /// <param name="flags">The flags indicating which attributes to set.</param>
        /// <param name="invMass">The inverse mass parameter.</param>
        /// <param name="tensileConst">The tensile constant parameter.</param>
        /// <param name="dampingFactor">The damping factor parameter.</param>
        /// <param name="reset">Indicates whether to reset the spring state.</param>
        internal void SetSpringyParams(SpringyFlags flags, float invMass, float tensileConst, float dampingFactor, bool reset)
        {
            // Each axis bit is tested on its own, so a combined flag value sets several attributes
            // at once and unrelated bits are ignored.
            if ((flags & SpringyFlags.PosX) != 0)
                posX_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.PosY) != 0)
                posY_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.PosZ) != 0)
                posZ_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.RotX) != 0)
                rotX_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.RotY) != 0)
                rotY_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.RotZ) != 0)
                rotZ_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.ScaleX) != 0)
                scaleX_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.ScaleY) != 0)
                scaleY_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.ScaleZ) != 0)
                scaleZ_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
            if ((flags & SpringyFlags.Dissolve) != 0)
                dissolve_.InitializeSpring(invMass, tensileConst, dampingFactor, reset);
        }



        /// <summary>
        /// Sets linear parameters for the specified attributes.
        /// </summary>
        /// <param name="flags">The flags indicating which attributes to set.</param>
        /// <param name="linearVelocity">The linear velocity parameter.</param>
        /// <param name="reset">Indicates whether to reset the linear state.</param>
        internal void SetLinearParams(SpringyFlags flags, float linearVelocity, bool reset)
        {
            if ((flags & SpringyFlags.PosX) != 0)
                posX_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.PosY) != 0)
                posY_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.PosZ) != 0)
                posZ_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.RotX) != 0)
                rotX_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.RotY) != 0)
                rotY_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.RotZ) != 0)
                rotZ_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.ScaleX) != 0)
                scaleX_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.ScaleY) != 0)
                scaleY_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.ScaleZ) != 0)
                scaleZ_.InitializeLinear(linearVelocity, reset);
            if ((flags & SpringyFlags.Dissolve) != 0)
                dissolve_.InitializeLinear(linearVelocity, reset);
        }



        /// <summary>
        /// Sets the springy position with the specified value and delay.
        /// </summary>
        /// <param name="value">The position value.</param>
        /// <param name="delay">The delay time.</param>
        internal void SetSpringyPosition(Vector3 value, float delay)
        {
            // With the flag off the value is applied at once, the delay is ignored, and the value
            // is used as an absolute world position even when AbsoluteValues is false. With the
            // flag on in relative mode, the same value is an offset from the initial position.
            if (affectPosition_ == true)
            {
                posX_.SetValueWithDelay(value.X, delay);
                posY_.SetValueWithDelay(value.Y, delay);
                posZ_.SetValueWithDelay(value.Z, delay);
            }
            else
            {
                GameObject.Position = value;
            }

        }



        /// <summary>
        /// Sets the springy rotation with the specified Euler angles and delay.
        /// </summary>
        /// <param name="x">The rotation angle around the X-axis.</param>
        /// <param name="y">The rotation angle around the Y-axis.</param>
        /// <param name="z">The rotation angle around the Z-axis.</param>
        /// <param name="delay">The delay time.</param>
        internal void SetSpringyRotation(float x, float y, float z, float delay)
        {
            if (affectRotation_ == true)
            {
                rotX_.SetValueWithDelay(x, delay);
                rotY_.SetValueWithDelay(y, delay);
                rotZ_.SetValueWithDelay(z, delay);
            }
            else
            {
                // The fallback keeps the object's current Euler order.
                GameObject.LocalRotation = new Euler(x, y, z, GameObject.LocalRotation.Order);
            }
        }



        /// <summary>
        /// Sets the springy rotation with the specified flags, value, and delay.
        /// </summary>
        /// <param name="flags">The flags indicating which rotation attributes to set.</param>
        /// <param name="value">The rotation value.</param>
        /// <param name="delay">The delay time.</param>
        internal void SetSpringyRotation(SpringyFlags flags, float value, float delay)
        {
            // Unlike the other overload, this one does nothing when rotation is not springy.
            if (affectRotation_ == true)
            {
                if ((flags & SpringyFlags.RotX) != 0)
                    rotX_.SetValueWithDelay(value, delay);

                if ((flags & SpringyFlags.RotY) != 0)
                    rotY_.SetValueWithDelay(value, delay);

                if ((flags & SpringyFlags.RotZ) != 0)
                    rotZ_.SetValueWithDelay(value, delay);
            }
        }



        /// <summary>
        /// Sets the springy scale with the specified value and delay.
        /// </summary>
        /// <param name="value">The scale value.</param>
        /// <param name="delay">The delay time.</param>
        internal void SetSpringyScale(float value, float delay)
        {
            // Uniform scale; goes through SetSpringyScaleXYZ, so the same fallback applies.
            SetSpringyScaleXYZ(
                new Vector3(value, value, value),
                delay
            );
        }



        /// <summary>
        /// Sets the springy scale with the specified XYZ values and delay.
        /// </summary>
        /// <param name="value">The scale XYZ values.</param>
        /// <param name="delay">The delay time.</param>
        internal void SetSpringyScaleXYZ(Vector3 value, float delay)
        {



            // When springy, values are multipliers of the initial scale, but the fallback writes
            // them as the raw local scale. Example: initial scale 2 and value 1 give 2 when
            // springy, 1 otherwise.
            if (affectScale_ == true)
            {
                scaleX_.SetValueWithDelay(value.X, delay);
                scaleY_.SetValueWithDelay(value.Y, delay);
                scaleZ_.SetValueWithDelay(value.Z, delay);
            }
            else
            {
                GameObject.LocalScale = value;
            }


        }



        /// <summary>
        /// Sets the springy dissolve with the specified value and delay.
        /// </summary>
        /// <param name="value">The dissolve value.</param>
        /// <param name="delay">The delay time.</param>
        internal void SetSpringyDissolve(float value, float delay)
        {
            if (affectDissolve_ == true)
            {
                dissolve_.SetValueWithDelay(value, delay);
            }
            else
            {
                // The fallback writes the raw value without the blend with initialDissolve_ that
                // UpdateDissolve applies; without a renderer it does nothing.
                if (GameObject.MeshRenderer != null) {
                    GameObject.MeshRenderer.Dissolve = value;
                }
            }
        }



        /// <summary>
        /// Shakes the springy position by applying the specified velocity along each axis.
        /// </summary>
        /// <param name="velocityX">The velocity along the X-axis.</param>
        /// <param name="velocityY">The velocity along the Y-axis.</param>
        /// <param name="velocityZ">The velocity along the Z-axis.</param>
        internal void ShakeSpringyPosition(float velocityX, float velocityY, float velocityZ)
        {
            // Shakes are ignored for attributes that are not springy.
            if (affectPosition_ == false) {
                return;
            }

            posX_.SetVelocity(velocityX);
            posY_.SetVelocity(velocityY);
            posZ_.SetVelocity(velocityZ);
        }



        /// <summary>
        /// Shakes the springy rotation by applying the specified velocity along each axis.
        /// </summary>
        /// <param name="velocityX">The velocity along the X-axis.</param>
        /// <param name="velocityY">The velocity along the Y-axis.</param>
        /// <param name="velocityZ">The velocity along the Z-axis.</param>
        internal void ShakeSpringyRotation(float velocityX, float velocityY, float velocityZ)
        {
            if (affectRotation_ == false) {
                return;
            }

            rotX_.SetVelocity(velocityX);
            rotY_.SetVelocity(velocityY);
            rotZ_.SetVelocity(velocityZ);
        }



        /// <summary>
        /// Shakes the springy scale by applying the specified velocity along each axis.
        /// </summary>
        /// <param name="velocityX">The velocity along the X-axis.</param>
        /// <param name="velocityY">The velocity along the Y-axis.</param>
        /// <param name="velocityZ">The velocity along the Z-axis.</param>
        internal void ShakeSpringyScale(float velocityX, float velocityY, float velocityZ)
        {
            if (affectScale_ == false) {
                return;
            }

            scaleX_.SetVelocity(velocityX);
            scaleY_.SetVelocity(velocityY);
            scaleZ_.SetVelocity(velocityZ);
        }



        /// <summary>
        /// Checks if the springy position is shaking.
        /// </summary>
        /// <returns>True if the springy position is shaking; otherwise, false.</returns>
        internal bool IsShakingPosition()
        {
            // Checks the springs regardless of affectPosition_; any axis not at rest counts as
            // shaking.
            if (posX_.IsResting() == false) {
                return true;
            }
            if (posY_.IsResting() == false) {
                return true;
            }
            if (posZ_.IsResting() == false) {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Checks if the springy rotation is shaking.
        /// </summary>
        /// <returns>True if the springy rotation is shaking; otherwise, false.</returns>
        internal bool IsShakingRotation()
        {
            if (rotX_.IsResting() == false) {
                return true;
            }
            if (rotY_.IsResting() == false) {
                return true;
            }
            if (rotZ_.IsResting() == false) {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Checks if the springy scale is shaking.
        /// </summary>
        /// <returns>True if the springy scale is shaking; otherwise, false.</returns>
        internal bool IsShakingScale()
        {
            if (scaleX_.IsResting() == false) {
                return true;
            }
            if (scaleY_.IsResting() == false) {
                return true;
            }
            if (scaleZ_.IsResting() == false) {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Resets the initial position of the GameObject to its current position.
        /// </summary>
        internal void ResetInitialPosition()
        {
            // Base for relative position from the next update on. Call this after moving the
            // object by other means, or relative mode puts it back at the old base.
            initialPos_ = GameObject.Position;
        }



        /// <summary>
        /// Resets the initial rotation of the GameObject to its current local rotation.
        /// </summary>
        internal void ResetInitialRotation()
        {
            initialRot_ = GameObject.LocalRotation;
        }



        /// <summary>
        /// Resets the initial scale of the GameObject to its current local scale.
        /// </summary>
        internal void ResetInitialScale()
        {
            initialScale_ = GameObject.LocalScale;
        }

        internal void ResetInitialDissolve()
        {
            // Without a renderer the base is 0, so UpdateDissolve's result equals the spring value
            // clamped to 0..1.
            initialDissolve_ = (GameObject.MeshRenderer != null) ? (GameObject.MeshRenderer.Dissolve) : (0f);

        }


        /// <summary>
        /// Resets the springy position of the GameObject.
        /// </summary>
        internal void ResetSpringyPosition()
        {

            if (affectPosition_ == false) {
                return;
            }

            posX_.Reset();
            posY_.Reset();
            posZ_.Reset();

            // Writes the result at once, so the reset shows in the same frame instead of on the
            // next update.
            UpdatePosition();
        }



        /// <summary>
        /// Resets the springy rotation of the GameObject.
        /// </summary>
        internal void ResetSpringyRotation()
        {
            if (affectRotation_ == false) {
                return;
            }

            rotX_.Reset();
            rotY_.Reset();
            rotZ_.Reset();

            UpdateRotation();
        }



        /// <summary>
        /// Resets the springy scale of the GameObject.
        /// </summary>
        internal void ResetSpringyScale()
        {
            if (affectScale_ == false) {
                return;
            }

            scaleX_.Reset();
            scaleY_.Reset();
            scaleZ_.Reset();

            UpdateScale();
        }



        /// <summary>
        /// Resets the springy dissolve of the GameObject.
        /// </summary>
        internal void ResetSpringyDissolve()
        {
            if (affectDissolve_ == false) {
                return;
            }

            dissolve_.Reset();

            UpdateDissolve();
        }
    }
}
