// Stand-in for Unity's UnityEngine.Debug: writes to the console (no Unity here).
namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message) { System.Console.WriteLine("[Error] " + message); }
    }
}
