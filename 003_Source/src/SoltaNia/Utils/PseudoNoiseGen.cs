/*
 * One-dimensional value noise. A seeded integer hash gives a pseudo-random value at each integer
 * point. The coherent methods scale the input by the frequency, then interpolate between the
 * values at the two neighbouring integer points. The same seed, frequency and input always give
 * the same output.
 */
using Engine.Math;


namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    /// <summary>
    /// Summary description for NoiseGen.
    /// </summary>
    public class PseudoNoiseGen
    {
        int seed_;
        float frequency_ = 1.0f;

        #region Constructor

        public PseudoNoiseGen()
        {
            SetSeed(0);
        }

        public PseudoNoiseGen(int seed)
        {
            SetSeed(seed);
        }
        public PseudoNoiseGen(int seed, float frequency)
        {
            SetSeed(seed);
            SetFrequency(frequency);
        }
        #endregion


        #region Public Methods

        public void SetSeed(int seed)
        {
            // Example: seed 0 stores 23353; seed 50000 gives 73353 % 65535 = 7818. C# % keeps the
            // sign, so a large negative seed stays negative.
            seed_ = 23353 + seed;
            seed_ %= 65535;
        }
        public void SetFrequency(float frequency)
        {
            frequency_ = frequency;
        }

        #endregion

        #region private methods

        private float IntegerNoise(int n)
        {
            n += seed_;
            n = (n >> 13) ^ n;
            // Masking with 0x7fffffff keeps nn in 0..2^31-1, so the returned 1 - nn/2^30 lies in
            // (-1, 1].
            int nn = (n * (n * n * 60493 + 19990303) + 1376312589) & 0x7fffffff;

            return 1.0f - (float)(nn / 1073741824.0);
        }
        #endregion

        #region public methods
        public float CoherentNoiseLinear(float x)
        {
            x *= frequency_;

            int i;
            float d, a, b;

            i = (int)Functions.Floor(x);
            a = IntegerNoise(i);
            b = IntegerNoise(i + 1);

            // Example: x = 2.25 at frequency 2 becomes 4.5, so i is 4, d is 0.5, and the result
            // lies midway between the values at 4 and 5. Floor also handles negatives: -0.5 gives
            // i = -1 and d = 0.5.
            d = x - Functions.Floor(x);

            float v = Functions.Lerp(a, b, d);

            return v;
        }

        public float CoherentNoiseSmooth(float x)
        {
            x *= frequency_;

            int i;
            float d, a, b;

            i = (int)Functions.Floor(x);
            a = IntegerNoise(i);
            b = IntegerNoise(i + 1);

            d = x - Functions.Floor(x);

            // SmoothStep eases d so the curve flattens near each integer point, instead of the
            // sharp turns of the linear version.
            float v = Functions.Lerp(a, b, Functions.SmoothStep(0f, 1f, d));

            return v;
        }
        #endregion
    }
};
