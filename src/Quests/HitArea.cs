/*
 * Makes the attached CanvasGroup blink for as long as the coroutine runs: starting in Start, it
 * fades alpha from 1 to 0 over 3 seconds with easeInQuad, waits 5 seconds, then fades back to 1
 * over 0.4 seconds with easeOutQuint.
 */
using UnityEngine;
using System.Collections;
using GameKit;

namespace Lorderix.Quests
{
    [RequireComponent(typeof(CanvasGroup))]
    public class HitArea : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Caches the required CanvasGroup on first access, so the per-frame alpha writes avoid
        /// repeated GetComponent calls.
        /// </summary>
        private CanvasGroup CanvasGroup
        {
            get
            {
                return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>());
            }
        }

        private void Start()
        {
            StartCoroutine(BlinkAnimation());
        }

        IEnumerator BlinkAnimation()
        {
            while (true)
            {
                yield return FadeOut();
                yield return new WaitForSeconds(5.0f);
                yield return FadeIn();
            }
        }

        IEnumerator FadeOut()
        {
            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.easeInQuad;
            easing.Ease(1, 0, 3.0f);

            // Yields before sampling, so the first write happens on the next frame; the loop ends
            // on the frame the easing reports completion, after writing that frame's value.
            while (true)
            {
                yield return null;

                CanvasGroup.alpha = easing.Value;

                if (easing.Completed)
                {
                    break;
                }
            }
        }

        IEnumerator FadeIn()
        {
            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.easeOutQuint;
            easing.Ease(0, 1, 0.4f);

            while (true)
            {
                yield return null;

                CanvasGroup.alpha = easing.Value;

                if (easing.Completed)
                {
                    break;
                }
            }
        }
    }
}
