// Stand-in for UnityEngine.Random (Unity engine, not rebuilt): a seedable generator over System.Random with the members the game calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        static double Next()
        {
            return s_Rng.NextDouble();
        }

        public static float value { get { return (float)Next(); } }

        // Float range: min and max both included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)Next();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Int range: max excluded; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            long span = (long)maxExclusive - minInclusive;
            long offset = (long)(Next() * span);
            if (offset >= span) offset = span - 1;
            return (int)(minInclusive + offset);
        }
    }
}
