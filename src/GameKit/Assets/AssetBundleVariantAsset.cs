/*
 * Represents one variant of an asset bundle and handles downloading it together with its manifest
 * dependencies, then loading assets from it asynchronously. Each asynchronous operation adds a
 * Guid to this bundle's process-id set and to the set of every dependency that AssetManager knows.
 * While a set is non-empty, TryReleaseSingle leaves that bundle loaded. GetObjectAndNameAsync runs
 * LoadAsync, which downloads if needed, then AssetBundle.LoadAssetAsync; afterwards it removes its
 * id and tries to release the bundle and its dependencies. The returned AsyncTask's action
 * cancels: it removes the id, tries a release, stops whichever stage is running and drops the
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameKit.Assets
{
  public sealed class AssetBundleVariantAsset : VariantAsset
  {
    /// <summary>
    /// Full bundle name, used for the download URL and for manifest dependency and hash lookups.
    /// </summary>
    public string AssetBundleName
    {
      get;
      private set;
    }

    /// <summary>
    /// Returned as AssetCode, so cache keys in VariantAsset are built from this value and not from
    /// AssetBundleName.
    /// </summary>
    public string AssetBundleNameWithoutVariant
    {
      get;
      private set;
    }

    /// <summary>
    /// Null means not loaded; the release methods set it back to null after unloading.
    /// </summary>
    public AssetBundle AssetBundle
    {
      get;
      set;
    }

    /// <summary>
    /// Ids of async operations that currently pin this bundle, either its own or those of a bundle
    /// depending on it; created lazily on first access.
    /// </summary>
    HashSet<Guid> _asyncProcessIds;
    private HashSet<Guid> AsyncProcessIds
    {
      get
      {
        return _asyncProcessIds ?? (_asyncProcessIds = new HashSet<Guid>());
      }
    }

    /// <summary>
    /// Instances are created only through CreateAssetBundle.
    /// </summary>
    private AssetBundleVariantAsset()
    {
    }

    public static AssetBundleVariantAsset CreateAssetBundle(string assetBundleName, string assetBundleNameWithoutVariant, int? variant)
    {
      var ret = new AssetBundleVariantAsset
      {
        AssetBundleName = assetBundleName,
        AssetBundleNameWithoutVariant = assetBundleNameWithoutVariant,
        Variant = variant,
      };
      return ret;
    }

    public override string AssetCode
    {
      get
      {
        return AssetBundleNameWithoutVariant;
      }
    }
    #region Asset
    public string URL
    {
      get
      {
        // Joins the manifest base URL, the fixed "android" segment and the full bundle name.
        return UrlUtil.Combine(new string[] { AssetBundleManifestManager.SharedInstance.BaseURL, "android", AssetBundleName });
      }
    }

    /// <summary>
    /// Does not download: returns null with a null name when the bundle is not loaded. Otherwise
    /// the first name from GetAllAssetNames is treated as the main asset and loaded as type T.
    /// </summary>
    protected override UnityEngine.Object GetMainAsset(Type T, out string assetName)
    {
      if (AssetBundle == null)
      {
        assetName = null;
        return null;
      }
      var names = AssetBundle.GetAllAssetNames();

      assetName = names[0];
      var ret = AssetBundle.LoadAsset(assetName, T);
      return ret;
    }

    protected override AsyncTask GetMainAssetAsync(Type T, Action<string, UnityEngine.Object> completion)
    {
      // A null name makes GetObjectAndNameAsync pick the first asset name once the bundle is
      // available.
      return GetObjectAndNameAsync(T, null, completion);
    }

    protected override AsyncTask GetObjectAsync(Type T, string name, Action<UnityEngine.Object> completion)
    {
      if (completion != null)
      {
        return GetObjectAndNameAsync(T, name, (_name, obj) => { completion(obj); });
      }

      return GetObjectAndNameAsync(T, name, null);
    }

    /// <summary>
    /// The locals are captured and shared by the closures. Each stage disposes and nulls its own
    /// task reference when it ends, so the cancel action only stops stages still running.
    /// Completion is nulled after its first call, so it fires at most once.
    /// </summary>
    private AsyncTask GetObjectAndNameAsync(Type T, string name, Action<string, UnityEngine.Object> completion)
    {
      Guid? processId = null;

      AsyncTask task = null;

      AsyncTask downloadTask = null;
      AsyncTask loadAssetTask = null;
      processId = null;
      // LoadAsync calls back synchronously and returns null when everything is already loaded; in
      // that case downloadTask and task are both still null inside this callback.
      downloadTask = LoadAsync(() => {
        if (downloadTask != null)
        {
          downloadTask.Dispose();
          downloadTask = null;
        }
        // A null bundle after the download stage means the download failed; the caller gets the
        // requested name, possibly null, and a null object.
        if (AssetBundle == null)
        {
          if (task != null)
          {
            task.Dispose();
            task = null;
          }
          if (completion != null)
          {
            completion(name, null);
            completion = null;
          }
        }
        else
        {
          if (name == null)
          {
            var names = AssetBundle.GetAllAssetNames();

            name = names[0];
          }

          // A new id pins this bundle and its dependencies while LoadAssetAsync runs, so a
          // TryRelease from another operation leaves them loaded.
          processId = IncreaseAsyncProcessCountWithAllDependences();

          var request = AssetBundle.LoadAssetAsync(name, T);
          loadAssetTask = AsyncTaskRunner.RunMainThreadCoroutine(RunInternal(request), () => {
            var obj = request.asset;
            // The id is removed before the release attempt. If no other operation pins the bundle,
            // Unload(false) runs right after request.asset is read, and the loaded object stays
            // valid.
            DecreaseAsyncProcessCountWithAllDependences(processId.Value);
            TryReleaseWithAllDependences();

            if (loadAssetTask != null)
            {
              loadAssetTask.Dispose();
              loadAssetTask = null;
            }

            if (task != null)
            {
              task.Dispose();
              task = null;
            }

            if (completion != null)
            {
              completion(name, obj);
              completion = null;
            }

          });
        }
      });

      // processId is set only after the download stage has finished, so cancelling during the
      // download has no load-stage id to remove.
      task = new AsyncTask(() => {
        if (processId != null)
        {
          DecreaseAsyncProcessCountWithAllDependences(processId.Value);
        }
        TryReleaseWithAllDependences();

        if (downloadTask != null)
        {
          downloadTask.Stop();
          downloadTask = null;
        }
        if (loadAssetTask != null)
        {
          loadAssetTask.Stop();
          loadAssetTask = null;
        }
        completion = null;
      });
      return task;
    }

    public override bool IsAssetBundle { get { return true; } }
    #endregion

    /// <summary>
    /// Calls completion immediately and returns null when this bundle and all dependencies are
    /// loaded, so callers must accept a null task. Otherwise it registers an id and fetches this
    /// one bundle with a ResourceLoader. Completion is called whether or not the download
    /// succeeded, so callers check AssetBundle.
    /// </summary>
    private AsyncTask LoadAsync(Action completion)
    {
      if (IsLoadedWithDependences)
      {
        if (completion != null)
        {
          completion();
          completion = null;
        }
        return null;
      }

      // Pins dependencies that are already loaded so other operations cannot release them while
      // the rest are downloaded.
      var processId = IncreaseAsyncProcessCountWithAllDependences();


      AsyncTask task = null;
      var loader = new ResourceLoader();

			loader.LoadSingleAsset (this, (VariantAsset _asset, ResourceLoader _loader) => {
				DecreaseAsyncProcessCountWithAllDependences(processId);
				// Nulled so the cancel action does not stop a loader that has already finished.
				loader = null;

				if (task != null)
				{
					task.Dispose();
					task = null;
				}

				if (completion != null)
				{
					completion();
					completion = null;
				}
			});

      task = new AsyncTask(() => {
          DecreaseAsyncProcessCountWithAllDependences(processId);

        if (loader != null)
        {
          loader.Stop();
          loader = null;
        }

        completion = null;
      });

      return task;
    }

    public bool IsLoadedSelf
    {
      get
      {
        if (AssetBundle == null)
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// A dependency that AssetManager does not know counts as not loaded here, although the id
    /// methods simply skip it.
    /// </summary>
    private bool IsLoadedWithDependences
    {
      get
      {
        if (AssetBundle == null)
        {
          return false;
        }

        var dependences = AssetBundleManifestManager.SharedInstance.GetDependences(AssetBundleName);
        foreach (var dependence in dependences)
        {
          var variantAssetBundleDependence = AssetManager.SharedInstance.TryGetVariantAssetBundle(dependence);
          if (variantAssetBundleDependence == null || variantAssetBundleDependence.AssetBundle == null)
          {
            return false;
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Returns true when nothing is loaded or the bundle was unloaded, and false while any id pins
    /// it. Unload(false) keeps objects already loaded from the bundle.
    /// </summary>
    private bool TryReleaseSingle()
    {
      if (AssetBundle == null)
      {
        return true;
      }

      if (AsyncProcessIds.Count > 0)
      {
        return false;
      }

      AssetBundle.Unload(false);
      AssetBundle = null;

      return true;
    }

    /// <summary>
    /// Unload(true) also destroys objects loaded from the bundle. Only this bundle's ids are
    /// cleared; ids it placed in its dependencies stay.
    /// </summary>
    public void ForceRelease()
    {
      AsyncProcessIds.Clear();

      if (AssetBundle == null)
      {
        return;
      }

      AssetBundle.Unload(true);
      AssetBundle = null;
    }

    /// <summary>
    /// Every dependency is tried even when this bundle is pinned. The result is true only if every
    /// attempt succeeded. For example, if this bundle is free and one dependency is pinned, this
    /// bundle unloads and the call returns false.
    /// </summary>
    public bool TryReleaseWithAllDependences()
    {
      bool result = true;
      result &= TryReleaseSingle();
      var dependences = AssetBundleManifestManager.SharedInstance.GetDependences(AssetBundleName);
      foreach (var dependence in dependences)
      {
        var variantAssetBundleDependece = AssetManager.SharedInstance.TryGetVariantAssetBundle(dependence);
        if (variantAssetBundleDependece != null)
        {
          result &= variantAssetBundleDependece.TryReleaseSingle();
        }
      }

      return result;
    }

    private Guid IncreaseAsyncProcessCountWithAllDependences()
    {
      var processId = Guid.NewGuid();
      // The same id goes into this set and into each dependency's set, so one Decrease call with
      // that id unpins all of them.
      AsyncProcessIds.Add(processId);
      var dependences = AssetBundleManifestManager.SharedInstance.GetDependences(AssetBundleName);
      foreach (var dependence in dependences)
      {
        var variantAssetBundleDependence = AssetManager.SharedInstance.TryGetVariantAssetBundle(dependence);
        if (variantAssetBundleDependence != null)
        {
          variantAssetBundleDependence.AsyncProcessIds.Add(processId);
        }
      }
      return processId;
    }

    private void DecreaseAsyncProcessCountWithAllDependences(Guid id)
    {
      AsyncProcessIds.Remove(id);
      // When the manifest is not ready, only this bundle's id is removed and the dependencies keep
      // theirs.
      if (!AssetBundleManifestManager.SharedInstance.IsReady)
      {
        return;
      }
      var dependences = AssetBundleManifestManager.SharedInstance.GetDependences(AssetBundleName);
      foreach (var dependence in dependences)
      {
        var variantAssetBundleDependence = AssetManager.SharedInstance.TryGetVariantAssetBundle(dependence);
        if (variantAssetBundleDependence != null)
        {
          variantAssetBundleDependence.AsyncProcessIds.Remove(id);
        }
      }
    }

    public Hash128 AssetBundleHash
    {
      get
      {
        return AssetBundleManifestManager.SharedInstance.GetHash(AssetBundleName);
      }
    }

    public override Dictionary<string, object> ToDictionary()
    {
      // Serialises only the full bundle name.
      var ret = new Dictionary<string, object>() {
          { ValueKey.AssetBundleName, AssetBundleName},
        };
      return ret;
    }

    public override DownloadClient CreateClient()
    {
      return new AssetBundleClient(this);
    }

    private sealed class ValueKey
    {
      public static readonly string AssetBundleName = "asset_bundle_name";
    }
  }
}
