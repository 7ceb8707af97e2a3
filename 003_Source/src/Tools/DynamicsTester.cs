/*
 * Debug component that shows how several value smoothers respond to a step input. Each update
 * turns the Space key into a 0 or 1 target and feeds it to three DynamicFloats, a sustain signal
 * and an oscillator's parameters. It then advances them all by the time step and records a sample.
 * Samples older than five seconds are trimmed, and the draw pass plots them as four traces beside
 * a fixed weight curve.
 */
using System.Collections.Generic;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using Engine.Imaging;
using Engine.Math;
using Engine.Input;
using GartaLix.ObjectSystem.AnimationUtils;

namespace GartaLix.ObjectSystem.Tools
{
    [GameObjectComponent]
    public class DynamicsTester : Component
    {
        DynamicFloat dynaExact_ = new DynamicFloat();
        DynamicFloat dynaLinear_ = new DynamicFloat();
        DynamicFloat dynaSpring_ = new DynamicFloat();
        /// <summary>
        /// The sustain signal is advanced each update, but its value is not stored in the history
        /// samples.
        /// </summary>
        SignalSustain dynaAsr_ = new SignalSustain();
        SignalOscilator dynaOscilator_ = new SignalOscilator();
        static readonly float HISTORY_TIME_LENGTH = 5.0f;

        /// <summary>
        /// One sample per update: the time it was taken and the exact, linear, spring and
        /// oscillator values, in that order.
        /// </summary>
        internal class HistoryElem
        {
            public float Time;
            public float Value1;
            public float Value2;
            public float Value3;
            public float Value4;

            public HistoryElem( float time )
            {
                Time = time;
            }

            /// <summary>
            /// x is the sample's age, scaled and negated, and y is the raw value, so the newest
            /// sample sits at x = 0. A sample 2 s old at scale 0.5 lands at x = -1.
            /// </summary>
            internal Vector3 CalculatePosValue1( float lastUpdateTime, float timeScale )
            {
                return new Vector3( timeScale * ( Time - lastUpdateTime ), 1.0f * Value1, 0.0f );
            }
            internal Vector3 CalculatePosValue2( float lastUpdateTime, float timeScale )
            {
                return new Vector3( timeScale * ( Time - lastUpdateTime ), 1.0f * Value2, 0.0f );
            }
            internal Vector3 CalculatePosValue3( float lastUpdateTime, float timeScale )
            {
                return new Vector3( timeScale * ( Time - lastUpdateTime ), 1.0f * Value3, 0.0f );
            }
            internal Vector3 CalculatePosValue4( float lastUpdateTime, float timeScale )
            {
                return new Vector3( timeScale * ( Time - lastUpdateTime ), 1.0f * Value4, 0.0f );
            }
        }

        List<HistoryElem> history_ = new List<HistoryElem>();
        float lastUpdateTime_ = 0.0f;

        protected override void OnStart( StartEventArgs e )
        {
            base.OnStart( e );

            dynaLinear_.InitializeLinear( 0.5f, true );
            dynaSpring_.InitializeSpring( 100.0f, 0.5f, 0.1f, true );

            dynaAsr_.InitializeAsr( 0.4f, true );

            dynaOscilator_.Enabled = true;
            dynaOscilator_.Amplitude.InitializeLinear( 0.2f, true );
            dynaOscilator_.Frequency.InitializeLinear( 0.9f, true );
            dynaOscilator_.PhaseOffset.InitializeLinear( 0.3f, true );
            dynaOscilator_.ValueOffset.InitializeLinear( 0.4f, true );
        }

        protected override void OnUpdate( Engine.Framework.UpdateEventArgs e )
        {
            base.OnUpdate( e );
            // Stored before trimming, because FindOutdatedElem measures each sample's age against
            // this time.
            lastUpdateTime_ = e.Time;

            float value = InputHandler.IsKeyDown( KeyCode.Space ) ? 1.0f : 0.0f;

            float timeDelay = 0.0f;
            // Targets are set before the Update calls below, so each Update runs with this frame's
            // input.
            dynaExact_.SetValueWithDelay( value, timeDelay );
            dynaLinear_.SetValueWithDelay( value, timeDelay );
            dynaSpring_.SetValueWithDelay( value, timeDelay );

            dynaAsr_.Value = value;

            // With Space up the oscillator gets amplitude 0.1, frequency 0.25 and offset 0; held
            // down, amplitude 0.2, frequency 2.0 and offset 1.0.
            dynaOscilator_.Amplitude.SetValue( 0.1f + 0.1f * value );
            dynaOscilator_.Frequency.SetValue( 0.25f + 1.75f * value );
            dynaOscilator_.ValueOffset.SetValue( 0.0f + 1.0f * value );

            dynaExact_.Update( e.TimeStep );
            dynaLinear_.Update( e.TimeStep );
            dynaSpring_.Update( e.TimeStep );

            dynaAsr_.Update( e.TimeStep );
            dynaOscilator_.Update( e.TimeStep );


            HistoryElem elem = new HistoryElem( e.Time );
            elem.Value1 = dynaExact_.GetValue();
            elem.Value2 = dynaLinear_.GetValue();
            elem.Value3 = dynaSpring_.GetValue();
            elem.Value4 = dynaOscilator_.Value;

            history_.Add( elem );

            // FindLastIndex finds the newest outdated sample, and RemoveRange drops only the
            // samples before it. One point older than the window therefore stays, and the trace
            // extends past the five-second edge. Example with last update 6.2 and samples at 0.0,
            // 0.5, 1.0 and 1.5: the first three are outdated, index is 2, and 0.0 and 0.5 are
            // removed.
            int index = history_.FindLastIndex( FindOutdatedElem );

            if( -1 != index )
            {
                history_.RemoveRange( 0, index );
            }
        }

        private bool FindOutdatedElem( HistoryElem elem )
        {
            // The test is strictly greater, so a sample exactly five seconds old is kept.
            if( lastUpdateTime_ - elem.Time > HISTORY_TIME_LENGTH )
            {
                return true;
            }

            return false;
        }

        protected override void OnDrawHelper( DebugDrawEventArgs e )
        {
            base.OnDrawHelper( e );

            float drawAmplitude  = 2.0f;
            float drawTimeLength = 1.0f;

            // History traces are anchored drawAmplitude to the right of the object. At scale 0.5
            // the five-second window spans 2.5 units to the left of that anchor.
            Vector3 offset = GameObject.Position;
            offset += Vector3.UnitX * drawAmplitude;

            Color4 colorRef = new Color4( 1.0f, 1.0f, 1.0f, 0.3f );
            Color4 color1 = new Color4( 1.0f, 0.3f, 0.3f, 1.0f );
            Color4 color2 = new Color4( 0.3f, 1.0f, 0.3f, 1.0f );
            Color4 color3 = new Color4( 0.5f, 0.8f, 1.0f, 1.0f );
            Color4 color4 = new Color4( 1.0f, 1.0f, 0.0f, 1.0f );

            // reference
            e.DebugDrawer.DrawLine( new Vector3( -drawAmplitude, 0.0f, 0.0f ), new Vector3( +drawAmplitude, 0.0f, 0.0f ), colorRef );
            e.DebugDrawer.DrawLine( new Vector3( -drawAmplitude, drawTimeLength, 0.0f ), new Vector3( +drawAmplitude, drawTimeLength, 0.0f ), colorRef );

            // values over time
            float scaleTime = 0.5f;
            HistoryElem lastElem = null;

            foreach( HistoryElem elem in history_ )
            {
                // The first sample only seeds lastElem; each later one is joined to its
                // predecessor with one segment per trace.
                if( lastElem != null )
                {
                    e.DebugDrawer.DrawLine( offset + lastElem.CalculatePosValue1( lastUpdateTime_, scaleTime ), offset + elem.CalculatePosValue1( lastUpdateTime_, scaleTime ), color1 );
                    e.DebugDrawer.DrawLine( offset + lastElem.CalculatePosValue2( lastUpdateTime_, scaleTime ), offset + elem.CalculatePosValue2( lastUpdateTime_, scaleTime ), color2 );
                    e.DebugDrawer.DrawLine( offset + lastElem.CalculatePosValue3( lastUpdateTime_, scaleTime ), offset + elem.CalculatePosValue3( lastUpdateTime_, scaleTime ), color3 );
                    e.DebugDrawer.DrawLine( offset + lastElem.CalculatePosValue4( lastUpdateTime_, scaleTime ), offset + elem.CalculatePosValue4( lastUpdateTime_, scaleTime ), color4 );
                }

                lastElem = elem;
            }

            // asr over time
            offset = GameObject.Position - Vector3.UnitX * drawAmplitude;

            {

                // The curve is sampled at 1001 points for t from 0 to 1 and stretched to a width
                // of 4 units, starting drawAmplitude to the left of the object.
                float drawSizeX = 2.0f * drawAmplitude;
                int steps = 1000;
                float dt = 1.0f / steps;

                float ly = 0.0f;
                for( int i = 0; i <= steps; i++ )
                {
                    float t = i * dt;
                    float y = AnimationHelpers.MapTimeToWeight( t, 0.2f, 0.4f );

                    // At i = 0 there is no previous point, so only ly is recorded. Each later step
                    // draws from (t, y) back to (t - dt, ly).
                    if( i > 0 )
                    {
                        Vector3 posA = new Vector3( drawSizeX * t, y, 0.0f );
                        Vector3 posB = new Vector3( drawSizeX * ( t - dt ), ly, 0.0f );
                        e.DebugDrawer.DrawLine( offset + posA, offset + posB, color4 );
                    }

                    ly = y;
                }
            }
        }
    }
}
