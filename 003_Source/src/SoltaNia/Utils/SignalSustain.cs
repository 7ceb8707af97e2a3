/*
 * Holds a smoothed signal at its peak. Rises are accepted at once and restart a sustain timer,
 * while lower values are ignored until Update has counted that timer down to zero.
 */
namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    public class SignalSustain
    {
        DynamicFloat signal_ = new DynamicFloat();

        float sustainDuration_;
        float sustainTimer_;

        public void InitializeAsr(float sustain, bool reset)
        {
            sustainDuration_ = sustain;
            signal_.InitializeSpring(100.0f, 0.5f, 0.1f, true);
        }

        public void Update(float deltaTime)
        {
            signal_.Update(deltaTime);
            sustainTimer_ -= deltaTime;
            if (sustainTimer_ < 0)
                sustainTimer_ = 0;
        }

        public float Value
        {
            set
            {
                // Compares against the current smoothed value, not the last input. With sustain
                // 0.5, a drop set 0.2 after a rise is ignored, while one set 0.5 or more after it
                // goes through.
                if (value <= signal_.GetValue())
                {
                    if (sustainTimer_ > 0.0f)
                        return;
                }
                else
                {
                    sustainTimer_ = sustainDuration_;
                }

                signal_.SetValueWithDelay(value, 0.0f);

            }
            get
            {
                return signal_.GetValue();
            }
        }
        
    }
}
