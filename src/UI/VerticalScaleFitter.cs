/*
 * Each LateUpdate, in edit mode too, scales the image uniformly so the sprite's pixel height fills
 * the parent's height, then sizes the rect so its scaled width matches the parent's width. Nothing
 * happens while no sprite is set, and the parent must be a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.UI
{
    /// <summary>
    /// 親の高さに合わせてスプライトを拡大縮小する。
    /// </summary>
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(Image))]
    public sealed class VerticalScaleFitter : MonoBehaviour
    {
        private Image _image;
        private Image Image { get { return _image ?? (_image = GetComponent<Image>()); } }
        private RectTransform RectTransform { get { return Image.rectTransform; } }
        void LateUpdate()
        {
            if (!Image.sprite)
            {
                return;
            }

            var parent = (RectTransform)transform.parent;
            var size = parent.rect;


            float h1 = size.height;
            float h2 = Image.sprite.rect.height;
            float scale = h1 / h2;
            transform.localScale = new Vector3(scale,scale,scale);

            float parentWidth = size.width / scale;
            // With anchors spanning the parent, a 200 by 400 parent and an 800-high sprite give
            // scale 0.5, local size 400 by 800 and sizeDelta (200, 400).
            var sizeDelta = new Vector2(parentWidth, Image.sprite.rect.height) - size.size;

            RectTransform.sizeDelta = sizeDelta;
        }
    }
}
