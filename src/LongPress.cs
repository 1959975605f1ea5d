/*
 * Turns a pointer held on this object into a single onLongPress call: the pointer handlers record
 * the press and when it began, and Update checks the elapsed time every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Lorderix
{
    //長押しを検知し、一度だけイベントを呼び出す。
    public class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent onLongPress;

        [SerializeField]
        float _waitingPressInterval = 0.5f; //長押し認識までの待ち時間

        /// <summary>
        /// Taken from Time.time, so the wait follows scaled game time and stretches while time is
        /// slowed or paused.
        /// </summary>
        float _pointerDownTime;

        bool _pointerDown;

        void Awake()
        {
            this._pointerDown = false;
        }

        void Update()
        {
            // Fires once when the hold passes the wait, then waits for the next press.
            if (_pointerDown && Time.time - this._pointerDownTime > this._waitingPressInterval)
            {
                this._pointerDown = false;
                this.onLongPress.Invoke();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            this._pointerDown = true;
            this._pointerDownTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Releasing before the wait has passed cancels the press, so no event fires.
            this._pointerDown = false;
        }
    }
}
