// Stand-in for UnityEngine's Random (Unity engine, not available here): one global generator of the stand-in's
// own (a 64-bit linear congruential generator), seeded and deterministic. Its sequence is not Unity's.
namespace UnityEngine
{
    public sealed class Random
    {
        static ulong state;
        static int currentSeed;

        static Random() { seed = 0; }

        public static int seed
        {
            get => currentSeed;
            set { currentSeed = value; state = (ulong)(uint)value * 0x9E3779B97F4A7C15ul + 1ul; }
        }

        static uint Next()
        {
            state = state * 6364136223846793005ul + 1442695040888963407ul;
            return (uint)(state >> 32);
        }

        // In [0, 1], both ends included.
        public static float value => (Next() >> 8) * (1f / 16777215f);

        // min and max both included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // max excluded; min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }
}
