/*
 * Chooses which child of the scroll content counts as focused, and can pull that child toward the
 * viewport centre. FocusingItem uses a bisection over the children to find the one nearest the
 * viewport centre. An item set by FocusNextItem or FocusPreviousItem overrides that result until
 * it becomes the nearest one itself. While centering is on, Update sets the scroll velocity each
 * frame toward the focused item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    /// <summary>
    /// ScrollRect を設定したヒエラルキーにアタッチして使用する
    /// アイテムの中央とビューの中央の位置が同じになる。
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollView : MonoBehaviour
    {
        /// <summary>
        /// ヒエラルキーにアタッチしている ScrollRect へのアクセス
        /// </summary>
        private ScrollRect _scrollRect;

        /// <summary>
        /// アイテムを中央に寄せるかどうか
        /// </summary>
        [SerializeField]
        private bool _centering;

        /// <summary>
        /// FocusNextItem または FocusPreviousItem メソッドからアイテムを設定して使用する
        /// </summary>
        private RectTransform _focusingItem;

        /// <summary>
        /// _scrollRect プロパティ
        /// </summary>
        private ScrollRect ScrollRect
        {
            // The ScrollRect is fetched on first use and then reused.
            get { return _scrollRect ?? (_scrollRect = GetComponent<ScrollRect>()); }
        }

        /// <summary>
        /// 毎フレーム呼び出されるメソッド
        /// _centering が true の時毎フレームアクティブな FocusingItem を中央に持って行く。
        /// </summary>
        private void Update()
        {
            if (_centering)
            {
                // FocusingItem is null when the content has no children, so centering needs at
                // least one child.
                var item = FocusingItem;
                var velocity = ScrollRect.velocity;

                if (ScrollRect.horizontal)
                {
                    var deltaX = item.position.x - ScrollRect.viewport.position.x;
                    if (deltaX != 0)
                    {
                        // The velocity is the offset divided by 0.2 and negated, so it points back
                        // toward the centre. For example, an item 100 units right of centre gives
                        // a velocity of -500.
                        velocity.x = -deltaX / 0.2f;
                    }
                }

                if (ScrollRect.vertical)
                {
                    var deltaY = item.position.y - ScrollRect.viewport.position.y;
                    if (deltaY != 0)
                    {
                        velocity.y = -deltaY / 0.2f;
                    }
                }

                // Only the axes enabled on the ScrollRect with a nonzero offset are changed. The
                // other component keeps its current velocity.
                ScrollRect.velocity = velocity;
            }
        }

        /// <summary>
        /// FocusingItem の次の要素を FocusingItem に設定する
        /// </summary>
        public void FocusNextItem()
        {
            // The search starts from the currently focused item, whether it was set explicitly or
            // found as the nearest.
            var index = FocusingItem.GetSiblingIndex() + 1;

            // Nothing changes when the focused item is already the last child.
            if (index < ScrollRect.content.childCount)
            {
                var next = ScrollRect.content.GetChild(index);
                _focusingItem = (RectTransform)next;
            }
        }

        /// <summary>
        /// FocusingItem の前の要素を FocusingItem に設定する
        /// </summary>
        public void FocusPreviousItem()
        {
            var index = FocusingItem.GetSiblingIndex() - 1;

            // Nothing changes when the focused item is already the first child.
            if (index >= 0)
            {
                var next = ScrollRect.content.GetChild(index);
                _focusingItem = (RectTransform)next;
            }
        }

        /// <summary>
        /// 動きに応じてアクティブなアイテムを決定して返す
        /// </summary>
        public RectTransform FocusingItem
        {
            get
            {
                RectTransform target = null;
                float targetDistance = 0;

                var viewCenter = ScrollRect.viewport.position;

                // The bisection assumes that x grows with the sibling index in horizontal views
                // and that y falls with the sibling index in vertical views.
                var minIndex = 0;
                var maxIndex = ScrollRect.content.childCount - 1;
                while (minIndex <= maxIndex)
                {
                    var middle = (minIndex + maxIndex) / 2;
                    var cursor = (RectTransform)ScrollRect.content.GetChild(middle);
                    var cursorCenter = cursor.position;

                    // The squared distance is enough for comparing which child is nearer. The
                    // conversion to Vector2 drops the z component.
                    float distance = Vector2.SqrMagnitude(viewCenter - cursorCenter);
                    if (target == null)
                    {
                        target = cursor;
                        targetDistance = distance;
                    }
                    else if (targetDistance > distance)
                    {
                        target = cursor;
                        targetDistance = distance;
                    }

                    // The search stops once the range has narrowed to a single index.
                    if (minIndex == maxIndex)
                    {
                        break;
                    }

                    if (ScrollRect.horizontal)
                    {
                        if (cursorCenter.x > viewCenter.x)
                        {
                            // The middle child lies right of centre, so the search keeps the range
                            // up to and including it.
                            maxIndex = middle;
                        }
                        else
                        {
                            if (minIndex == middle)
                            {
                                // When min and middle are equal, moving min to middle would loop
                                // forever. For example, with min 3 and max 4, middle is 3, so min
                                // jumps to 4 and the next pass checks child 4 and stops.
                                minIndex = maxIndex;
                            }
                            else
                            {
                                minIndex = middle;
                            }
                        }
                    }

                    if (ScrollRect.vertical)
                    {
                        if (cursorCenter.y < viewCenter.y)
                        {
                            // In vertical views, a child below the centre narrows the range toward
                            // lower indexes, mirroring the horizontal case.
                            maxIndex = middle;
                        }
                        else
                        {
                            if (minIndex == middle)
                            {
                                minIndex = maxIndex;
                            }
                            else
                            {
                                minIndex = middle;
                            }
                        }
                    }
                }

                if (_focusingItem == target)
                {
                    // The override is cleared once the nearest child matches it, which hands focus
                    // back to the automatic choice.
                    _focusingItem = null;
                }

                // An explicit override still pending takes priority over the nearest child.
                return _focusingItem ? _focusingItem : target;
            }
        }
    }
}
