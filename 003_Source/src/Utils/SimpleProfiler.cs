/*
 * Times a span of code with a Stopwatch: StartNew begins timing at once, Stop freezes the count,
 * and GetElapsedTimeMili reports milliseconds as a float, including while timing is still running.
 */
using System.Diagnostics;

namespace GartaLix.ObjectSystem.Utils
{
    public class SimpleProfiler
    {
        private Stopwatch stopwatch_;

        private SimpleProfiler()
        {
        }

        private SimpleProfiler(Stopwatch stopwatch)
        {
            this.stopwatch_ = stopwatch;
        }

        internal static SimpleProfiler StartNew()
        {
            return new SimpleProfiler(Stopwatch.StartNew());
        }

        internal void Stop()
        {
            stopwatch_.Stop();
        }

        internal float GetElapsedTimeMili()
        {
            return (float)stopwatch_.Elapsed.TotalMilliseconds;
        }
    }
}
