/*
 * Restores a ScrollRect's normalized position after its content resizes. ScrollChanged matches
 * ScrollRect.onValueChanged's signature and picks the vertical path, else the horizontal one,
 * doing nothing if neither is enabled. Each path compares the content length and the tracked
 * child's position with values stored on the previous call, rescales the remembered position when
 * both changed, and otherwise just records the current position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lorderix
{
    /// <summary>
    /// 一つのスクロール面でサイズが変更される時にも以前のポジションを維持する
    /// サイズ変更が子要素の数の変更なのか子要素のサイズの変更なのかは不明。
    /// 内部エレメントが子の位置もしくはサイズを変更しなおすために、こちらとしてはサイズの変更としてみなせないので
    /// 子のポジションが変わったというふうに認識する。
    /// そのため、子を一つだけ想定している。
    /// 子の数が複数の場合は子を持つ親を子供のように扱って対応する。
    /// 複数の状態でのサイズ変更も想定していない。Verticalスクロールビューなら垂直方向だけのサイズ変更。
    /// </summary>
    public class ScrollPositionKeeper : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scrollView;

        /// <summary>
        /// Starts at 0, so the first call is treated as a resize.
        /// </summary>
        private float _lastScrollViewLength;
        /// <summary>
        /// Normalized position from the last call without a resize, rescaled after each resize.
        /// </summary>
        private float _scrollPosition;
        /// <summary>
        /// When unset, the content's first child is taken, so the content must have at least one
        /// child by the first resize.
        /// </summary>
        public GameObject _itemObject;

        private float _lastContentPosition;

        public void ScrollChanged(Vector2 currentPosition)
        {
            if (_scrollView.vertical)
            {
                KeepVerticalPosition(currentPosition);
            }
            else if (_scrollView.horizontal)
            {
                KeepHorizontalPosition(currentPosition);
            }
        }

        private void KeepHorizontalPosition(Vector2 currentPosition)
        {
            if (_lastScrollViewLength != _scrollView.content.rect.width)
            {
                if (!_itemObject)
                {
                    _itemObject = _scrollView.content.transform.GetChild(0).gameObject;
                }

                if (_lastContentPosition != _itemObject.transform.position.x)
                {
                    // rate is the old scrollable distance over the new one; it is negative when
                    // the old content fit inside the viewport, and the view then jumps to 1, the
                    // right end.
                    float rate = (_lastScrollViewLength - _scrollView.viewport.rect.width)/
                        (_scrollView.content.rect.width - _scrollView.viewport.rect.width);
                    if (rate < 0)
                    {
                        _scrollPosition = 1.0f;
                    }
                    else
                    {
                        // Keeps the distance from the right end: viewport 100, content 300 growing
                        // to 500 gives rate 0.5, so position 0.6 (80 pixels from the right)
                        // becomes 0.8, still 80 of 400.
                        _scrollPosition = 1.0f - (1.0f - _scrollPosition)*rate;
                    }

                    _scrollView.horizontalNormalizedPosition = _scrollPosition;
                    // Cycling enabled runs the ScrollRect's OnDisable and OnEnable after the jump.
                    _scrollView.enabled = false;
                    _scrollView.enabled = true;
                }

                _lastScrollViewLength = _scrollView.content.rect.width;
                _lastContentPosition = _itemObject.transform.position.x;
            }
            else
            {
                if (_itemObject)
                {
                    _lastContentPosition = _itemObject.transform.position.x;
                }

                _scrollPosition = currentPosition.x;
            }
        }

        private void KeepVerticalPosition(Vector2 currentPosition)
        {
            if (_lastScrollViewLength != _scrollView.content.rect.height)
            {
                if (!_itemObject)
                {
                    _itemObject = _scrollView.content.transform.GetChild(0).gameObject;
                }

                if (_lastContentPosition != _itemObject.transform.position.y)
                {
                    float rate = (_lastScrollViewLength - _scrollView.viewport.rect.height)/
                        (_scrollView.content.rect.height - _scrollView.viewport.rect.height);
                    if (rate < 0)
                    {
                        _scrollPosition = 1.0f;
                    }
                    else
                    {
                        // Keeps the distance from the bottom, where vertical position is 0:
                        // viewport 100, content 300 growing to 500 turns 0.4 (80 pixels up) into
                        // 0.2, still 80 of 400; a negative rate jumps to the top.
                        _scrollPosition *= rate;
                    }

                    _scrollView.verticalNormalizedPosition = _scrollPosition;
                    _scrollView.enabled = false;
                    _scrollView.enabled = true;
                }

                _lastScrollViewLength = _scrollView.content.rect.height;
                _lastContentPosition = _itemObject.transform.position.y;
            }
            else
            {
                if (_itemObject)
                {
                    _lastContentPosition = _itemObject.transform.position.y;
                }

                // Size unchanged, so the new position is simply remembered for the next resize.
                _scrollPosition = currentPosition.y;
            }
        }
    }
}
