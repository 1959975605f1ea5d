/*
 * Downloads an audio clip by URL, reading it from a disk cache when a file for that URL exists,
 * and writes freshly downloaded bytes to that cache in the background. While a write is pending,
 * the decoded clip sits in a shared static map keyed by URL, so repeat requests and IsCached see
 * it before the file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

namespace GameKit
{
	public sealed class AudioDownloadClient : RawAssetDownloadClient
	{
		/// <summary>
		/// An entry is added when a cache write starts and removed by that write's callback.
		/// </summary>
		public static Dictionary<string, AudioClip> _writingAudioClips = new Dictionary<string, AudioClip>();

		public override ClientPriority Priority
		{
			get { return ClientPriority.Lowest; }
		}

		public AudioDownloadClient(string url)
		{
			this.Url = url;
		}

		public string Url { get; private set; }
		AudioClip AudioClip { get; set; }

		public override void LoadNonRx(Action<DownloadClient> completion, float timeoutInterval)
		{
			AudioClip audioClip;
			if (_writingAudioClips.TryGetValue(this.Url, out audioClip))
			{
				this.AudioClip = audioClip;
				// A pending clip is reused and completion is handed to an action chain after a
				// zero-second wait instead of being called inside LoadNonRx.
				ActionChainManager.Create().Wait(0.0f).Add(() =>
				{
					completion(this);
				}).Execute();
				return;
			}

			var cacheFilePath = GetCacheFilePath(this.Url);
			if (!Directory.Exists(GetCacheDirectoryPath()))
			{
				Directory.CreateDirectory(GetCacheDirectoryPath());
			}

			bool cacheExist;
			WWW request;
			if (File.Exists(cacheFilePath))
			{
				request = new WWW("file://" + cacheFilePath);
				cacheExist = true;
			}
			else
			{
				cacheExist = false;
				request = new WWW(this.Url);
			}

			RunNonRx(request, (WWW) =>
			{
				// A missing status code counts as Continue and lands in default, where completion
				// runs with no clip set.
				switch (StatusCode ?? HttpStatusCode.Continue)
				{
					case HttpStatusCode.OK:
						// Only the exact extension ".mp3" decodes as MPEG; any other extension, or
						// none, decodes as WAV.
						var ext = Path.GetExtension(this.Url);
						if (ext == ".mp3")
						{
							this.AudioClip = WWW.GetAudioClip(false, false, AudioType.MPEG);
						}
						else
						{
							this.AudioClip = WWW.GetAudioClip(false, false, AudioType.WAV);
						}
						// Completion runs before the cache write starts.
						completion(this);

						// Only network downloads are written; a response read from the cache file
						// is not written again.
						if (!cacheExist)
						{
							_writingAudioClips[this.Url] = this.AudioClip;
							var bytes = WWW.bytes;
							var fileWriter = new FileWriter();
							fileWriter.WriteAsync(bytes, cacheFilePath, () => {
								_writingAudioClips.Remove(this.Url);
							});
						}
                        break;
					default: completion(this); break;
				}
			}, timeoutInterval);
		}

		public override UnityEngine.Object DownloadedObject
		{
			get { return this.AudioClip; }
		}

		public static bool IsCached(string url)
		{
			if (_writingAudioClips.ContainsKey(url)) return true;

            var cacheFilePath = GetCacheFilePath(url);
			return File.Exists(cacheFilePath);
		}
	}
}
