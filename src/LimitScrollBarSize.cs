/*
 * Keeps a Scrollbar handle from becoming smaller than _min along the scroll axis. When the
 * handle's rect falls short, the shortfall is taken off the sliding area's sizeDelta and added to
 * the handle's. This check runs on every value change and once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [RequireComponent(typeof(Scrollbar))]
    public class LimitScrollBarSize : MonoBehaviour
    {
        [SerializeField]
        float _min;

        RectTransform _handle;
        RectTransform _slidingArea;

        Scrollbar _scrollbar;
        Scrollbar Scrollbar { get { return this._scrollbar ?? (this._scrollbar = this.GetComponent<Scrollbar>()); } }

        void Start()
        {
            this._handle = this.Scrollbar.handleRect;
            // The sliding area is taken to be the handle's direct parent.
            this._slidingArea = this._handle.parent.GetComponent<RectTransform>();

            this.Scrollbar.onValueChanged.RemoveListener(OnValueChanged);
            this.Scrollbar.onValueChanged.AddListener(OnValueChanged);

            // 初期化
            OnValueChanged(this.Scrollbar.value);
        }

        void OnValueChanged(float value)
        {
            if (this.Scrollbar.direction == Scrollbar.Direction.LeftToRight || this.Scrollbar.direction == Scrollbar.Direction.RightToLeft)
            {
                if (this._min > this._handle.rect.width)
                {
                    // Example: with _min 30 and a handle 18 wide, the margin is 12, so the sliding
                    // area's width delta drops by 12 and the handle's rises by 12. Neither is
                    // shrunk back later.
                    float margin = this._min - this._handle.rect.width;
                    this._slidingArea.sizeDelta = new Vector2(this._slidingArea.sizeDelta.x - margin, this._slidingArea.sizeDelta.y);
                    this._handle.sizeDelta = new Vector2(this._handle.sizeDelta.x + margin, this._handle.sizeDelta.y);
                }
            }
            else
            {
                if (this._min > this._handle.rect.height)
                {
                    float margin = this._min - this._handle.rect.height;
                    this._slidingArea.sizeDelta = new Vector2(this._slidingArea.sizeDelta.x, this._slidingArea.sizeDelta.y - margin);
                    this._handle.sizeDelta = new Vector2(this._handle.sizeDelta.x, this._handle.sizeDelta.y + margin);
                }
            }
        }
    }
}
