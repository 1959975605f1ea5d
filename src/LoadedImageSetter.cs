/*
 * Sizes a RawImage's layout once an AsyncTextureLoader has finished loading. Each LateUpdate
 * compares the loader's ImageAsset with the last one handled. On a change it sets the
 * LayoutElement's preferred size from the texture and the ChromapackDictionary info, swaps in a
 * chroma pack material for those texture types, and passes the resulting width-to-height ratio to
 * the AspectRatioFitter.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit;

namespace Lorderix
{
    [RequireComponent(typeof(AsyncTextureLoader))]
    [RequireComponent(typeof(AspectRatioFitter))]
    [DisallowMultipleComponent]
    public class LoadedImageSetter : MonoBehaviour
    {
        AsyncTextureLoader _asyncTextureLoader;
        AsyncTextureLoader AsyncTextureLoader { get { return this._asyncTextureLoader ?? (this._asyncTextureLoader = this.GetComponent<AsyncTextureLoader>()); } }

        LayoutElement _layoutElement;
        LayoutElement LayoutElement { get { return this._layoutElement ?? (this._layoutElement = this.GetComponent<LayoutElement>()); } }

        RawImage _rawImage;
        RawImage RawImage { get { return this._rawImage ?? (this._rawImage = this.GetComponent<RawImage>()); } }

        AspectRatioFitter _aspectRatioFitter;
        AspectRatioFitter AspectRatioFitter { get { return this._aspectRatioFitter ?? (this._aspectRatioFitter = this.GetComponent<AspectRatioFitter>()); } }
        
        Asset _currentAsset;

        void LateUpdate()
        {
            if (this._currentAsset == this.AsyncTextureLoader.ImageAsset)
            {
                return;
            }

            // While the RawImage has no texture, the asset is not recorded, so the same change is
            // retried on the next frame.
            if (this.RawImage.texture == null)
            {
                return;
            }

            // The asset is recorded before the null check, so a cleared loader is handled once and
            // then skipped.
            this._currentAsset = this.AsyncTextureLoader.ImageAsset;
            
            if (this._currentAsset == null)
            {
                return;
            }

            var info = ChromapackDictionary.SharedInstance.GetInfo(this._currentAsset);
            if (info == null)
            {
                if (this.RawImage.texture)
                {
                    this.LayoutElement.preferredWidth = this.RawImage.texture.width;
                    this.LayoutElement.preferredHeight = this.RawImage.texture.height;
                }
            }
            else
            {
                // With info, the width comes from the texture type's GetImageWidth, while the
                // height stays the raw texture height.
                this.LayoutElement.preferredWidth = info.Type.GetImageWidth(this.RawImage.texture.width);
                this.LayoutElement.preferredHeight = this.RawImage.texture.height;
                if (info.Type == TextureType.ChromaPack)
                {
                    this.RawImage.material = ChromapackDictionary.SharedInstance.UIChromaPackMaterial;
                }

                if (info.Type == TextureType.TransparentChromaPack)
                {
                    this.RawImage.material = ChromapackDictionary.SharedInstance.UIChromaPackTransparentMaterial;
                }
            }
            if (this.AspectRatioFitter)
            {
                // Example: a preferred size of 512 by 256 gives an aspect ratio of 2.
                this.AspectRatioFitter.aspectRatio = this.LayoutElement.preferredWidth / this.LayoutElement.preferredHeight;
            }
        }
    }
}
