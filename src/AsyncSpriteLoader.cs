/*
 * Loads the asset's main sprite into the sibling Image, and keeps that Image disabled while
 * nothing is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using GameKit;

namespace Lorderix
{
    [RequireComponent(typeof(Image))]
    public class AsyncSpriteLoader : AsyncImageLoader
    {
        public override Canvas Canvas { get { return this.Image.canvas; } }

        Image _image;
        Image Image { get { return this._image ?? (this._image = this.GetComponent<Image>()); } }

        protected override AsyncTask LoadAsync(Action completion)
        {
            // A cached sprite is applied at once and completion runs before null is returned, so
            // no task is tracked. Otherwise the sprite is fetched asynchronously and applied in
            // the callback.
            var sprite = this.RequestedAsset.TryGetMainAssetCache<Sprite>();
            if (sprite)
            {
                this.Image.sprite = sprite;
                this.Image.enabled = true;
                completion();
                return null;
            }

            return this.RequestedAsset.GetMainAssetAsync<Sprite>(delegate(Sprite s)
            {
                this.Image.sprite = s;
                this.Image.enabled = true;
                completion();
            });
        }

        protected override void Unload()
        {
            this.Image.sprite = null;
            this.Image.enabled = false;
        }
    }
}
