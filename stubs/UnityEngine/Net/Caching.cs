// Stand-in of UnityEngine.Caching (engine stand-in): remembers, for this run, which bundle versions
// WWW.LoadFromCacheOrDownload fetched.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>
        /// Held in memory only, so it starts empty each run, unlike Unity's on-disk cache.
        /// </summary>
        private static readonly HashSet<string> _cached = new HashSet<string>();

        public static bool enabled { get { return true; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            lock (_cached)
            {
                return _cached.Contains(url + "#" + hash);
            }
        }

        public static bool CleanCache()
        {
            lock (_cached)
            {
                _cached.Clear();
            }
            return true;
        }

        internal static void Add(string url, Hash128 hash)
        {
            lock (_cached)
            {
                _cached.Add(url + "#" + hash);
            }
        }
    }
}
