/*
 * Base class for one variant of an asset. It adds a process-wide cache of loaded objects on top of
 * the abstract loaders that subclasses implement. Cache keys have the form "AssetCode:name", and
 * "__main__" is used as the name for the main asset. A main asset is stored under its real name
 * and under the main key, and both entries share one WeakReference. Because entries are weak, a
 * collected object makes the lookup fall through to a real load; TrimCache removes dead entries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameKit.Assets
{
  public abstract class VariantAsset
  {
    public int? Variant
    {
      get;
      protected set;
    }

    public Asset Asset
    {
      get;
      set;
    }

    #region Cache
    /// <summary>
    /// Static, so every instance with the same AssetCode reads and writes the same entries.
    /// </summary>
    private static Dictionary<string, WeakReference> _cache = new Dictionary<string, WeakReference>();

    public AsyncTask GetObjectAsync<T>(string name, Action<T> completion) where T : UnityEngine.Object
    {
      // UnityEngine.Object's bool conversion is false for null and for destroyed objects, so a
      // destroyed cached object counts as a miss.
      var assetInCache = TryGetCache<T>(GetCacheKey(name));
      if (assetInCache)
      {
        var task = ActionChainManager.Create()
          .Wait(0f); // フレームをまたいだ方が良さそう
        if (completion != null)
        {
          task.Add(() => completion(assetInCache));
        }
        return task.Execute();
      }

      return GetObjectAsync(typeof(T), name, asset => {
        if ((asset != null))
        {
          // Only the name key is filled here; the main-asset key is set only by the main-asset
          // loaders.
          _cache[GetCacheKey(name)] = new WeakReference(asset);
        }
        if (completion != null)
        {
          // The double cast lets a UnityEngine.Object be returned as T; this relies on the
          // subclass loading it as typeof(T).
          completion((T)(object)asset);
        }
      });
    }

    /// <summary>
    /// キャッシュから削除
    /// </summary>
    public static void TrimCache()
    {
      // Keys are collected into a list first because removing entries while enumerating the
      // dictionary would throw.
      var keysForNotAliveObject = _cache.Where(a => !a.Value.IsAlive).Select(a => a.Key).ToList();
      foreach (var key in keysForNotAliveObject)
      {
        _cache.Remove(key);
      }
    }

    private T TryGetCache<T>(string cacheKey) where T : UnityEngine.Object
    {
      return (T)(object)TryGetCache(typeof(T), cacheKey);
    }

    /// <summary>
    /// Returns null when the key is missing, the target was collected, or the target is not of the
    /// requested type. A type mismatch is a miss, but the entry is left in place.
    /// </summary>
    private UnityEngine.Object TryGetCache(Type type, string cacheKey)
    {
      WeakReference weakRef = null;
      if (_cache.TryGetValue(cacheKey, out weakRef))
      {
        var asset = weakRef.Target as UnityEngine.Object;
        if ((asset != null) && (type.IsInstanceOfType(asset)))
        {
          return asset;
        }
      }

      return null;
    }
    #endregion

    // UnityEngine.AssetBundleを使用したさいのアセットへの参照の完了
    // または既存のアセットへの参照の完了に使用
    public AsyncTask GetMainAssetAsync(Action<UnityEngine.Object> completion, Type type)
    {
      var assetInCache = TryGetCache(type, MainAssetCacheKey);
      if (assetInCache)
      {
        var task = ActionChainManager.Create()
          .Wait(0f);  // フレームをまたいだ方が良さそう
        if (completion != null)
        {
          task.Add(() => completion(assetInCache));
        }
        return task.Execute();
      }

      return GetMainAssetAsync(type,
        (string name, UnityEngine.Object asset) =>
      {
        if ((asset != null))
        {
          var weakRef = new WeakReference(asset);
          _cache[GetCacheKey(name)] = weakRef;
          _cache[MainAssetCacheKey] = weakRef;
        }
        if (completion != null)
        {
          completion(asset);
        }
      });
    }

    /// <summary>
    /// Wraps a Unity yield instruction, such as an AssetBundleRequest, in a coroutine that ends
    /// when it completes, so AsyncTaskRunner can wait on it.
    /// </summary>
    protected IEnumerator RunInternal(YieldInstruction obj)
    {
      yield return obj;
      yield break;
    }

    public bool HasVariant
    {
      get
      {
        return Variant != null;
      }
    }

    /// <summary>
    /// Assets without a variant are always valid; otherwise the variant must equal AssetManager's
    /// current variant level.
    /// </summary>
    public bool IsValidVariant
    {
      get
      {
        if (!HasVariant)
        {
          return true;
        }
        return (Variant.Value == AssetManager.SharedInstance.CurrentVariantLevel);
      }
    }

    /// <summary>
    /// Synchronous version of the main-asset path: on a cache miss it calls the subclass and caches
    /// the result under both keys.
    /// </summary>
    public T GetMainAsset<T>() where T : UnityEngine.Object
    {
      var cache = TryGetCache<T>(MainAssetCacheKey);
      if (cache)
      {
        return cache;
      }

      string assetName;
      T ret = (T)GetMainAsset(typeof(T), out assetName);

      if (ret != null)
      {
        var weekRef = new WeakReference(ret);
        _cache[GetCacheKey(assetName)] = weekRef;
        _cache[MainAssetCacheKey] = weekRef;
      }
      return ret;
    }

    public T TryGetMainAssetCache<T>() where T : UnityEngine.Object
    {
      return TryGetCache<T>(MainAssetCacheKey);
    }

    public abstract bool IsAssetBundle{ get; }
    public abstract Dictionary<string, object> ToDictionary();

    public abstract string AssetCode { get; }

    private string MainAssetCacheKey
    {
      get
      {
        return GetCacheKey("__main__");
      }
    }

		/// <summary>
		/// For example, AssetCode "ui_common" and name "icon" give "ui_common:icon".
		/// </summary>
		private string GetCacheKey(string assetName)
		{
			return AssetCode + ":" + assetName;
		}
		protected abstract AsyncTask GetObjectAsync(Type Type, string name, Action<UnityEngine.Object> completion);
    protected abstract UnityEngine.Object GetMainAsset(Type Type, out string assetName);
    protected abstract AsyncTask GetMainAssetAsync(Type Type, Action<string, UnityEngine.Object> completion);

    public abstract DownloadClient CreateClient();
  }
}
