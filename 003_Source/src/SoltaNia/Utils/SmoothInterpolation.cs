using Engine.Math;

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    /// <summary>
    /// A float that runs from a start value to an end value over a given duration along an easing curve.
    /// Initialize starts the run, Update advances it, Value returns the current value.
    /// </summary>
    public class SmoothInterpolation
    {
        public enum InterpolationType
        {
            EaseInOut
        }

        private float start_;
        private float end_;
        private float duration_;
        private float time_;
        private InterpolationType type_;

        public float Value
        {
            get
            {
                if (duration_ <= 0.0f)
                {
                    return end_;
                }

                float t = Functions.Clamp(time_ / duration_, 0.0f, 1.0f);
                switch (type_)
                {
                    case InterpolationType.EaseInOut:
                    default:
                        t = Functions.SmoothStep(0.0f, 1.0f, t);
                        break;
                }

                return Functions.Lerp(start_, end_, t);
            }
        }

        public void Initialize(float start, float end, float duration, InterpolationType type)
        {
            start_ = start;
            end_ = end;
            duration_ = duration;
            type_ = type;
            time_ = 0.0f;
        }

        public void Update(float timeStep)
        {
            time_ = System.Math.Min(time_ + timeStep, System.Math.Max(duration_, 0.0f));
        }
    }
}
