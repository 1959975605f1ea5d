/*
 * Shows one friend request row with the user's icon, nickname, time since last login and time
 * since the request's UpdatedAt, plus a cancel button that runs the caller's action. The stored
 * user id opens that user's profile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;
using Lorderix.Talks;

namespace Lorderix.Talks
{
    public class RequesteeListItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _asyncTextureLoader = null;

        [SerializeField]
        private Text _name = null;

        [SerializeField]
        private Text _lastLogin = null;

        [SerializeField]
        private Text _lastApplication = null;

        [SerializeField]
        private Button _cancelButton = null;

        /// <summary>
        /// Set by Show; until then the profile button passes an empty id.
        /// </summary>
        private string _userId = string.Empty;

        public void Show(
                    UserFriendshipRequest request,
                    ViewUser user,
                    Action onClickedCancel)
        {
            _asyncTextureLoader.RequestedAsset = user.IconAsset;
            _userId = user.User.Id;
            _name.text = user.Nickname;
            _lastLogin.text = $"最終ログイン：{user.User.LoggedAt.ToFromTimeString()}前";
            _lastApplication.text = $"申請：{request.UpdatedAt.ToFromTimeString()}前";

            // Listeners are cleared before binding so a reused row runs only the latest cancel
            // action.
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(() =>
            {
                onClickedCancel();
            });
        }

        public void OnClickedUserProfileButton()
        {
            AppApplication.AddSubController<UserProfileController>(UserProfileController.GenerateParameter(_userId));
        }
    }
}
