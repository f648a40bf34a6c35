// Stand-in for the Unity engine: UnityEngine.Random (part of stubs/UnityEngine, math value types).
namespace UnityEngine
{
    // A seedable System.Random inside; it starts from a fixed seed so that runs are repeatable.
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) => rng = new System.Random(seed);

        // In [0, 1], both ends included.
        public static float value => rng.Next(0, 0x1000000) / (float)0xFFFFFF;

        // min inclusive, max inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;

        // min inclusive, max exclusive; min when they are equal; (max, min] when max < min.
        public static int Range(int min, int max)
        {
            if (max > min) return min + (int)(rng.NextInt64((long)max - min));
            if (max < min) return min - (int)(rng.NextInt64((long)min - max));
            return min;
        }
    }
}
