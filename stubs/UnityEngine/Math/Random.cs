// Stand-in for UnityEngine.Random (Unity engine API, not available here): seeded random numbers; Range(int, int) excludes max.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static float value { get { return (float)s_Rng.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min < max) return min + (int)(s_Rng.NextDouble() * ((long)max - min));
            if (min > max) return min - (int)(s_Rng.NextDouble() * ((long)min - max));
            return min;
        }

    }
}
