// Stand-in for the Unity engine: Debug logging to the console, one line per message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogException(Exception exception) => Write("[Exception] ", exception.ToString());

        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message?.ToString() ?? "Null"));
    }
}
