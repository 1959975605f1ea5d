/*
 * Displays one story character as a body RawImage on this object plus a separate expression
 * RawImage. SetTexture swaps each image only when its asset reference changes, using a cached
 * texture at once or starting an async load, and stops any pending load first so a stale one
 * cannot overwrite a newer choice. SetImage sizes the rect from ChromapackDictionary info and
 * hides the object while there is no texture. The current emotion effect handler is destroyed when
 * replaced, when the body changes and in OnDisable; pending loads are stopped in OnDestroy.
 */
using GameKit;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    [RequireComponent(typeof(RawImage))]
    public class Character : MonoBehaviour
    {
        private RawImage _image;

        private RawImage Image
        {
            // Fetched on first use and cached in _image.
            get { return _image ?? (_image = GetComponent<RawImage>()); }
        }

        [SerializeField]
        private RawImage _expressionImage;

        private Asset _textureAsset;
        private AsyncTask _loadTask;

        private Asset _expressionTextureAsset;
        private AsyncTask _expressionLoadTask;

        private StoryEmotionAnimations.Handler _emotionEffect;

        public void SetTexture(Asset bodyTextureAsset, Asset expressionTextureAsset, Vector2 expressionPosition)
        {
            // Reference comparison: passing the same asset again does nothing, so a new
            // expressionPosition alone is not applied.
            if (_expressionTextureAsset != expressionTextureAsset)
            {
                _expressionTextureAsset = expressionTextureAsset;

                // Stopping the pending load keeps its callback from setting an outdated
                // expression.
                if (_expressionLoadTask != null)
                {
                    _expressionLoadTask.Stop();
                    _expressionLoadTask = null;
                }

                if (expressionTextureAsset == null)
                {
                    this.SetExpression(null, Vector2.zero);
                }
                else
                {
                    Texture expressionTexture = _expressionTextureAsset.TryGetMainAssetCache<Texture>();
                    if (expressionTexture)
                    {
                        this.SetExpression(expressionTexture, expressionPosition);
                    }
                    else
                    {
                        // _textureAsset still holds the old body here, so this asks whether the
                        // body is changing in this same call; if it is, the expression hides until
                        // loaded, otherwise the old expression stays visible until the new one
                        // arrives.
                        if (_textureAsset != bodyTextureAsset)
                        {
                            //表情変更でリロードする場合はロードが終わるまで非表示に
                            this.SetExpression(null, expressionPosition);
                        }

                        _expressionLoadTask = _expressionTextureAsset.GetMainAssetAsync<Texture>(sprite =>
                        {
                            // The handle is cleared before use so a later SetTexture does not stop
                            // a task that already finished.
                            _expressionLoadTask = null;
                            this.SetExpression(sprite, expressionPosition);
                        });
                    }
                }
            }

            if (_textureAsset != bodyTextureAsset)
            {
                _textureAsset = bodyTextureAsset;

                if (_loadTask != null)
                {
                    _loadTask.Stop();
                    _loadTask = null;
                }

                // Reached only when the body asset changed, and dereferences it, so a null body
                // asset cannot be passed here; CharacterView removes the character instead.
                var texture = _textureAsset.TryGetMainAssetCache<Texture2D>();
                if (texture)
                {
                    this.SetImage(texture);
                }
                else
                {
                    //表示変更でリロードする場合はロードが終わるまで非表示に
                    this.SetImage(null);

                    _loadTask = _textureAsset.GetMainAssetAsync<Texture2D>(texture =>
                    {
                        _loadTask = null;
                        this.SetImage(texture);
                    });
                }
                // Any body change drops the current emotion effect by destroying its handler.
                this.SetCurrentEmotion(null);
            }

        }

        private void SetImage(Texture2D texture)
        {
            this.Image.texture = texture;

            // Resizing happens only for a non-null texture with dictionary info: width comes from
            // info.Type.GetImageWidth of the texture width, height is the texture height.
            if (texture && _textureAsset != null) {                
                var info = SingletonInstance<ChromapackDictionary>.SharedInstance.GetInfo(_textureAsset);
                if (info != null)
                {
                    this.GetComponent<RectTransform>().sizeDelta = new Vector2(info.Type.GetImageWidth(texture.width), texture.height);
                }
            }

            // Texture2D converts to bool, so a null texture deactivates this whole GameObject.
            this.gameObject.SetActive(texture);
        }

        private void SetExpression(Texture texture, Vector2 pos)
        {
            _expressionImage.texture = texture;
            _expressionImage.gameObject.SetActive(texture);

            // The expression sits at the given position raised by 1 unit on y, with z fixed at 0.
            _expressionImage.transform.localPosition = new Vector3(pos.x, pos.y + 1f, 0f);
        }


        public void SetColor(Color color)
        {
            this.Image.color = color;
            _expressionImage.color = color;
        }

        void OnDestroy()
        {
            // Stops pending loads so their callbacks never touch this destroyed component.
            if (_loadTask != null)
            {
                _loadTask.Stop();
            }
            if (_expressionLoadTask != null)
            {
                _expressionLoadTask.Stop();
            }
        }

        /// <summary>
        /// Destroy emotion animation.
        /// Because this GameObject is not destroy when scene is transit.
        /// </summary>
        void OnDisable()
        {
            if (_emotionEffect != null)
            {
                _emotionEffect.Destroy();
                _emotionEffect = null;
            }
        }

        /// <summary>
        /// Destroys the previous handler before storing the new one; passing null just clears the
        /// effect.
        /// </summary>
        public void SetCurrentEmotion(StoryEmotionAnimations.Handler handler)
        {
            if (_emotionEffect != null)
            {
                _emotionEffect.Destroy();
                _emotionEffect = null;
            }
            _emotionEffect = handler;
        }
    }
}
