/*
 * Turns pointer presses on this UI element into an inspector-wired event that carries the screen
 * position.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lorderix.Live2dSamples {
    public class Live2dPanel : MonoBehaviour, IPointerDownHandler
    {
        [Serializable]
        public class PointerDownEvent : UnityEngine.Events.UnityEvent<Vector2>
        {
        }

        [SerializeField]
        PointerDownEvent _onTapped;

        public void OnPointerDown(PointerEventData eventData)
        {

            // Presses already flagged as dragging do not fire the event.
            if (eventData.dragging)
            {
                return;
            }
            _onTapped.Invoke(eventData.position);
        }
    }
}
