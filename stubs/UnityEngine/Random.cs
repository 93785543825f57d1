// Stand-in for Unity's Random: uniform draws from one seeded generator (InitState sets the seed).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        /// <summary>An int in [min, max), min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }

        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }
    }
}
