/*
 * Holds a colour as three separately interpolated HSV channels with an optional multiplying
 * oscillator. SetRgb converts an RGB target to HSV and sets each channel's target. Update must run
 * every frame: it advances the channels and the oscillator, then rebuilds the output RGB. GetRgb
 * only returns the colour computed by the last Update, so it stays black until the first Update.
 */
using Engine;
using Engine.Imaging;
using Engine.Framework;
using GartaLix.ObjectSystem.SoltaNia.Utils;

namespace GartaLix.ObjectSystem.Fx
{
    public class DynamicColorHsv
    {
        public SignalOscilator Oscilator
        {
            get { return oscilator_; }
        }

        public DynamicFloat Hue = new DynamicFloat();
        public DynamicFloat Sat = new DynamicFloat();
        public DynamicFloat Val = new DynamicFloat();

        private SignalOscilator oscilator_ = new SignalOscilator();
        private Color3 finalColor_ = Color3.Black;

        /// <summary>
        /// The starting colour is set before the channels get their linear rate; reset is passed to
        /// each InitializeLinear call.
        /// </summary>
        public DynamicColorHsv(Color3 rgb, float linearVelocity, bool reset)
        {
            SetRgb(rgb, false);
            Hue.InitializeLinear(linearVelocity, reset);
            Sat.InitializeLinear(linearVelocity, reset);
            Val.InitializeLinear(linearVelocity, reset);
        }

        /// <summary>
        /// Without immediately, the channels move toward the new HSV values over later Update
        /// calls; with it, each channel also calls Reset.
        /// </summary>
        public void SetRgb(Color3 rgb, bool immediately)
        {
            Hsv hsv = Hsv.FromColor3(rgb);
            Hue.SetValue(hsv.H);
            Sat.SetValue(hsv.S);
            Val.SetValue(hsv.V);
            if (immediately)
            {
                Hue.Reset();
                Sat.Reset();
                Val.Reset();
            }
        }

        public Color3 GetRgb()
        {
            return finalColor_;
        }

        public void Update(UpdateEventArgs e)
        {
            float timeStep = e.TimeStep;
            Hue.Update(timeStep);
            Sat.Update(timeStep);
            Val.Update(timeStep);
            oscilator_.Update(timeStep);

            Hsv hsv = new Hsv(Hue.GetValue(), Sat.GetValue(), Val.GetValue());
            // When the oscillator is enabled, its current value scales the whole RGB colour. For
            // example, a value of 0.5 halves each component.
            if (oscilator_.Enabled)
                finalColor_ = oscilator_.Value * hsv.ToColor3();
            else
                finalColor_ = hsv.ToColor3();
        }
    }
}
