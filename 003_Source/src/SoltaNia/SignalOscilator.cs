/*
 * Produces a sine wave whose amplitude, frequency, centre offset and phase offset are DynamicFloat
 * values advanced on each update.
 */
using Engine.Math;

namespace GartaLix.ObjectSystem.SoltaNia
{
namespace Utils
{
    public class SignalOscilator
    {
        internal DynamicFloat Amplitude = new DynamicFloat(1);
        internal DynamicFloat Frequency = new DynamicFloat(1);

        internal DynamicFloat ValueOffset = new DynamicFloat(0);
        internal DynamicFloat PhaseOffset = new DynamicFloat(0);

        bool enabled_;
        float time_;
        float finalValue_;

        public bool Enabled
        {
            get { return enabled_; }
            set { enabled_ = value; }
        }

        public float Value
        {
            get { return finalValue_; }
        }

        public void Update(float timeStep)
        {
            // While disabled, neither the parameters nor time advance, and Value keeps its last
            // result.
            if(!enabled_)
                return;

            Amplitude.Update(timeStep);
            Frequency.Update(timeStep);

            ValueOffset.Update(timeStep);
            PhaseOffset.Update(timeStep);

            // Time is scaled by the current frequency as it accumulates, so a change of frequency
            // changes the speed without a jump in phase.
            time_ += timeStep*Frequency.GetValue();

            // Value is ValueOffset + Amplitude * sin(2π(PhaseOffset + time)). Example: offset 0,
            // amplitude 1, phase 0 and accumulated time 0.25 give 1.
            finalValue_ = ValueOffset.GetValue() + Amplitude.GetValue()*Functions.Sin((PhaseOffset.GetValue() + time_)*Functions.Pi*2);
        }


    }
}
}
