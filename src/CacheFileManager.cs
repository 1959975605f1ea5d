using System.IO;
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// Files downloaded once and kept in the temporary cache folder, each with the version it was
    /// written for (in a ".version" file beside it), so a newer version is downloaded again.
    /// </summary>
    public class CacheFileManager
    {
        public static string GetPath(string fileName)
        {
            return Path.Combine(Application.temporaryCachePath, fileName);
        }

        public bool IsVersionCached(string fileName, int version)
        {
            var path = GetPath(fileName);
            var versionPath = VersionPath(fileName);
            if (!File.Exists(path) || !File.Exists(versionPath))
            {
                return false;
            }
            return File.ReadAllText(versionPath).Trim() == version.ToString();
        }

        public void WriteAllBytes(string fileName, byte[] bytes, int version)
        {
            var path = GetPath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            File.WriteAllText(VersionPath(fileName), version.ToString());
        }

        private static string VersionPath(string fileName)
        {
            return GetPath(fileName) + ".version";
        }
    }
}
