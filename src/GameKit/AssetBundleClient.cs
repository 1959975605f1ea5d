/*
 * Downloads an asset bundle for a variant asset and stores the loaded bundle on that asset.
 * LoadNonRx passes a cache-or-download request, keyed by the asset's URL and hash, to the shared
 * polling in RunNonRx. When polling ends, the callback checks the status code that the polling
 * recorded.
 */
using System;
using System.Net;
using GameKit.Assets;

namespace GameKit {
    /// <summary>
    ///     <para>@ja アセットバンドルのダウンロードクラス</para>
    ///     <para>@en Assetbundle download class</para>
    /// </summary>
    public sealed class AssetBundleClient : DownloadClient {

        public override ClientPriority Priority { get { return ClientPriority.BelowNormal; } }

        /// <summary>
        ///     <para>@ja アセット</para>
        ///     <para>@en Asset</para>
        /// </summary>
        public AssetBundleVariantAsset Asset { get; private set; }

        public AssetBundleClient(AssetBundleVariantAsset asset) {
            Asset = asset;
        }

        public override void LoadNonRx(Action<DownloadClient> completion, float timeoutInterval) {

            RunNonRx(UnityEngine.WWW.LoadFromCacheOrDownload(Asset.URL, Asset.AssetBundleHash, 0u),
                     (www) => {
                         // Both branches report this client. Only an OK status sets
                         // Asset.AssetBundle, so callers must check StatusCode or the bundle to
                         // tell success from failure.
                         if (this.StatusCode == HttpStatusCode.OK) {
                             this.Asset.AssetBundle = www.assetBundle;
                             completion(this);

                         } else {
                             completion(this);
                         }
                     },
                     timeoutInterval);
        }
    }
}
