/*
 * Lists the friends passed in, one item per user with that user's last chat message, and opens
 * FriendChatView for a friend when their item's message button is used. Items are rebuilt on every
 * Show and destroyed when the view is disabled.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Talks
{
    public class FriendListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect = null;

        [SerializeField]
        private GameObject _itemPrefab = null;

        [SerializeField]
        private FriendChatView _friendChatView = null;

        [SerializeField]
        private GameObject _emptyMessage = null;

        private Toggle _toggle;
        private Toggle Toggle => _toggle ?? (_toggle = GetComponent<Toggle>());

        public void Show(Dictionary<ViewUser, ViewChatResponse> userLastResponseMap)
        {
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }

            foreach (var viewUser in userLastResponseMap)
            {
                var item = Instantiate(_itemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var friendListItem = item.GetComponent<FriendListItem>();
                // Copied into a local so each item's callback opens the chat for its own friend.
                var user = viewUser.Key;
                friendListItem.Show(user, viewUser.Value, () =>
                {
                    OnClickedMessageButton(user.User);
                });
            }

            _emptyMessage.SetActive(_scrollRect.content.childCount == 0);
            gameObject.SetActive(true);
            // Showing the list also switches this view's Toggle on.
            Toggle.isOn = true;
        }

        private void OnClickedMessageButton(User user)
        {
            _friendChatView.Show(user);
        }

        private void OnDisable()
        {
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
