// Stand-in for UnityEngine's Debug (the Unity engine isn't here): the log goes to standard error, standard output is the screen.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string prefix, object message) { Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }
}
