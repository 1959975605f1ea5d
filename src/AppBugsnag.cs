using System;
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// Crash reporting: from Initialize on, an exception that nothing caught is logged as an
    /// error with its stack trace.
    /// </summary>
    public static class AppBugsnag
    {
        private static bool _initialized;

        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                Debug.LogError("Unhandled exception: " + e.ExceptionObject);
            };
        }
    }
}
