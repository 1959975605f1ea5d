/*
 * Downloads a set of asset bundles, plus any of their manifest dependencies that are not loaded,
 * through LoadProcessManager, and reports progress, status and completion. Load builds the
 * deduplicated set, starts one request per bundle, and runs a main-thread coroutine that polls
 * every frame. Polling ends when all requests are removed or an error is flagged. Request
 * callbacks remove themselves on success, retry once on timeout, and otherwise set
 * IsErrorOccurred. Stop cancels the coroutine and all pending requests.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameKit.Assets;
using System.Linq;
using System.Net;

namespace GameKit
{
  public class ResourceLoader
  {
    /// <summary>
    /// One extra attempt, used only for RequestTimeout responses.
    /// </summary>
    private const int MaxRetryCount = 1;

    public bool IsErrorOccurred
    {
      get;
      protected set;
    }

    /// <summary>
    /// Called once per frame while loading and cleared at the end or on Stop, which drops the
    /// reference to the caller.
    /// </summary>
    public Action<ResourceLoader> OnUpdateLoadingAssets;

    public ICollection<AssetBundleVariantAsset> VariantAssets
    {
      get;
      protected set;
    }

    /// <summary>
    /// When true, each bundle is released right after a successful download unless some operation
    /// pins it.
    /// </summary>
    public bool ForCache
    {
      get;
      set;
    }

    /// <summary>
    /// One entry per finished request, whether it succeeded or finally failed; a timeout that is
    /// retried adds nothing.
    /// </summary>
    List<HttpStatusCode?> statusCodes;

    public void Load(ICollection<Asset> assets, Action<ResourceLoader> completion)
    {
      // Assets whose current variant is not an asset-bundle variant are dropped.
      var variantAssets = assets.Select(a => a.CurrentVariantAsset).OfType<AssetBundleVariantAsset>().ToList();
      Load(variantAssets, completion);
    }

    public void Load(ICollection<AssetBundleVariantAsset> srcAssets, Action<ResourceLoader> completion)
    {
      VariantAssets = srcAssets;

      Load(completion);
    }

    public void LoadSingleAsset(AssetBundleVariantAsset asset, Action<VariantAsset, ResourceLoader> completion)
    {
			var archives = new List<AssetBundleVariantAsset>();
			archives.Add(asset);
			// Invoked on failure too; callers check asset.AssetBundle.
			Load (archives, (ResourceLoader _this) => {
				completion(asset, this);
			});
    }

    List<LoadRequest> ProcessingTasks
    {
      get;
      set;
    }

    public void Stop()
    {
      if (_asyncTask != null)
      {
        _asyncTask.Stop();
        _asyncTask = null;
      }

      OnUpdateLoadingAssets = null;

      // Relies on Load having run first, since Load creates ProcessingTasks.
      foreach (var request in ProcessingTasks)
      {
        LoadProcessManager.SharedInstance.Stop(request);
      }

      ProcessingTasks.Clear();
    }
    #region public
    /// <summary>
    /// Returns the first non-OK status in the order requests finished, or OK when there is none,
    /// including before any request has finished.
    /// </summary>
    public HttpStatusCode? StatusCode()
    {
      foreach (var statusCode in statusCodes)
      {
        if (statusCode.Value != HttpStatusCode.OK)
        {
          return statusCode;
        }
      }
      return HttpStatusCode.OK;
    }
    public float GetProgress()
    {
      var alivetasks = 0f;
      foreach (var request in ProcessingTasks)
      {
        // A half-done request adds 0.5 here; with 4 requests and one at 0.5 still pending,
        // progress is (4 - 0.5) / 4 = 0.875.
        alivetasks += 1.0f - request.Progress;
      }

      // The denominator is the number of bundles actually fetched; when that is zero it falls back
      // to VariantAssets.Count.
      var alltasks = _totalTaskCount > 0 ? _totalTaskCount : VariantAssets.Count;
      return (alltasks - alivetasks) / alltasks;
    }

    public bool IsFinished
    {
      get
      {
        if (IsErrorOccurred)
        {
          return true;
        }
        if (ProcessingTasks.Count == 0)
        {
          return true;
        }
        return false;
      }
    }
    #endregion


    #region private
    private void Load(Action<ResourceLoader> completion)
    {
      statusCodes = new List<HttpStatusCode?>();

      IsErrorOccurred = false;
      ProcessingTasks = new List<LoadRequest>();


      // The HashSet fetches a shared dependency, or an asset that is also another's dependency,
      // only once. Bundles already loaded are skipped, but their dependencies are still checked.
      var processingAssets = new HashSet<AssetBundleVariantAsset>();
      foreach (var asset in VariantAssets)
      {
        if (asset.IsAssetBundle)
        {
          if (!asset.IsLoadedSelf)
          {
            processingAssets.Add(asset);
          }

          var dependencies = AssetBundleManifestManager.SharedInstance.GetDependences(asset.AssetBundleName);
          foreach (var dependency in dependencies)
          {
            var dependencyVariantAsset = AssetManager.SharedInstance.TryGetVariantAssetBundle(dependency);
            if (dependencyVariantAsset != null)
            {
              if (!dependencyVariantAsset.IsLoadedSelf)
              {
                processingAssets.Add(dependencyVariantAsset);
              }
            }
          }
        }
      }

      // Stored before the requests start, so GetProgress has a fixed denominator even as requests
      // are removed.
      _totalTaskCount = processingAssets.Count;
      foreach (var asset in processingAssets)
      {
        LoadAssetBundleAsync(asset, MaxRetryCount);
      }


      if (completion != null)
      {
        // The coroutine ends on success or on error, and completion runs in both cases.
        _asyncTask = AsyncTaskRunner.RunMainThreadCoroutine(AsyncLoadNonRx(), () => {
          completion(this);
        });
      }
      else
      {
        _asyncTask = AsyncTaskRunner.RunMainThreadCoroutine(AsyncLoadNonRx(), null);
      }
    }

    private AsyncTask _asyncTask = null;

    private int _totalTaskCount = 0;

    private IEnumerator AsyncLoadNonRx()
    {
      while (true)
      {
        // Checked first so one failure ends the wait even while other requests are still running.
        if (IsErrorOccurred)
        {
          break;
        }
        if (ProcessingTasks.Count == 0)
        {
          break;
        }

        // Yields before the update callback, so the first update fires one frame after Load.
        yield return null;

        if (OnUpdateLoadingAssets != null)
        {
          OnUpdateLoadingAssets(this);
        }
      }

      if (_asyncTask != null)
      {
        _asyncTask.Dispose();
        _asyncTask = null;
      }

      // 呼び出し元への参照を切る
      OnUpdateLoadingAssets = null;
    }

    void LoadAssetBundleAsync(AssetBundleVariantAsset asset, int retryCount = 0)
    {
      LoadRequest task = null;
      task = LoadProcessManager.SharedInstance.Start(asset, (client) => {
        var statusCode = client.StatusCode;
        if (statusCode == HttpStatusCode.OK)
        {
          if (ForCache)
          {
            // Runs before the request is removed, so the bundle is unloaded as soon as nothing
            // pins it.
            bool bNowIsUsingAssets = asset.TryReleaseWithAllDependences();
          }
					statusCodes.Add(client.StatusCode);
					ProcessingTasks.Remove(task);
        }
        else
        {
          if (retryCount > 0)
          {
            if (client.StatusCode == HttpStatusCode.RequestTimeout)
            {
              // The old request is removed and the recursive call adds a new one.
              ProcessingTasks.Remove(task);
              LoadAssetBundleAsync(asset, retryCount - 1);
              return;
            }
          }
          statusCodes.Add(client.StatusCode);
          Debug.Log(string.Format("Resource load failed URL : {0} / status code : {1}", asset.URL, client.StatusCode.Value));
          // The failed request stays in ProcessingTasks; the polling loop ends on this flag
          // instead.
          IsErrorOccurred = true;
        }
      }, AssetManager.SharedInstance.DonwloadTimeoutInterval);
      // Added after Start returns; the callback reaches this request through the captured
      // variable.
      ProcessingTasks.Add(task);
    }
    #endregion
  }
}
