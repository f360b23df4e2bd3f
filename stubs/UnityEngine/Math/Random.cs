// Stand-in for UnityEngine.Random (Unity engine maths; no Unity available here).

namespace UnityEngine
{
    // Unity's random numbers, from a System.Random. It starts from a fixed seed so that runs repeat.
    public static class Random
    {
        private const int Steps = 1 << 24;

        private static System.Random generator = new System.Random(0);

        // A number in [0, 1], both ends included.
        public static float value
        {
            get { return generator.Next(0, Steps + 1) / (float)Steps; }
        }

        // A number in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // An integer in [minInclusive, maxExclusive); min when the two are equal. When min is
        // larger than max the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return generator.Next(minInclusive, maxExclusive);
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive - generator.Next(0, minInclusive - maxExclusive);
        }
    }
}
