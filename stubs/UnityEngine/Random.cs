// Stand-in for the engine's Random: one seedable generator shared by all callers, so runs can repeat.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Both ends inclusive, as in the engine.
        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * MathF.PI;
                float radius = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Max is exclusive; with min above max the engine answers from (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            return maxExclusive + 1 + generator.Next(0, minInclusive - maxExclusive);
        }
    }
}
