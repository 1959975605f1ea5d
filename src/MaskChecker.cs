/*
 * Tests whether this RectTransform, widened by a margin, overlaps the rect of a Mask or RectMask2D
 * on this object or a parent. Both rects are projected into the root canvas camera's viewport
 * space and reduced to axis-aligned bounds before they are compared. The root canvas and the mask
 * transform are looked up once and then cached.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;


namespace Lorderix
{
    public class MaskChecker : MonoBehaviour
    {
        Canvas _canvas;
        Canvas Canvas
        {
            get
            {
                if (!this._canvas)
                {
                    this._canvas = this.GetComponentInParent<Canvas>();
                    // Climbs from the nearest Canvas up to the root one, whose worldCamera does
                    // the projection.
                    while (!this._canvas.isRootCanvas)
                    {
                        this._canvas = this._canvas.transform.parent.GetComponentInParent<Canvas>();
                    }
                }
                return this._canvas;
            }
        }

        RectTransform _maskRectTransform;
        RectTransform MaskRectTransform {
            get
            {
                if (this._maskRectTransform)
                {
                    return this._maskRectTransform;
                }

                // A Mask is preferred; a RectMask2D is used only when no Mask is found.
                var mask = this.GetComponentInParent<Mask>();
                if (mask)
                {
                    this._maskRectTransform = mask.rectTransform;
                    return this._maskRectTransform;
                }

                var rectMask2D = this.GetComponentInParent<RectMask2D>();
                this._maskRectTransform = rectMask2D.rectTransform;
                return this._maskRectTransform;
            }
        }

        RectTransform _rectTransform;
        RectTransform RectTransform
        {
            get
            {
                return this._rectTransform ?? (this._rectTransform = this.GetComponent<RectTransform>());
            }
        }

        //Canvasの"左下原点右上終点"正規化空間で比較する
        Rect ComputeViewRect(RectTransform transform, float margin)
        {
            Vector3[] corners = new Vector3[4];
            // A zero margin uses the world corners directly. Otherwise each local corner is moved
            // by margin, which makes the smallest rect around the corners extend margin further on
            // every side in local units, and the corners are then mapped to world space.
            if (margin == 0)
            {
                transform.GetWorldCorners(corners);
            }
            else
            {
                // 指定した分だけマージンを広げる
                transform.GetLocalCorners(corners);
                corners[0] = corners[0] + new Vector3(-margin, margin, 0);
                corners[1] = corners[1] + new Vector3(margin, margin, 0);
                corners[2] = corners[2] + new Vector3(margin, -margin, 0);
                corners[3] = corners[3] + new Vector3(-margin, -margin, 0);

                for (int i=0;i<corners.Length; i++)
                {
                    corners[i] = this.RectTransform.localToWorldMatrix.MultiplyPoint(corners[i]);
                }
            }

            // A root canvas without a worldCamera makes this throw.
            Vector2[] viewportPoints = corners.Select((a) => this.Canvas.worldCamera.WorldToViewportPoint(a)).Select((a) => new Vector2(a.x, a.y)).ToArray();
            return viewportPoints.GenerateSmallestRectContains();
        }

        public bool OverlapsMask(float margin)
        {
            Rect maskRect = ComputeViewRect(this.MaskRectTransform, 0);
            Rect targetRect = ComputeViewRect(this.RectTransform, margin);
            // Passing true lets rects with negative width or height still compare correctly.
            return targetRect.Overlaps(maskRect, true);
        }
    }
}
