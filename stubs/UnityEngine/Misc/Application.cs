// Stand-in of UnityEngine.Application (engine stand-in).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;

        // The player or a test sets a folder per run (through EngineHost); by default a temp folder per process.
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "engine-standin-" + Environment.ProcessId);
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            internal set { _persistentDataPath = value; }
        }

        public static string temporaryCachePath
        {
            get
            {
                var path = Path.Combine(persistentDataPath, "Cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version { get; internal set; } = "1.0.0";
        /// <summary>
        /// Starts at 60 in this stub, while Unity's default is -1, the platform's own rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = 60;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            // Only logged in this stub, whereas Unity opens the link.
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
