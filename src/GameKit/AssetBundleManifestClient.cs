/*
 * Downloads an asset bundle from a plain URL, with no cache, so that its manifest data can be
 * read. LoadNonRx passes the request to RunNonRx with a timeout. After polling ends, the callback
 * keeps the bundle only when the recorded status is OK.
 */
using System;
using System.Net;
using UnityEngine;

namespace GameKit {
    /// <summary>
    ///     <para>@ja アセットバンドルのマニフェスト情報を取得する為のダウンロードクラス</para>
    ///     <para>@en Download class for obtaining manifest information of assetbundle</para>
    /// </summary>
    public sealed class AssetBundleManifestClient : DownloadClient {

        public override ClientPriority Priority { get { return ClientPriority.Normal; } }

        /// <summary>
        ///     <para>@ja URL</para>
        ///     <para>@en URL</para>
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        ///     <para>@ja アセットバンドル</para>
        ///     <para>@en AssetBundle</para>
        /// </summary>
        public AssetBundle AssetBundle { get; private set; }

        public AssetBundleManifestClient(string url) {
            Url = url;
        }

        public override void LoadNonRx(Action<DownloadClient> completion, float timeoutInterval) {

            RunNonRx(new WWW(Url),
                     (www) => {
                         if (this.StatusCode == HttpStatusCode.OK) {
                             this.AssetBundle = www.assetBundle;
                             completion(this);

                         } else {
                             // A failure or timeout reports null instead of this client, so the
                             // caller cannot read StatusCode from the callback argument.
                             completion(null);
                         }
                     },
                     timeoutInterval);
        }
    }
}
