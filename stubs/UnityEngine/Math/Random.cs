// Engine stand-in (UnityEngine): Random number helpers, written from this game's calls.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // 0..1, both ends included.
        public static float value { get { return rng.Next(0, 0x1000001) / (float)0x1000000; } }

        // max excluded; returns min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        // max included.
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
