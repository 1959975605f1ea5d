// Stand-in of UnityEngine.Screen, SystemInfo and Handheld (engine stand-in): a fixed phone, movies only logged.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string operatingSystem { get { return "Android OS 8.0.0 / API-26 (stand-in)"; } }
        /// <summary>
        /// Reads the .NET GC's available memory, not device RAM as Unity reports, though both are
        /// in megabytes.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2,
        Hidden = 3
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (" + controlMode + ")");
            return true;
        }
    }
}
