/*
 * Sets a RectMask2D's width to a fraction of the width it had when first read, so the mask reveals
 * a gauge in proportion.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [RequireComponent(typeof(RectMask2D))]
    public class GaugeMask : MonoBehaviour
    {
        Vector2? _initialSize;

        Vector2 InitialSize
        {
            get {
                if (this._initialSize == null)
                {
                    this._initialSize = ((RectTransform)this.transform).sizeDelta;
                }
                return (Vector2)this._initialSize;
            }
        }

        /// <summary>
        /// Example: with an initial width of 200, Amount 0.25 gives 50; values above 1 clamp to 200
        /// and negative values clamp to 0.
        /// </summary>
        public float Amount
        {
            set {
                ((RectTransform)this.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.InitialSize.x * Mathf.Clamp01(value));
            }
        }
    }
}
