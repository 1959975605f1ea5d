/*
 * Shows users either matching the typed keyword or recommended by the server, as
 * FriendSearchResultItem rows in a scroll list. Both handlers fetch through
 * AppSceneController.CommunicateServer and pass the users to Show, which replaces any existing
 * rows; disabling the view removes them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;
using Lorderix.API.Friendships;
using Lorderix.Talks;
using Lorderix.API;
using Lorderix.API.Chats;

namespace Lorderix.Talks
{
    public class FriendSearchView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect = null;

        [SerializeField]
        private InputField _inputKeyWord = null;

        [SerializeField]
        private GameObject _itemPrefab = null;

        private Toggle _toggle;
        private Toggle Toggle => _toggle ?? (_toggle = GetComponent<Toggle>());

        public void Show(List<ViewUser> viewUsers)
        {
            DestroyItems();
            foreach (var viewUser in viewUsers)
            {
                var item = Instantiate(_itemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var friendListItem = item.GetComponent<FriendSearchResultItem>();
                friendListItem.Show(viewUser);
            }

            gameObject.SetActive(true);
            Toggle.isOn = true;
        }

        /// <summary>
        /// Acts only when the bool is true, so switching the control off sends no request.
        /// </summary>
        public void OnClickedSearchButton(bool enable)
        {
            if (!enable)
            {
                return;
            }

            string keyword = _inputKeyWord.text;
            // An empty keyword clears the current results without contacting the server.
            if (string.IsNullOrEmpty(keyword))
            {
                DestroyItems();

                return;
            }

            var getSearchedUsersRequest = new GetSearchedUsersRequest(keyword);
            AppSceneController.CommunicateServer<GetSearchedUsersResponse>(getSearchedUsersRequest, (response) =>
            {
                Show(response.SearchedViewUsers);
            });
        }

        /// <summary>
        /// Same on/off guard as the search handler; recommendations need no keyword.
        /// </summary>
        public void OnClickedRecommendedButton(bool enable)
        {
            if (!enable)
            {
                return;
            }

            var getRecommendUsersRequest = new GetRecommendUsersRequest();
            AppSceneController.CommunicateServer<GetRecommendUsersResponse>(getRecommendUsersRequest, (response) =>
            {
                Show(response.ViewUsers);
            });
        }

        private void OnDisable()
        {
            DestroyItems();
        }

        private void DestroyItems()
        {
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
