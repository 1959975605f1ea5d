/*
 * Makes a Slider's fill image fully transparent while the fill rect is smaller than its sprite
 * along the slider's axis. The original alpha comes back once the rect is at least as large as the
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [RequireComponent(typeof(Slider))]
    public class HideMinimumImageForSlider : MonoBehaviour
    {
        Slider _slider;
        Slider Slider
        {
            get
            {
                return this._slider ?? (this._slider = this.GetComponent<Slider>());
            }
        }

        Image _fillImage;
        float _defalutAlpha;

        void Start()
        {
            // Removing first leaves a single registration of this handler.
            this.Slider.onValueChanged.RemoveListener(OnValueChanged);

            this._fillImage = this.Slider.fillRect.GetComponent<Image>();
            if (this._fillImage == null)
            {
                return;
            }

            this._defalutAlpha = this._fillImage.color.a;

            this.Slider.onValueChanged.AddListener(OnValueChanged);

            // 初期化
            OnValueChanged(this.Slider.value);
        }

        void OnValueChanged(float value)
        {
            if (this._fillImage == null)
            {
                return;
            }

            Color color = this._fillImage.color;
            if (this.Slider.direction == Slider.Direction.LeftToRight || this.Slider.direction == Slider.Direction.RightToLeft)
            {
                // Example: with a sprite 40 wide and the fill rect at 25, alpha is 0; at 40 or
                // wider the stored alpha returns. Horizontal directions compare widths and
                // vertical ones compare heights.
                color.a = (this._fillImage.rectTransform.rect.width < this._fillImage.sprite.rect.width) ? 0 : this._defalutAlpha;
            }
            else
            {
                color.a = (this._fillImage.rectTransform.rect.height < this._fillImage.sprite.rect.height) ? 0 : this._defalutAlpha;
            }

            this._fillImage.color = color;
        }
    }
}
