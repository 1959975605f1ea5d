/*
 * Loads the asset's main texture into the sibling RawImage, and keeps that RawImage disabled while
 * nothing is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using GameKit;

namespace Lorderix
{
    [RequireComponent(typeof(RawImage))]
    public class AsyncTextureLoader : AsyncImageLoader
    {
        public override Canvas Canvas { get { return this.RawImage.canvas; } }

        RawImage _rawImage;
        RawImage RawImage { get { return this._rawImage ?? (this._rawImage = this.GetComponent<RawImage>()); } }

        protected override AsyncTask LoadAsync(Action completion)
        {
            // A cache hit assigns the texture and completes synchronously, returning a null task.
            // A miss returns the task whose callback assigns the texture.
            var texture = this.RequestedAsset.TryGetMainAssetCache<Texture>();
            if (texture)
            {
                this.RawImage.texture = texture;
                this.RawImage.enabled = true;
                completion();
                return null;
            }

            return this.RequestedAsset.GetMainAssetAsync<Texture>(delegate(Texture t)
            {
                this.RawImage.texture = t;
                this.RawImage.enabled = true;
                completion();
            });
        }

        protected override void Unload()
        {
            this.RawImage.texture = null;
            this.RawImage.enabled = false;
        }
    }
}
