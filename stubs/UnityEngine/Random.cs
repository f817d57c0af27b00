// A plain stand-in of the engine's Random, written for this project; it is not the engine.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // One generator for the whole game; InitState reseeds it.
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        // min included, max excluded; min when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return _random.Next(minInclusive, maxExclusive);
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // 0 to 1, both included (2^24 + 1 evenly spaced values).
        public static float value => (float)(_random.Next(0, 16777217) / 16777216.0);

        // A point evenly spread over the disc of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                float radius = MathF.Sqrt(value);
                float angle = value * 2f * MathF.PI;
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }
    }
}
