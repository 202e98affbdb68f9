// Stand-in for Unity's Random (the engine is not available here).
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The fixed seed of 0 makes every run repeat, whereas Unity starts from a varying seed.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (maxExclusive < minInclusive)
            {
                return maxExclusive + 1 + (int)(generator.NextDouble() * (minInclusive - maxExclusive));
            }
            return minInclusive + (int)(generator.NextDouble() * ((long)maxExclusive - minInclusive));
        }
    }
}
