/*
 * Writes a byte array to a file on a main-thread coroutine and calls back once the write has
 * finished.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace GameKit
{
	public class FileWriter
	{
		public FileWriter() {}

		public void WriteAsync(
			byte[] bytes,
			string cachePath,
			Action callback)
		{
			AsyncTaskRunner.RunMainThreadCoroutine(
				WriteCoroutine(bytes, cachePath),
				callback);
		}
		
		IEnumerator WriteCoroutine(
			byte[] bytes,
			string cachePath)
		{
			// FileMode.Create overwrites any existing file, and FileShare.None shuts out other
			// access during the write.
			using (var cacheFileStream = new FileStream(cachePath, FileMode.Create, FileAccess.Write, FileShare.None, 0x1000, FileOptions.Asynchronous))
			{
				bool processing = true;
				// The coroutine polls once a frame until this callback clears the flag; leaving
				// the using block then closes the file.
				var asyncResult = cacheFileStream.BeginWrite(bytes, 0, bytes.Length, _ =>
				{
					processing = false;
				}, null);

				while (processing) yield return null;
			}
		}
	}
}
