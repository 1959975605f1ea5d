/*
 * Resets the asset singletons, downloads the asset bundle manifest for the given version and turns
 * its bundle list into variant-aware assets before preloading a set of assets. SetUp chains the
 * steps through callbacks: manifest load, CreateAssetsCoroutine, the bundle music table, then the
 * chromapack data and the preload side by side, with completion(true) once both finish. The two
 * maps built by the coroutine link each raw bundle name to its stripped name and each stripped
 * name to its variant slots, and TryGetVariant reads both. Destroy stops whichever step is still
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameKit;

namespace Lorderix
{
    public class AssetInitializer : GameKit.SingletonInstance<AssetInitializer>
    {
        /// <summary>
        /// Holds the stop action for the in-flight work; it is cleared when the preload finishes,
        /// so Destroy after success does nothing.
        /// </summary>
        GameKit.AsyncTask _setUpProcess;
        Dictionary<string, string> _variantToAssetMap;
        Dictionary<string, string[]> _assetToVariantMap;

        public AssetInitializer()
        {
        }

        /// <summary>
        /// Progress reported to onProgressCallback runs 0 to 0.1 during the manifest load, 0.13
        /// after it, 0.16 after the asset coroutine and 0.2 to 1 during the preload. completion is
        /// called without a null check and gets false only when the manifest load fails.
        /// </summary>
        public void SetUp(string assetBundleBaseURL, long assetBundleVersion, int variantLevel, ICollection<UnityAsset> initialLoadAssets, System.Action<bool> completion, System.Action<float> onProgressCallback)
        {
            // Clearing every manager first makes each SetUp call start from empty managers and a
            // fresh music table.
            GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.Clear();
            GameKit.SingletonInstance<GameKit.AssetBundleManifestManager>.SharedInstance.Clear();
            GameKit.SingletonInstance<AssetDictionary>.SharedInstance.Initialize();
            GameKit.SingletonInstance<GameKit.LoadProcessManager>.SharedInstance.Clear();
            GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.VariantNames = Consts.Variants.ToArray();
            GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.CurrentVariantLevel = variantLevel;
            GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.DonwloadTimeoutInterval = 40;
            GameKit.SingletonInstance<GameKit.AssetBundleManifestManager>.SharedInstance.BaseURL = assetBundleBaseURL;

            // For version 12 this combines the base URL with android and android_12.
            string manifestAssetURL = GameKit.UrlUtil.Combine(assetBundleBaseURL, "android", "android_" + assetBundleVersion);

            GameKit.AsyncTask subTask = null;
            GameKit.ResourceLoader loader = null;
            subTask = GameKit.SingletonInstance<GameKit.AssetBundleManifestManager>.SharedInstance.LoadManifestAsync(manifestAssetURL, (float progress) =>
            {
                if(onProgressCallback != null)
                {
                    onProgressCallback(Mathf.Lerp(0, 0.1f, progress));
                }
            }, (bool succeeded) =>
            {
                // Cleared so the stop action below skips a task that has already finished.
                subTask = null;

                if(!succeeded)
                {
                    completion(false);
                    return;
                }

                if(onProgressCallback != null)
                {
                    onProgressCallback(0.13f);
                }

                GameKit.AsyncTaskRunner.RunCoroutine(CreateAssetsCoroutine(), (System.Action)(() =>
                {
                    if (onProgressCallback != null)
                    {		
                        onProgressCallback(0.16f);	
                    }

                    // Runs only after the coroutine has registered the bundles, since the music
                    // entries are resolved by their bundle names.
                    GameKit.SingletonInstance<AssetDictionary>.SharedInstance.AddAssetBundles(GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance);

                    {
                        // The observer counts two processes, the chromapack setup and the preload,
                        // and its listener calls completion(true) after both have decreased the
                        // count.
                        MultiProcessObserver observer = new MultiProcessObserver();
                        observer.IncreaseProcessCount();

                        GameKit.SingletonInstance<ChromapackDictionary>.SharedInstance.SetUp(() => { observer.DecreaseProcessCount(); });

                        observer.IncreaseProcessCount();

                        loader = new GameKit.ResourceLoader();
                        loader.ForCache = true;
                        if (onProgressCallback != null)
                        {
                            loader.OnUpdateLoadingAssets = (GameKit.ResourceLoader a) =>
                            {
                                // Preload progress is mapped into the last stretch: 0.5 becomes
                                // Lerp(0.2, 1, 0.5) = 0.6.
                                onProgressCallback(Mathf.Lerp(0.2f, 1.0f, a.GetProgress()));
                            };
                        }
                        // Only the Asset of each UnityAsset is handed to the loader, which has
                        // ForCache set.
                        loader.Load(initialLoadAssets.Select((UnityAsset a) => { return a.Asset; }).ToList(), (GameKit.ResourceLoader _loader) =>
                        {
                            loader = null;
                            _setUpProcess = null;
                            observer.DecreaseProcessCount();
                        });

                        observer.AddListener(() => { completion(true); });
                    }
                }));
            });

            // The action given to this task stops the manifest task or the loader, whichever is
            // still referenced; each reference is nulled when its own step completes.
            _setUpProcess = new GameKit.AsyncTask(() =>
            {
                if (subTask != null)
                {
                    subTask.Stop();
                    subTask = null;
                }

                if (loader != null)
                {
                    loader.Stop();
                    loader = null;
                }
            });
        }

        public void Destroy()
        {
            if (_setUpProcess != null) {		
                _setUpProcess.Stop ();		
                _setUpProcess = null;    
            }
        }

        IEnumerator CreateAssetsCoroutine()
        {
            // Only the two manifest reads sit between CielaSpike.Ninja.JumpToUnity and JumpBack,
            // the calls that move the coroutine onto the Unity main thread and back; the map
            // building that follows runs after JumpBack.
            yield return CielaSpike.Ninja.JumpToUnity;
            string[] assetBundlesWithVariant = GameKit.SingletonInstance<GameKit.AssetBundleManifestManager>.SharedInstance.AllAssetBundlesWithVariant;
            string[] assetBundlesWithoutVariant = GameKit.SingletonInstance<GameKit.AssetBundleManifestManager>.SharedInstance.AllAssetBundles;
            yield return CielaSpike.Ninja.JumpBack;

            HashSet<string> assetBundleWithVariantHash = new HashSet<string>(assetBundlesWithVariant);
            assetBundlesWithVariant = null;

            // variantToAssetCodes maps each raw bundle name to its stripped name, and
            // assetCodeToVariants maps a stripped name to an array of raw names. Add throws on a
            // repeated key, so raw names must be unique and names without variants must stay
            // unique after stripping.
            Dictionary<string, string[]> assetCodeToVariants = new Dictionary<string, string[]>(assetBundlesWithoutVariant.Length);
            Dictionary<string, string> variantToAssetCodes = new Dictionary<string, string>(assetBundlesWithoutVariant.Length);
            foreach (string assetBundleName in assetBundlesWithoutVariant)
            {
                bool hasVariant = assetBundleWithVariantHash.Contains(assetBundleName);
                string assetBundleNameWithoutVariant;
                string variant;
                GetAssetBundleNameAndVariant(assetBundleName, hasVariant, out assetBundleNameWithoutVariant, out variant);

                variantToAssetCodes.Add(assetBundleName, assetBundleNameWithoutVariant);

                if (hasVariant)
                {
                    // The slot index is the variant's position in Consts.Variants, so the array is
                    // ordered like Consts.Variants and slots for variants a bundle lacks stay
                    // null.
                    int variantIndex = Consts.Variants.IndexOf(variant);
                    string[] variants;
                    if (assetCodeToVariants.TryGetValue(assetBundleNameWithoutVariant, out variants))
                    {		
                        variants[variantIndex] = assetBundleName;
                    }
                    else
                    {	
                        variants = new string[Consts.Variants.Count];
                        variants[variantIndex] = assetBundleName;
                        assetCodeToVariants.Add(assetBundleNameWithoutVariant, variants);
                    }
                }
                else
                {
                    // A one-element array marks a bundle without variants; TryGetVariant relies on
                    // this length.
                    assetCodeToVariants.Add(assetBundleNameWithoutVariant,  new string[]{assetBundleName});
                }
            }

            _variantToAssetMap =  variantToAssetCodes;
            _assetToVariantMap =  assetCodeToVariants;

            // Second pass: each raw bundle is registered with the AssetManager under its stripped
            // name, with a variant index only when it has one.
            foreach(string assetName in assetBundlesWithoutVariant)
            {
                string assetBundleWithoutVariant;
                int? variant;
                TryGetVariant(assetName, out assetBundleWithoutVariant, out variant); 

                GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.CreateVariantAssetBundle(assetName, assetBundleWithoutVariant, variant);
            }
        }

        /// <summary>
        /// Splits a raw bundle name at its last dot and the last underscore before that dot,
        /// dropping the text between them. With a variant, bg/a_1f.hd gives name bg/a and variant
        /// hd; without one, bg/a_1f.unity3d gives bg/a.unity3d, keeping the extension.
        /// </summary>
        public static void GetAssetBundleNameAndVariant(string rawAssetBundleName, bool hasVariant, out string assetBundleName, out string variant)
        {
            if (hasVariant)
            {
                int lastDotIndex = rawAssetBundleName.LastIndexOf(".");
                variant = rawAssetBundleName.Substring(lastDotIndex + 1);
                int lastUnderscoreIndex = rawAssetBundleName.LastIndexOf("_", lastDotIndex - 1);
                assetBundleName = rawAssetBundleName.Substring(0, lastUnderscoreIndex);
            }
            else
            {
                int lastDotIndex = rawAssetBundleName.LastIndexOf(".");
                string extensions = rawAssetBundleName.Substring(lastDotIndex);
                int lastUnderscoreIndex = rawAssetBundleName.LastIndexOf("_", lastDotIndex - 1);
                assetBundleName = rawAssetBundleName.Substring(0, lastUnderscoreIndex) + extensions;
                variant = null;
            }
        }

        /// <summary>
        /// Needs CreateAssetsCoroutine's maps and throws for a name they lack. For a variant bundle
        /// the index is its slot in the variant array, which equals its position in
        /// Consts.Variants; the coroutine ignores the boolean result.
        /// </summary>
        bool TryGetVariant(string assetBundleName, out string assetBundleNameWithoutVariant, out int? variantIndex)
        {
            assetBundleNameWithoutVariant = _variantToAssetMap[assetBundleName];
            string[] variants = _assetToVariantMap[assetBundleNameWithoutVariant];
            if (variants.Length == 1)
            {
                variantIndex = null;
                return false;
            }
            variantIndex = System.Array.IndexOf(variants, assetBundleName);
            return true;
        }
    }
}
