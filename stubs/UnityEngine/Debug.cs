// Stand-in for UnityEngine's Debug (the Unity engine isn't here): the log goes to standard error, standard output is the screen.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string prefix, object message) { Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }
}
