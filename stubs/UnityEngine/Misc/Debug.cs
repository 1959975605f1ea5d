// Stand-in of UnityEngine.Debug (engine stand-in): log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assert", "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("Assert", message);
            }
        }

        private static void Write(string kind, object message)
        {
            Console.Out.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
        }
    }
}
