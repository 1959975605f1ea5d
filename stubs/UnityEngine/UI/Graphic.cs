// Stand-in of UnityEngine.UI.Graphic, MaskableGraphic, Text, Image, RawImage and VertexHelper: held values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // Unity's Graphic fills the helper with a quad for the rect; this stub only empties
            // it.
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class VertexHelper
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public void Clear()
        {
            _positions.Clear();
        }
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        // The rect takes the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                // Unity divides this size by pixels per unit and sets anchorMax to anchorMin; this
                // stub does neither.
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        // The rect takes the texture's pixel size.
        public void SetNativeSize()
        {
            if (texture != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }
}
