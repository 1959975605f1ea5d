using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lorderix
{
    /// <summary>
    /// Recognises a two-finger pinch on this object and reports the change in distance between
    /// the fingers.
    /// </summary>
    public class Pinch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public event Action<PinchEventData> onPinch;

        private readonly Dictionary<int, Vector2> _fingers = new Dictionary<int, Vector2>();

        public int FingersCount { get { return _fingers.Count; } }

        public void OnPointerDown(PointerEventData eventData)
        {
            _fingers[eventData.pointerId] = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _fingers.Remove(eventData.pointerId);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_fingers.ContainsKey(eventData.pointerId))
            {
                return;
            }
            var before = FingerDistance();
            _fingers[eventData.pointerId] = eventData.position;
            // Only a move while exactly two fingers are down is a pinch.
            if (_fingers.Count == 2 && onPinch != null)
            {
                onPinch(new PinchEventData(this, FingerDistance() - before));
            }
        }

        private float FingerDistance()
        {
            if (_fingers.Count != 2)
            {
                return 0f;
            }
            var positions = new List<Vector2>(_fingers.Values);
            return Vector2.Distance(positions[0], positions[1]);
        }
    }
}
