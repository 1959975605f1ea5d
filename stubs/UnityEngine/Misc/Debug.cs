// Stand-in of UnityEngine.Debug (engine stand-in): log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed true in this stub, while Unity reports false in release players.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        private static void Write(string kind, object message)
        {
            Console.Out.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
        }
    }
}
