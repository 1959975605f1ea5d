using System;
using System.Collections;
using UnityEngine;

namespace Lorderix.Animation
{
    /// <summary>
    /// Starts the animation of the prefab it sits on. The animation's events reach it through
    /// AnimationEvent (named events) and AnimationFinisher (the end); it also finishes once layer
    /// 0 of the animator has played through, as the views that wait on normalizedTime do.
    /// </summary>
    public class AnimationStarter : MonoBehaviour
    {
        private Action _onFinished;
        private Action<string> _onEvent;

        public void Play(Action onFinished = null, Action<string> onEvent = null)
        {
            _onFinished = onFinished;
            _onEvent = onEvent;

            StopAllCoroutines();
            gameObject.SetActive(true);
            var animator = GetComponentInChildren<Animator>(true);
            if (animator)
            {
                animator.enabled = true;
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(FinishAtEnd(animator));
                }
            }
        }

        private IEnumerator FinishAtEnd(Animator animator)
        {
            yield return null;
            while (animator && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
            Finish();
        }

        /// <summary>
        /// Called by the animation's last event and at the end of layer 0; the finish callback runs once.
        /// </summary>
        public void Finish()
        {
            var onFinished = _onFinished;
            _onFinished = null;
            if (onFinished != null)
            {
                onFinished();
            }
        }

        public void InvokeEvent(string eventName)
        {
            if (_onEvent != null)
            {
                _onEvent(eventName);
            }
        }
    }
}
