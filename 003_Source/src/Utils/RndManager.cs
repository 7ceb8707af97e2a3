/*
 * Keeps one random generator per category in a static dictionary that the static constructor
 * fills, so each category draws its own sequence. A global config flag chooses between a fixed
 * seed, which makes every category repeat the same sequence across runs, and a seed taken from the
 * current clock.
 */
using System;
using System.Collections.Generic;
using Engine.Math;

namespace GartaLix.ObjectSystem.Utils
{
    public class RndManager
    {
        public static readonly int DefaultConstSeed = 9973;

        public enum GenType
        {
            Common,
            CoconsLocations,
            StartPointsLocations,
            MoneyRewards,
            Animations,
            Ai,
        };

        static Dictionary<GenType, Engine.Math.Random> generators_;
        
        static RndManager()//called for the first time before class has been called or any static method or field susequent to creating any class object
        {
            generators_ = new Dictionary<GenType, Engine.Math.Random>();

            bool randomSeed = GlobalConfig.USE_REAL_RANDOM_GENERATORS;

            InitGenerator(GenType.Common, randomSeed);
            InitGenerator(GenType.CoconsLocations, randomSeed);
            InitGenerator(GenType.StartPointsLocations, randomSeed);
            InitGenerator(GenType.MoneyRewards, randomSeed);
            InitGenerator(GenType.Animations, randomSeed);
            InitGenerator(GenType.Ai, randomSeed);

        }

        private static void InitGenerator(GenType genType, bool randomSeed)
        {
            int seed = DefaultConstSeed;

            if (randomSeed)
            {
                // Masking to the low 31 bits gives a non-negative int seed. Generators created
                // within the same clock tick get equal seeds.
                seed = (int)(DateTime.Now.Ticks & 0x7FFFFFFFL);
            }

            generators_[genType] = new Engine.Math.Random(seed);
        }

        public static int GetRandomInt(GenType genType, int min, int max)
        {
            // Every GenType member gets a generator in the static constructor, so lookups by any
            // of them find an entry. Range handling is that of the engine's GetNext.
            return generators_[genType].GetNext(min, max);
        }

        public static float GetRandomSingle(GenType genType, float min, float max)
        {
            return generators_[genType].GetNext(min, max);
        }

        public static double GetRandomDouble(GenType genType, double min, double max)
        {
            return generators_[genType].GetNext(min, max);
        }

    }

}
