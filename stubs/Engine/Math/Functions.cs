// Stand-in for the absent engine: scalar math functions (angles in radians).
namespace Engine.Math
{
    public static class Functions
    {
        public const float Pi = (float)System.Math.PI;
        public const float HalfPi = Pi * 0.5f;
        public const float TWO_PI = Pi * 2.0f;
        public const float PI_OVER_180 = Pi / 180.0f;

        private static readonly Random random_ = new Random(System.Environment.TickCount);

        public static float Sin(float angle)
        {
            return (float)System.Math.Sin(angle);
        }

        public static float Cos(float angle)
        {
            return (float)System.Math.Cos(angle);
        }

        public static float Tan(float angle)
        {
            return (float)System.Math.Tan(angle);
        }

        public static float Acos(float value)
        {
            return (float)System.Math.Acos(value);
        }

        public static float Atan2(float y, float x)
        {
            return (float)System.Math.Atan2(y, x);
        }

        public static float Sqrt(float value)
        {
            return (float)System.Math.Sqrt(value);
        }

        public static float Abs(float value)
        {
            return System.Math.Abs(value);
        }

        public static float Sign(float value)
        {
            return System.Math.Sign(value);
        }

        public static int Min(int a, int b)
        {
            return System.Math.Min(a, b);
        }

        public static float Min(float a, float b)
        {
            return System.Math.Min(a, b);
        }

        public static int Max(int a, int b)
        {
            return System.Math.Max(a, b);
        }

        public static float Max(float a, float b)
        {
            return System.Math.Max(a, b);
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Floor(float value)
        {
            return (float)System.Math.Floor(value);
        }

        public static float Ceiling(float value)
        {
            return (float)System.Math.Ceiling(value);
        }

        public static int Round(float value)
        {
            return (int)System.Math.Round(value, System.MidpointRounding.AwayFromZero);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>Hermite step from 0 at edge0 to 1 at edge1.</summary>
        public static float SmoothStep(float edge0, float edge1, float x)
        {
            if (edge1 == edge0)
            {
                return x < edge0 ? 0.0f : 1.0f;
            }
            float t = Clamp((x - edge0) / (edge1 - edge0), 0.0f, 1.0f);
            return t * t * (3.0f - 2.0f * t);
        }

        public static float Radians(float degrees)
        {
            return degrees * PI_OVER_180;
        }

        public static bool ApproxEquals(float a, float b, float epsilon)
        {
            return System.Math.Abs(a - b) <= epsilon;
        }

        /// <summary>A random integer from min to max, both included.</summary>
        public static int Random(int min, int max)
        {
            return random_.GetNext(min, max);
        }

        public static float Random(float min, float max)
        {
            return random_.GetNext(min, max);
        }

        public static double Random(double min, double max)
        {
            return random_.GetNext(min, max);
        }
    }
}
