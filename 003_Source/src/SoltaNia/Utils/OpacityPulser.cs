/*
 * Produces an opacity that pulses on a sine wave; callers read Value after each Update. Amplitude
 * is a DynamicFloat advanced by the frame time step, so the depth of the pulse can itself change
 * over time. While the pulser is disabled, Value holds its last result.
 */
using Engine.Framework;
using Engine.Math;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    public class OpacityPulser
    {
        private bool enabled_ = false;

        private float frequency_ = 1.0f;

        /// <summary>
        /// Measured in whole cycles, so 0.25 shifts the wave by a quarter period.
        /// </summary>
        private float phaseOffset_ = 0.0f;

        private float opacityValue_ = 1.0f;

        public DynamicFloat Amplitude = new DynamicFloat(1.0f);

        public bool Enabled
        {
            get
            {
                return enabled_;
            }
            set
            {
                enabled_ = value;
            }
        }

        public float Frequency
        {
            get
            {
                return frequency_;
            }
            set
            {
                frequency_ = value;
            }
        }

        public float PhaseOffset
        {
            get
            {
                return phaseOffset_;
            }
            set
            {
                phaseOffset_ = value;
            }
        }

        public float Value
        {
            get
            {
                return opacityValue_;
            }
        }

        public void Update(UpdateEventArgs e)
        {

            // While disabled, Amplitude's own animation is not advanced either.
            if (!enabled_)
            {
                return;
            }

            Amplitude.Update(e.TimeStep);
            
            // The sine term is mapped to 0..1, so opacity runs from 1 down to 1 - Amplitude. With
            // amplitude 1, frequency 1 and phase 0, the value is 0.5 at time 0, 0 at time 0.25 and
            // 1 at time 0.75.
            opacityValue_ = 1.0f - Amplitude.GetValue() * (0.5f + 0.5f * Functions.Sin((phaseOffset_ + (float)e.Time * frequency_) * (2.0f * Functions.Pi)));
        }
    }
}
