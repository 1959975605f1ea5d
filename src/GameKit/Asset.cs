/*
 * Groups the variant forms of one asset and forwards each load and query to the form chosen by the
 * asset manager's current variant level. AddVariant files a form either as the single unvaried one
 * or into a slot indexed by its variant number. Once a single form is set, CurrentVariantAsset
 * returns it regardless of level, so callers never pick a variant themselves.
 */
using System;
using GameKit.Assets;
using UnityEngine;

namespace GameKit
{

	public sealed class Asset
	{
		VariantAsset[] _variantAssets;
		VariantAsset _singleAsset;

		public Asset()
		{}

		public void AddVariant(VariantAsset variantAsset)
		{
			// The back-link is set before filing, whichever branch the variant takes.
			variantAsset.Asset = this;
			if (variantAsset.HasVariant)
			{
				if (this._variantAssets == null)
				{
					// Sized on the first varied add as MaxVariantLevel + 1, so levels 0 through
					// MaxVariantLevel each have a slot; three variant names give length 3. The
					// size stays fixed after that.
					this._variantAssets = new VariantAsset[SingletonInstance<AssetManager>.SharedInstance.MaxVariantLevel + 1];
				}
				// A second variant with the same number replaces the first in its slot.
				this._variantAssets[variantAsset.Variant.Value] = variantAsset;
			}
			else
			{
				this._singleAsset = variantAsset;
			}
		}

		public VariantAsset CurrentVariantAsset
		{
			get {
				if (_singleAsset != null) return _singleAsset;

				// Gives null when no variant was added for the current level.
				return this._variantAssets[SingletonInstance<AssetManager>.SharedInstance.CurrentVariantLevel];
			}
		}

		public string AssetCode
		{
			get
			{
				return CurrentVariantAsset.AssetCode;
			}
		}

		public T GetMainAsset<T>() where T : UnityEngine.Object
		{
			return CurrentVariantAsset.GetMainAsset<T>();
		}

		public T TryGetMainAssetCache<T>() where T : UnityEngine.Object
		{
			return CurrentVariantAsset.TryGetMainAssetCache<T>();
		}

		public AsyncTask GetMainAssetAsync(Type type, Action<UnityEngine.Object> completion)
		{
            var variantAsset = CurrentVariantAsset;
            if (variantAsset == null)
            {
				// With no variant, completion still receives null after a zero-second wait in an
				// action chain, and a task is returned just as for a real load.
				ActionChainManager manager = ActionChainManager.Create().Wait(0.0f);
				if (completion != null)
				{
					manager.Add(() => completion(null));
				}
				return manager.Execute();
            }
			return variantAsset.GetMainAssetAsync(completion, type);
		}

		public AsyncTask GetMainAssetAsync<T>(Action<T> completion = null) where T : UnityEngine.Object
		{
			if (completion != null)
			{
				// The untyped callback casts the loaded object back to T before handing it to the
				// caller's typed completion.
				return GetMainAssetAsync(typeof(T), (obj) => completion((T)obj));
			}
			else
			{
				return GetMainAssetAsync(typeof(T), null);
			}
		}

		public AsyncTask GetObjectAsync<T>(string name, Action<T> completion) where T : UnityEngine.Object
		{
			return CurrentVariantAsset.GetObjectAsync<T>(name, completion);
		}

		public bool IsAssetBundle
		{
			get { return CurrentVariantAsset.IsAssetBundle; }
		}
	}
}
