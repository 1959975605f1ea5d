/*
 * Describes an asset fetched from a URL through the shared LoadProcessManager; the URL also serves
 * as the asset code and as the only entry written by ToDictionary. GetMainAssetAsync starts a load
 * with the manager's download timeout, and returns an AsyncTask whose action stops that load and
 * drops the completion. Both the load callback and the task's action capture the same request,
 * task and completion variables, and each clears them so the other finds nothing left to act on.
 * CreateClient picks an audio or image client from the URL's extension. Synchronous loading yields
 * nothing, and named sub-objects report null.
 */
namespace GameKit.Assets
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public sealed class RawAssetVariantAsset : VariantAsset
	{
		private RawAssetVariantAsset()
		{
		}

		public string Url { get; private set; }

		public static RawAssetVariantAsset Create(string url)
		{
			var source = new RawAssetVariantAsset() { Url = url };
			return source;
		}

		public override string AssetCode
		{
			get
			{
				return this.Url;
			}
		}

		protected override UnityEngine.Object GetMainAsset(Type T, out string assetName)
		{
			assetName = default(string);
			return default(UnityEngine.Object);
		}

		protected override AsyncTask GetMainAssetAsync(Type T, Action<string, UnityEngine.Object> completion)
		{
			// Both variables are declared before Start so the callback closure can see them; task
			// is assigned only after Start returns, hence the null check inside the callback.
			AsyncTask task = default(AsyncTask);
			LoadRequest request = null;
			request = SingletonInstance<LoadProcessManager>.SharedInstance.Start(this, (DownloadClient _client) =>
			{
				if(request != null)
				{
					request = null;
				}

				if(task != null)
				{
					// Request is already cleared here, so if the task's action runs during Dispose
					// it finds no request to stop.
					task.Dispose();
					task = null;
				}

				if(completion != null)
				{
					// The cast throws InvalidCastException if the manager returns a client that is
					// not a RawAssetDownloadClient.
					RawAssetDownloadClient client = (RawAssetDownloadClient)_client;
					completion.Invoke(string.Empty, client.DownloadedObject);
				}
			}, SingletonInstance<AssetManager>.SharedInstance.DonwloadTimeoutInterval);

			// Clearing completion here also affects the load callback, which shares the variable,
			// so a stopped load never reports back.
			task = new AsyncTask(() =>
	        {
				if(request != null)
				{
					SingletonInstance<LoadProcessManager>.SharedInstance.Stop(request);
		            request = null;
				}

				completion = null;
	        });

			return task;
		}

		protected override AsyncTask GetObjectAsync(Type T, string name, Action<UnityEngine.Object> completion)
		{
			return ActionChainManager.Create()
                                .Wait(0)
                                .Add(() =>
                                {
                                    completion.Invoke(null);
                                })
                                .Execute();
		}

		public override bool IsAssetBundle
		{
			get
			{
				return false;
			}
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object>() { { ValueKey.Url, this.Url } };
		}

		public override DownloadClient CreateClient()
		{
			// GetExtension keeps the dot and the comparison is case-sensitive, so "clip.wav" gets
			// an audio client while "clip.WAV" or "logo.png" get an image client.
			string ext = System.IO.Path.GetExtension(this.Url);
			if((ext == ".wav") || (ext == ".mp3"))
			{
				return new AudioDownloadClient(this.Url);
			}
			else
			{
				return new ImageDownloadClient(this.Url);
			}
		}

		private sealed class ValueKey
		{
			public static readonly string Url = "url";
		}
	}
}
