// Stand-in for Unity's UnityEngine.Mathf (no Unity here).
namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static int Abs(int value) { return System.Math.Abs(value); }
    }
}
