using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lorderix
{
    /// <summary>
    /// Counts the fingers (pointers) held down on this object, which PinchEventData reports.
    /// </summary>
    public class Pinch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private readonly HashSet<int> _fingers = new HashSet<int>();

        public int FingersCount { get { return _fingers.Count; } }

        public void OnPointerDown(PointerEventData eventData)
        {
            _fingers.Add(eventData.pointerId);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _fingers.Remove(eventData.pointerId);
        }
    }
}
