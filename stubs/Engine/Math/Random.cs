// Stand-in for the absent engine: seeded random number generator.
namespace Engine.Math
{
    public class Random
    {
        private readonly System.Random random_;

        public Random(int seed)
        {
            random_ = new System.Random(seed);
        }

        /// <summary>A random integer from min to max, both included.</summary>
        public int GetNext(int min, int max)
        {
            return max <= min ? min : random_.Next(min, max + 1);
        }

        public float GetNext(float min, float max)
        {
            return (float)GetNext((double)min, max);
        }

        public double GetNext(double min, double max)
        {
            return min + (max - min) * random_.NextDouble();
        }
    }
}
