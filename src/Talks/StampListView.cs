/*
 * Implements the stamp picker panel for the talk screen. Show builds one list item per stamp under
 * the scroll content, caches the list and the post callback, and slides the stamp area into place.
 * Tapping an item opens a check popup with that stamp, and only the popup's post button forwards
 * the stamp to the callback. Disabling the panel destroys every item, so each Show rebuilds the
 * list; the parameterless overload reuses the cached list.
 */
using Lorderix.API;
using Lorderix.Structures;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Talks
{
    /// <summary>
    /// トーク画面-スタンプリスト
    /// </summary>
    public class StampListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private GameObject _stampArea;
        [SerializeField]
        private AsyncTextureLoader _stampImage;
        [SerializeField]
        private GameObject _checkPopup;
        /// <summary>
        /// 決定されたスタンプ
        /// </summary>
        private Stamp _selectedStamp;
        private System.Action<Stamp> _onClickedStampPost;
        /// <summary>
        /// スタンプリストキャッシュ
        /// </summary>
        private List<Stamp> _stampCaches;
        /// <summary>
        /// スタンプリストキャッシュが生きているかどうか
        /// </summary>
        public bool IsCachesAlive { get { return _stampCaches != null && _stampCaches.Count > 0; } }
        /// <summary>
        /// Needs an earlier Show with a list, because a foreach over a null cache throws;
        /// IsCachesAlive lets callers check for this first.
        /// </summary>
        public void Show(System.Action<Stamp> onClickedStampPost)
        {
            Show(_stampCaches, onClickedStampPost);
        }
        public void Show(List<Stamp> stamps
            , System.Action<Stamp> onClickedStampPost)
        {
            foreach (var s in stamps)
            {
                var go = Instantiate(_itemPrefab);
                go.transform.SetParent(_scrollRect.content, false);
                var item = go.GetComponent<StampListItem>();
                // Items report taps to OnClickedStamp, not to the caller, so picking a stamp only
                // opens the check popup.
                item.Show(s, OnClickedStamp);
            }
            _stampCaches = stamps;
            _onClickedStampPost = onClickedStampPost;
            gameObject.SetActive(true);
            _checkPopup.SetActive(false);

            var position = new Hashtable();
            position.Add("y", -540f);
            position.Add("time", 0.4f);
            position.Add("easetype", iTween.EaseType.easeOutQuint);
            position.Add("islocal", true);
            // The area is reset to its resting position before MoveFrom, which then animates it
            // from local y -540 back to that position over 0.4 seconds.
            _stampArea.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            iTween.MoveFrom(_stampArea, position);
        }
        private void OnDisable()
        {
            foreach (Transform content in _scrollRect.content)
            {
                Destroy(content.gameObject);
            }
        }
        private void OnClickedStamp(Stamp stamp)
        {
            _selectedStamp = stamp;
            _stampImage.RequestedAsset = stamp.ImageAsset;
            _checkPopup.SetActive(true);
        }
        public void OnClickedCloseArea()
        {
            gameObject.SetActive(false);
        }
        public void OnClickedCheckPopupClose()
        {
            _checkPopup.gameObject.SetActive(false);
        }
        public void OnClickedCheckPopupPost()
        {
            if (_onClickedStampPost != null && _selectedStamp != null)
            {
                _onClickedStampPost(_selectedStamp);
            }
        }
        public void OnClickedBackButton()
        {
            // When the popup is open, back closes only the popup; a second press closes the whole
            // panel.
            if (_checkPopup.activeInHierarchy)
            {
                OnClickedCheckPopupClose();
            }
            else
            {
                OnClickedCloseArea();
            }
        }
    }
}
