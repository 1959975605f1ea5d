/*
 * Downloads an image by URL as a non-readable texture, reading it from the shared disk cache when
 * a file for that URL exists and writing fresh downloads there in the background. A static map
 * keyed by URL holds the texture while its write is pending, so repeat requests reuse it instead
 * of downloading again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

namespace GameKit
{
	public sealed class ImageDownloadClient : RawAssetDownloadClient
	{
		/// <summary>
		/// An entry is added when a cache write starts and removed by that write's callback.
		/// </summary>
		public static Dictionary<string, Texture2D> _writingTextures = new Dictionary<string, Texture2D>();

		public override ClientPriority Priority
		{
			get { return ClientPriority.Lowest; }
		}

		public ImageDownloadClient(string url)
		{
			this.Url = url;
		}

		public string Url { get; private set; }
		Texture2D Texture { get; set; }

		public override void LoadNonRx(Action<DownloadClient> completion, float timeoutInterval)
		{
			Texture2D texture2d;
			// A pending texture is reused and completion goes through a zero-second wait in an
			// action chain.
			if (_writingTextures.TryGetValue(this.Url, out texture2d))
			{
				this.Texture = texture2d;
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
				switch (StatusCode ?? HttpStatusCode.Continue)
				{
					case HttpStatusCode.OK:
						// textureNonReadable gives a texture whose pixels are not kept readable
						// from script.
						this.Texture = WWW.textureNonReadable;
						completion(this);

						// Only network downloads are written to the cache.
						if (!cacheExist)
						{
							_writingTextures[this.Url] = this.Texture;
							var bytes = WWW.bytes;
							var fileWriter = new FileWriter();
							fileWriter.WriteAsync(bytes, cacheFilePath, () => {
								_writingTextures.Remove(this.Url);
							});
						}
						break;
					// Any other status completes with Texture left null.
					default: completion(this); break;
				}
			}, timeoutInterval);
		}

		public override UnityEngine.Object DownloadedObject
		{
			get { return this.Texture; }
		}
	}
}
