using System;
using UnityEngine;

namespace Lorderix.Animation
{
    /// <summary>
    /// Starts the animation of the prefab it sits on. The animation's events reach it through
    /// AnimationEvent (named events) and AnimationFinisher (the end).
    /// </summary>
    public class AnimationStarter : MonoBehaviour
    {
        private Action _onFinished;
        private Action<string> _onEvent;

        public void Play(Action onFinished = null, Action<string> onEvent = null)
        {
            _onFinished = onFinished;
            _onEvent = onEvent;

            gameObject.SetActive(true);
            var animator = GetComponentInChildren<Animator>(true);
            if (animator)
            {
                animator.enabled = true;
            }
        }

        /// <summary>
        /// Called by the animation's last event; the finish callback runs once.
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
