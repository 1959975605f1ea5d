/*
 * Base for downloads that produce a Unity object, sharing one on-disk cache directory whose files
 * are named by a hash of the URL.
 */
using System;
using System.IO;
using UnityEngine;

namespace GameKit
{
	public abstract class RawAssetDownloadClient : DownloadClient
	{
		public abstract UnityEngine.Object DownloadedObject { get; }

		protected static string GetCacheDirectoryPath()
		{
			return Application.temporaryCachePath + "/images";
		}

		protected static string GetCacheFilePath(string url)
		{
			// The 32-byte SHA-256 prints as dash-separated hex, giving a 95-character file name.
			var hashedStr = BitConverter.ToString(Cipher.CreateSHA256FromString(url));
			return GetCacheDirectoryPath() + "/" + hashedStr;
		}

		public static void DestroyAllCacheFiles()
		{
			if (Directory.Exists(GetCacheDirectoryPath()))
			{
				// Deletes recursively and recreates the empty directory; if it does not exist,
				// nothing happens.
				Directory.Delete(GetCacheDirectoryPath(), true);
				Directory.CreateDirectory(GetCacheDirectoryPath());
			}
		}
	}

}
