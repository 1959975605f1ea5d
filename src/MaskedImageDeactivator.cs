/*
 * Every 0.2 seconds, checks the image's rect against the mask and toggles the AsyncImageLoader,
 * whose disabling unloads the graphic and whose enabling reloads it. An enabled loader is turned
 * off once it no longer overlaps even with _unloadMargin. A disabled loader is turned on once it
 * overlaps with _margin. After each toggle, the next check waits one second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    /// <summary>
    /// Imageはテクスチャを参照している場合、読み込んだテクスチャは解除されることがなく、ページを切り替えてマスクに表示されなくなった場合でもメモリにロードされ続ける。
    /// それを解消するため、マスクを参照し、非表示になった場合にテクスチャを解除する。
    /// </summary>
    [RequireComponent(typeof(AsyncImageLoader), typeof(MaskChecker))]
    public class MaskedImageDeactivator : MonoBehaviour
    {
        AsyncImageLoader _asyncImageLoader;
        AsyncImageLoader AsyncImageLoader { get { return this._asyncImageLoader ?? (this._asyncImageLoader = this.GetComponent<AsyncImageLoader>()); } }

        MaskChecker _maskChecker;
        MaskChecker MaskChecker { get { return this._maskChecker ?? (this._maskChecker = this.GetComponent<MaskChecker>()); } }
        
        [SerializeField, Range(0, 1000)]
        int _margin;

        [SerializeField, Range(100, 1000)]
        int _unloadMargin = 300;

        float _willCheckTime;

        void Update()
        {
            if (Time.time < this._willCheckTime)
            {
                return;
            }

            this._willCheckTime = Time.time + 0.2f;

            // With neither a shown nor a pending asset, there is nothing to load or unload.
            if (this.AsyncImageLoader.ImageAsset == null && this.AsyncImageLoader.RequestedAsset == null)
            {
                return;
            }
            
            // The larger unload margin keeps an image loaded until it is well clear of the mask,
            // so small scrolls near the edge do not reload it.
            if (this.AsyncImageLoader.enabled)
            {
                if (!this.MaskChecker.OverlapsMask(this._unloadMargin))
                {
                    this.AsyncImageLoader.enabled = false;
                    this._willCheckTime = Time.time + 1;
                }
            }
            else
            {
                // IsEnabledがfalseの場合は表示されてないので，負荷軽減のため比較的マージンを小さくする
                if (this.MaskChecker.OverlapsMask(this._margin))
                {
                    this.AsyncImageLoader.enabled = true;
                    this._willCheckTime = Time.time + 1;
                }
            }
        }
    }
}
