/*
 * Measures how far a ScrollRect's content lies past its viewport on each axis, adding the
 * content's localPosition to its rect as if both rects shared the viewport's space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public static class UIExtensions
    {
        /// <summary>
        /// スクロールビューの範囲からはみ出ている範囲を取得する
        /// </summary>
        public static Vector2 GetOverScrollRanges(this ScrollRect scrollRect)
        {
            Vector2 overRange = Vector2.zero;

            Vector3 contentLocalPosition = scrollRect.content.localPosition;
            Rect contentRect = scrollRect.content.rect;
            Vector2 contentPivot = scrollRect.content.pivot;
            Rect viewportRect = scrollRect.viewport.rect;

            if (viewportRect.width <= contentRect.width)
            {
                // xmin is how far the content's left edge sits right of the viewport's, xmax how
                // far its right edge sits left; viewport -100..100 and content -150..150 at x 70
                // give 20. If both are positive, the right side wins as a negative value.
                float xmin = contentRect.xMin + contentLocalPosition.x - viewportRect.xMin;
                float xmax = -(contentRect.xMax + contentLocalPosition.x - viewportRect.xMax);

                if (xmin > 0)
                    overRange.x = xmin;
                if (xmax > 0)
                    overRange.x = -xmax;
            }
            else
            {
                //左側を正の値で反転。スクロールビューのサイズ(横幅)分が-値から+値までの幅。
                overRange.x = contentLocalPosition.x - Mathf.Lerp(viewportRect.xMin, viewportRect.xMax, contentPivot.x);
            }

            if (viewportRect.height <= contentRect.height)
            {
                float ymin = contentRect.yMin + contentLocalPosition.y - viewportRect.yMin;
                float ymax = -(contentRect.yMax + contentLocalPosition.y - viewportRect.yMax);

                if (ymin > 0)
                    overRange.y = ymin;
                if (ymax > 0)
                    overRange.y = -ymax;
            }
            else
            {
                // Content shorter than the viewport: offset from the pivot point, so pivot 0.5
                // over -100..100 and y 30 give 30.
                overRange.y = contentLocalPosition.y -
                              Mathf.Lerp(viewportRect.yMin, viewportRect.yMax, contentPivot.y);
            }
            return overRange;
        }
    }
}
