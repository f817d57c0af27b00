// A plain stand-in of the engine's Random, written for this project; it is not the engine.

namespace UnityEngine
{
    public static class Random
    {
        // One generator for the whole game.
        private static System.Random _random = new System.Random();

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
    }
}
