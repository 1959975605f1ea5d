/*
 * Downloads an asset bundle holding the manifest, pulls the AssetBundleManifest out of it and
 * answers hash, dependency and bundle-list queries from it. LoadManifestAsync runs in two halves:
 * the download, reported as progress 0 to 0.5, then an asset-load coroutine, reported as 0.5 to 1.
 * The task it returns cancels whichever half is running. Query members need IsReady to be true
 * first, and Clear drops the manifest, the cached name lists and BaseURL.
 */
using System;
using System.Collections;
using UnityEngine;
using DateTime = System.DateTime;
using GameKit.Assets;
using System.Collections.Generic;

namespace GameKit
{
	public class AssetBundleManifestManager : SingletonInstance<AssetBundleManifestManager>
	{
		AssetBundleManifest _assetBundleManifest;
		string[] _allAssetBundles;
		string[] _allAssetBundlesWithVariant;

		public AssetBundleManifestManager() {}

		public string BaseURL { get; set; }

		public void Clear()
		{
			_assetBundleManifest = null;
			_allAssetBundles = null;
			_allAssetBundlesWithVariant = null;
			BaseURL = null;
		}

		public AsyncTask LoadManifestAsync(string url, Action<float> onProgress, Action<bool> completion)
		{
            // The current tick count goes into the query, so each call requests a distinct URL.
            var queryDic = new Dictionary<string, string>() { {"ticks", DateTime.Now.Ticks.ToString()} };
			var query = WWWUtil.CreateQuery(queryDic);
			AsyncTask task = null;
			AsyncTask runner = null;
			AssetBundleManifestClient client = new AssetBundleManifestClient(WWWUtil.ConnectUrlAndQuery(url, query));
			// Each frame the observer maps download progress into the first half; a download
			// progress of 0.6 reports 0.3.
			AsyncTask downloadObserver = AsyncTaskRunner.RunMainThreadCoroutine(ObserveDownloadCoroutine((progress) => onProgress(Mathf.Lerp(0.0f, 0.5f, progress)), client), null);
			client.LoadNonRx((DownloadClient _) =>
			{
				// Both this callback and the cancel task set client to null, so the callback does
				// nothing once the download was cancelled or already handled.
				if (client == null) return;
				AssetBundle assetBundle = client.AssetBundle;
				client = null;
				downloadObserver.Stop();

				if (assetBundle == null)
				{
					// The client produced no AssetBundle, so completion gets false and no manifest
					// is loaded.
					completion(false);
				}
				else
				{
					// Load progress maps into the second half; 0.4 reports 0.7.
					runner = AsyncTaskRunner.RunMainThreadCoroutine(LoadCoroutine(assetBundle, (progress) => onProgress(Mathf.Lerp(0.5f, 1.0f, progress))), () =>
					{
						// The finish block disposes the runner, fires completion once and disposes
						// the outer task. Nulling each one keeps a second run from repeating any
						// step.
						if (runner != null)
						{
							runner.Dispose();
							runner = null;
						}
						if (completion != null)
						{
							completion(true);
							completion = null;
						}
						if (task != null)
						{
							task.Dispose();
							task = null;
						}
					});
				}
			}, SingletonInstance<AssetManager>.SharedInstance.DonwloadTimeoutInterval);
			// Cancelling stops the download and its observer if it is still running, otherwise the
			// load coroutine, and clears completion so nothing is reported afterwards.
			task = new AsyncTask(() =>
			{
				if (client != null)
				{
					client.Stop();
					client = null;
					downloadObserver.Stop();
				}
				if (runner != null)
				{
					runner.Stop();
					runner = null;
				}
				completion = null;
			});
			return task;
		}
		
		/// <summary>
		/// Loops forever and ends only when downloadObserver is stopped.
		/// </summary>
		IEnumerator ObserveDownloadCoroutine(Action<float> onProgress, AssetBundleManifestClient client)
		{
			while (true)
			{
				yield return null;
				onProgress(client.Progress);
			}
		}

		IEnumerator LoadCoroutine(AssetBundle assetBundle, Action<float> onProgress)
		{
			// The manifest is the asset named "assetbundlemanifest" inside the downloaded bundle.
			var loadTask = assetBundle.LoadAssetAsync<AssetBundleManifest>("assetbundlemanifest");
			while (!loadTask.isDone)
			{
				if (onProgress != null) onProgress(loadTask.progress);
				yield return null;
			}
			// IsReady turns true from here on.
			this._assetBundleManifest = (AssetBundleManifest)loadTask.asset;
			// Unload(false) frees the bundle but leaves loaded assets alive, so the manifest
			// object stays usable.
			assetBundle.Unload(false);
		}

		public bool IsReady
		{
			get { return this._assetBundleManifest != null; }
		}

		public Hash128 GetHash(string assetBundleName)
		{
			return this._assetBundleManifest.GetAssetBundleHash(assetBundleName);
		}

		public string[] GetDependences(string assetBundleName)
		{
			return this._assetBundleManifest.GetAllDependencies(assetBundleName);
		}

		public string[] AllAssetBundles
		{
			get {
				// The list is read from the manifest once and reused until Clear.
				if (_allAssetBundles == null)
				{
					_allAssetBundles = this._assetBundleManifest.GetAllAssetBundles();
				}
				return _allAssetBundles;
			}
		}

		public string[] AllAssetBundlesWithVariant
		{
			get
			{
				if (_allAssetBundlesWithVariant == null)
				{
					_allAssetBundlesWithVariant = _assetBundleManifest.GetAllAssetBundlesWithVariant();
				}
				return _allAssetBundlesWithVariant;
			}
		}
	}
}
