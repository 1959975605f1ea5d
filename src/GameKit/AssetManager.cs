/*
 * Turns asset codes into Asset objects and holds the global variant settings. Codes ending in
 * .unity3d are looked up among bundle assets registered by CreateVariantAssetBundle, which groups
 * variant bundles under their name without variant; an unregistered bundle code falls back to a
 * local asset. Other codes become web assets when they start with http, after a web: prefix is
 * expanded against RawAssetBaseUrl, and local resource assets otherwise. Local and web assets are
 * cached by weak reference, so a cached Asset is reused only while something else still holds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameKit.Assets;

namespace GameKit
{
	public class AssetManager : SingletonInstance<AssetManager>
	{
		/// <summary>
		/// Code that starts with this prefix is rebased onto RawAssetBaseUrl.
		/// </summary>
		public const string RawAssetPrefix = "web:";

		/// <summary>
		/// Keyed by the full bundle name, variant included.
		/// </summary>
		Dictionary<string, AssetBundleVariantAsset> _variantAssets = new Dictionary<string, AssetBundleVariantAsset>();
		/// <summary>
		/// Keyed by bundle name without variant; each Asset holds every variant of that bundle.
		/// </summary>
		Dictionary<string, Asset> _assets = new Dictionary<string, Asset>();
		/// <summary>
		/// Weak references let unused assets be collected; a dead entry is simply overwritten on
		/// the next request.
		/// </summary>
		Dictionary<string, WeakReference> _cacheAssets = new Dictionary<string, WeakReference>();

		public AssetManager() {}

		/// <summary>
		/// Index into VariantNames, read by Asset.CurrentVariantAsset and CurrentVariantName.
		/// </summary>
		public int CurrentVariantLevel { get; set; }
		public string[] VariantNames { get; set; }
		public float DonwloadTimeoutInterval { get; set; }
		public string RawAssetBaseUrl { get; set; }

		public void Clear()
		{
			foreach (var asset in this._variantAssets.Values)
			{
				// Each bundle is force-released before the maps forget it.
				asset.ForceRelease();
			}
			_variantAssets.Clear();
			_assets.Clear();
			ExpireAllCache();
		}

		public void ExpireAllCache()
		{
			// Replaces the map, dropping every weak entry, and trims the VariantAsset cache.
			_cacheAssets = new Dictionary<string, WeakReference>();
			VariantAsset.TrimCache();
		}

		public Asset GetAsset(string assetCode)
		{
            if (assetCode == null)
            {
                // A null code yields a local asset with an empty path.
                return CreateLocalAsset(string.Empty);
            }
			// Lowercases only when the extension is exactly ".unity3d": "UI/Main.unity3d" becomes
			// "ui/main.unity3d", while "UI/Main.UNITY3D" stays as is and then fails the
			// case-sensitive IsAssetBundle test.
			assetCode = ConvertLowerAssetCodeIfAssetBundle(assetCode);
			if (IsAssetBundle(assetCode))
			{
				Asset variant = null;
				if (this._assets.TryGetValue(assetCode, out variant))
				{
					return variant;	
				}
				else
				{
					return CreateLocalAsset(assetCode);
				}
			}
			else
			{
				if (assetCode.StartsWith(RawAssetPrefix))
				{
					// Replace removes every occurrence of the prefix in the code, not only the
					// leading one.
					assetCode = UrlUtil.Combine(this.RawAssetBaseUrl, assetCode.Replace(RawAssetPrefix, string.Empty));
				}
				// Matches both http and https URLs.
				if (assetCode.StartsWith("http"))
				{
					return CreateWebAsset(assetCode);
				}
				else
				{
					return CreateLocalAsset(assetCode);
				}
			}
		}

		public Asset CreateLocalAsset(string localPath)
		{
			WeakReference weakReferece = null;
			// A hit counts only if the asset is still alive; otherwise a fresh one is built and
			// stored under the same path.
			if (this._cacheAssets.TryGetValue(localPath, out weakReferece))
			{
				object target = weakReferece.Target;
				if (target != null)
				{
					Asset cachedAsset = target as Asset;
					if (cachedAsset != null)
					{
						return cachedAsset;
					}
				}
			}
			var localResourceVariant = LocalResourceVariantAsset.CreateLocalResource(localPath);
			var asset = new Asset();
			asset.AddVariant(localResourceVariant);

			this._cacheAssets[localPath] = new WeakReference(asset);
			return asset;
		}

		public Asset CreateWebAsset(string url)
		{
            // "*" becomes VariantNames[CurrentVariantLevel] before the cache lookup, so each
            // variant level caches its own Asset.
            url = url.Replace("*", CurrentVariantName);

            WeakReference weakReferece = null;
            if (this._cacheAssets.TryGetValue(url, out weakReferece))
            {
                object target = weakReferece.Target;
                if (target != null)
                {
                    Asset cachedAsset = target as Asset;
                    if (cachedAsset != null)
                    {
                        return cachedAsset;
                    }
                }
            }
			var webVariant = RawAssetVariantAsset.Create(url);
			var asset = new Asset();
			asset.AddVariant(webVariant);
			this._cacheAssets[url] = new WeakReference(asset);
			return asset;
		}

		public AssetBundleVariantAsset TryGetVariantAssetBundle(string assetBundleName)
		{
			AssetBundleVariantAsset retval = null;
			if (_variantAssets.TryGetValue(assetBundleName, out retval))
			{
				return retval;	
			}
			else
			{
				return null;
			}
		}

		public void CreateVariantAssetBundle(string assetBundleName, string assetBundleNameWithoutVariant, int? variantIndex)
		{
			var variant = AssetBundleVariantAsset.CreateAssetBundle(assetBundleName, assetBundleNameWithoutVariant, variantIndex);
			// Dictionary.Add throws if this full bundle name was already registered.
			_variantAssets.Add(assetBundleName,variant);
			Asset variants;
			// Variants of one bundle gather under a single Asset keyed by the name without
			// variant.
			if (_assets.TryGetValue(variant.AssetBundleNameWithoutVariant, out variants))
			{
				variants.AddVariant(variant);
			}
			else
			{
				variants = new Asset();
				variants.AddVariant(variant);
				_assets.Add(variant.AssetBundleNameWithoutVariant, variants);
			}
		}

		public Asset TryGetAssetBundleAsset(string assetCode)
		{
			assetCode = ConvertLowerAssetCodeIfAssetBundle(assetCode);
			Asset asset = null;
			this._assets.TryGetValue(assetCode, out asset);
			return asset;
		}

		public ICollection<AssetBundleVariantAsset>  VariantAssets
		{
			get { return this._variantAssets.Values; }
		}

		public Dictionary<string, Asset>.KeyCollection AssetBundleNames
		{
			get { return this._assets.Keys; }
		}

		string ConvertLowerAssetCodeIfAssetBundle(string assetCode)
		{
			if (Path.GetExtension(assetCode) == ".unity3d")
			{
				return assetCode.ToLower();
			}
			return assetCode;
		}

		public string CurrentVariantName
		{
			// CurrentVariantLevel must lie in 0..MaxVariantLevel.
			get { return this.VariantNames[this.CurrentVariantLevel]; }
		}

		public int MaxVariantLevel
		{
			// Two variant names give a maximum level of 1.
			get { return this.VariantNames.Length - 1; }
		}

		public static bool IsAssetBundle(string assetCode)
		{
			// Case-sensitive suffix test.
			return assetCode.EndsWith(".unity3d");
		}
	}
}
