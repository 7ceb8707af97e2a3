/*
 * Moves a current value toward a target on each Update call, using the rule picked by the last
 * Initialize call. A default-constructed value stays in Immediate mode and jumps to each new
 * target. SetValueWithDelay holds a target back until Update has counted its delay down, and a
 * later SetValue cancels it. Spring motion is integrated in short sub-steps and snaps to the
 * target once distance and speed both fall under the cutoff thresholds.
 */
using System;

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    /// <summary>
    /// A float value that follows its target value: at once (not initialized), linearly with a given
    /// velocity, or as a damped spring. SetValue sets the target, GetValue returns the current value.
    /// </summary>
    public struct DynamicFloat
    {
        private enum Mode
        {
            Immediate,
            Linear,
            Spring
        }

        /// <summary>
        /// A long frame is split into sub-steps of at most this length, so dt = 0.05 runs about 12
        /// spring steps instead of one large one.
        /// </summary>
        private const float MAX_SPRING_STEP = 1.0f / 240.0f;
        private const float DEFAULT_CUTOFF_VALUE = 1e-5f;
        private const float DEFAULT_CUTOFF_VELOCITY = 1e-5f;

        /// <summary>
        /// This is a struct, so reading Zero yields a copy, and calling a mutator on that copy
        /// leaves Zero unchanged.
        /// </summary>
        public static readonly DynamicFloat Zero = new DynamicFloat(0.0f);

        private Mode mode_;
        private float value_;
        private float target_;
        private float velocity_;

        /// <summary>
        /// Stored as a speed only; UpdateLinear takes the direction from the sign of the remaining
        /// distance.
        /// </summary>
        private float linearVelocity_;

        private float invMass_;
        private float tensile_;
        private float damping_;

        private bool cutoffEnabled_;
        private float cutoffValue_;
        private float cutoffVelocity_;

        private bool delayed_;
        private float delayedValue_;
        private float delayTimer_;

        /// <summary>
        /// Chaining to this() zeroes every other field, so the value starts in Immediate mode with
        /// no velocity, no cutoff and no pending delay.
        /// </summary>
        public DynamicFloat(float value)
            : this()
        {
            value_ = value;
            target_ = value;
        }

        public float GetValue()
        {
            return value_;
        }

        public void SetValue(float value)
        {
            delayed_ = false;
            target_ = value;

            // Linear and Spring modes leave value_ unchanged here and let Update move it.
            if (mode_ == Mode.Immediate)
            {
                value_ = value;
            }
        }

        public void SetValueWithDelay(float value, float delay)
        {
            if (delay <= 0.0f)
            {
                SetValue(value);
                return;
            }

            // Only one delayed target is held, so a second call replaces the first one and its
            // timer.
            delayed_ = true;
            delayedValue_ = value;
            delayTimer_ = delay;
        }

        public void SetVelocity(float velocity)
        {
            velocity_ = velocity;
        }

        /// <summary>
        /// Snaps to the current target but keeps any pending delayed target.
        /// </summary>
        public void Reset()
        {
            value_ = target_;
            velocity_ = 0.0f;
        }

        public void InitializeLinear(float velocity, bool reset = false)
        {
            mode_ = Mode.Linear;
            linearVelocity_ = Math.Abs(velocity);
            // Linear mode never uses velocity_, so it is cleared to let IsResting report true.
            velocity_ = 0.0f;

            if (reset)
            {
                Reset();
            }
        }

        public void InitializeSpring(float invMass, float tensile, float damping, bool reset = false)
        {
            mode_ = Mode.Spring;
            invMass_ = invMass;
            tensile_ = tensile;
            damping_ = damping;

            if (reset)
            {
                Reset();
            }
        }

        /// <summary>
        /// The thresholds are read only by UpdateSpring; while disabled, the 1e-5 defaults apply.
        /// </summary>
        public void SetCutoff(bool enabled, float valueThreshold, float velocityThreshold)
        {
            cutoffEnabled_ = enabled;
            cutoffValue_ = valueThreshold;
            cutoffVelocity_ = velocityThreshold;
        }

        public bool IsResting()
        {
            // Exact equality works because both moving modes finish by assigning target_ itself.
            return !delayed_ && value_ == target_ && velocity_ == 0.0f;
        }

        public void Update(float dt)
        {
            // A zero or negative step does nothing, and the delay timer does not count down
            // either.
            if (dt <= 0.0f)
            {
                return;
            }

            if (delayed_)
            {
                delayTimer_ -= dt;
                if (delayTimer_ <= 0.0f)
                {
                    // The target is applied in this same call, so motion toward it starts at once;
                    // SetValue also clears delayed_.
                    SetValue(delayedValue_);
                }
            }

            switch (mode_)
            {
                case Mode.Immediate:
                    // This also discards any velocity given through SetVelocity.
                    value_ = target_;
                    velocity_ = 0.0f;
                    break;

                case Mode.Linear:
                    UpdateLinear(dt);
                    break;

                case Mode.Spring:
                    UpdateSpring(dt);
                    break;
            }
        }

        private void UpdateLinear(float dt)
        {
            // With speed 2 and dt 0.1, step is 0.2, so from 0 toward 1 the value moves to 0.2.
            // Once the gap is 0.2 or less, the value snaps to 1.
            float step = linearVelocity_ * dt;
            float diff = target_ - value_;

            if (Math.Abs(diff) <= step)
            {
                value_ = target_;
            }
            else
            {
                value_ += Math.Sign(diff) * step;
            }
            velocity_ = 0.0f;
        }

        private void UpdateSpring(float dt)
        {
            float cutValue = cutoffEnabled_ ? cutoffValue_ : DEFAULT_CUTOFF_VALUE;
            float cutVelocity = cutoffEnabled_ ? cutoffVelocity_ : DEFAULT_CUTOFF_VELOCITY;

            while (dt > 0.0f)
            {
                float step = Math.Min(dt, MAX_SPRING_STEP);
                dt -= step;

                float force = tensile_ * (target_ - value_) - damping_ * velocity_;
                // Velocity is updated before position, and position then uses the new velocity.
                // With tensile 100, damping 0, invMass 1, gap 1 and step 1/240, velocity becomes
                // about 0.417 and value about 0.0017.
                velocity_ += force * invMass_ * step;
                value_ += velocity_ * step;

                if (Math.Abs(target_ - value_) <= cutValue && Math.Abs(velocity_) <= cutVelocity)
                {
                    value_ = target_;
                    velocity_ = 0.0f;
                    // Any leftover dt is dropped once the value has settled.
                    break;
                }
            }
        }
    }
}
