/*
 * Turns a horizontal drag into at most one left or right swipe event per drag. A swipe fires only
 * when a single drag event moves at least interval pixels along x, so a slow drag never fires; the
 * flag clears when the drag ends.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Lorderix
{
    public class Swipe : UnityEngine.MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        public UnityEvent onSwipeLeft;
        public UnityEvent onSwipeRight;

        /// <summary>
        /// With the default 10, a single-event x delta of -12 is a left swipe and one of 8 is
        /// ignored.
        /// </summary>
        public float interval = 10f;
        private bool _swiped;
        
        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_swiped)
            {
                if (eventData.delta.x <= -interval)
                {
                    if (onSwipeLeft != null)
                    {
                        onSwipeLeft.Invoke();
                        _swiped = true;
                    }
                }
                else if (eventData.delta.x >= interval)
                {
                    if (onSwipeRight != null)
                    {
                        onSwipeRight.Invoke();
                        _swiped = true;
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _swiped = false;
        }
    }
}
