// Stand-in for the engine's Random (no engine is served here): one shared System.Random, so sequences differ from the engine's.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static float value => (float)generator.NextDouble();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>max is exclusive; returns min when they are equal; for min &gt; max the result lies in (max, min].</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive <= maxExclusive ? generator.Next(minInclusive, maxExclusive) : generator.Next(maxExclusive + 1, minInclusive + 1);

        public static Vector3 insideUnitSphere => Sample(false);
        public static Vector3 onUnitSphere => Sample(true);

        private static Vector3 Sample(bool onSurface)
        {
            while (true)
            {
                var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                float sqr = p.sqrMagnitude;
                if (sqr <= 1f && sqr > 1e-6f)
                    return onSurface ? p / (float)Math.Sqrt(sqr) : p;
            }
        }
    }
}
