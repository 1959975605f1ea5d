/*
 * Fires onLongPress repeatedly while a pointer stays down on this object. The first call comes
 * after _waitingPressInterval seconds, and later calls come at most once per _callbackInterval,
 * checked each frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Lorderix
{
    //長押しを検知しイベント呼び出す。
    public class LongPressContinuation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent onLongPress;

        [SerializeField]
        float
            _waitingPressInterval = 0.2f, //長押し認識までの待ち時間
            _callbackInterval = 0.1f; //長押し認識してからのコールバック間隔

        float
            _pointerDownTime,
            _lastCallbackedTime;

        bool
            _pointerDown;

        void Awake()
        {
            this._pointerDown = false;
        }

        //プッシュしているならカウントしていく。
        void Update()
        {
            if (_pointerDown)
            {
                float nowTime = Time.time;
                // Example with the defaults: pressed at 1.0s, the first call comes on the first
                // frame after 1.2s and later calls are more than 0.1s apart. _lastCallbackedTime
                // is not reset on press, so the time of an earlier press's call still counts.
                if (nowTime - this._pointerDownTime > this._waitingPressInterval &&
                    nowTime - this._lastCallbackedTime > this._callbackInterval)
                {
                    this.onLongPress.Invoke();
                    this._lastCallbackedTime = nowTime;
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            this._pointerDown = true;
            this._pointerDownTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this._pointerDown = false;
        }
    }
}
