// Stand-in for the Unity engine's math types (UnityEngine.Random): plain C#, a System.Random underneath.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s = new System.Random();
        public static float value => (float)(s.Next() / (double)(int.MaxValue - 1));
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? min + s.Next(max - min) : min > max ? min - s.Next(min - max) : min;
    }
}
