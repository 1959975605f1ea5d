/*
 * Raises onDown as soon as a pointer is pressed on this object, not on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace Lorderix
{
    //プッシュするとイベント呼び出したい。各コンテンツで使えるのでコンポーネント化しました。
    public class DownButton : MonoBehaviour, IPointerDownHandler
    {
        public UnityEvent onDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            onDown.Invoke();
        }
    }
}
