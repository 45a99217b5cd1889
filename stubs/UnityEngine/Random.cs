// Stand-in for Unity's UnityEngine.Random (no Unity here).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>max is exclusive, as in Unity.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return random.Next(min, max);
        }

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }
    }
}
