using System;
using Lorderix.Structures;
using Lorderix.Talks;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Talks
{
    /// <summary>
    /// One row in the friend list: icon, name, last login, a shortened last message and an unread
    /// mark.
    /// </summary>
    public class FriendListItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _friendIcon = null;

        [SerializeField]
        private Text _friendNameText = null;

        [SerializeField]
        private Text _loggedAtText = null;

        [SerializeField]
        private Text _lastPostMessageText = null;

        [SerializeField]
        private GameObject _unreadMark = null;

        [SerializeField]
        private Button _showChatButton = null;

        private string _friendUserId = string.Empty;

        public void Show(
            ViewUser friend,
            ViewChatResponse response,
            Action onClickedShowFriendChat)
        {
            string message = string.Empty;
            if (response != null)
            {
                message = response.Message;
                if (!string.IsNullOrEmpty(message))
                {
                    // Messages longer than 12 characters keep the first 11 plus "...", e.g. 20
                    // characters become 14.
                    if (message.Length > 12)
                    {
                        message = message.Substring(0, 11) + "...";
                    }
                }
            }

            _friendUserId = friend.User.Id;
            _friendIcon.RequestedAsset = friend.IconAsset;
            _friendNameText.text = friend.Nickname;
            _loggedAtText.text = $"最終ログイン：{friend.User.LoggedAt:M月d日 HH:mm}";
            // The message area is hidden when there is no response or its text is empty.
            _lastPostMessageText.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(message));
            _lastPostMessageText.text = message;

            if (response != null)
            {
                int lastReadChatResponse = GameKit.SingletonInstance<LastReadTalkResponseOrderNum>.SharedInstance.GetChatOrderNum(response.Response.RoomId);
                // The mark is shown only when this response's OrderNum is above the stored read
                // value for its room.
                _unreadMark.gameObject.SetActive(response.Response.OrderNum > lastReadChatResponse);
            }
            else
            {
                _unreadMark.gameObject.SetActive(false);
            }

            // Listeners are cleared first so a reused row does not fire older callbacks.
            _showChatButton.onClick.RemoveAllListeners();
            _showChatButton.onClick.AddListener(() =>
            {
                onClickedShowFriendChat();
            });

            gameObject.SetActive(true);
        }

        public void OnClickedUserProfileButton()
        {
            AppApplication.AddSubController<UserProfileController>(UserProfileController.GenerateParameter(_friendUserId));
        } 
    }
}
