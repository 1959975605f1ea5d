/*
 * Shows one friend request row with the user's icon, nickname, time since last login and time
 * since the request's UpdatedAt, with yes and no buttons that run the two actions the caller
 * supplies. The user id kept by Show opens that user's profile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;
using Lorderix.Talks;

namespace Lorderix.Talks
{
    public class RequestorListItem : MonoBehaviour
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
        private Button _yesButton = null;

        [SerializeField]
        private Button _noButton = null;

        /// <summary>
        /// Set by Show; until then the profile button passes an empty id.
        /// </summary>
        private string _userId = string.Empty;

        public void Show(
                    UserFriendshipRequest request,
                    ViewUser user,
                    Action onClickedYes,
                    Action onClickedNo)
        {
            _asyncTextureLoader.RequestedAsset = user.IconAsset;
            _userId = user.User.Id;
            _name.text = user.Nickname;
            _lastLogin.text = $"最終ログイン：{user.User.LoggedAt.ToFromTimeString()}前";
            _lastApplication.text = $"申請：{request.UpdatedAt.ToFromTimeString()}前";

            // Each button's listeners are cleared before binding, so a reused row never runs an
            // old action alongside the new one.
            _yesButton.onClick.RemoveAllListeners();
            _yesButton.onClick.AddListener(() =>
            {
                onClickedYes();
            });

            _noButton.onClick.RemoveAllListeners();
            _noButton.onClick.AddListener(() =>
            {
                onClickedNo();
            });
        }

        public void OnClickedUserProfileButton()
        {
            AppApplication.AddSubController<UserProfileController>(UserProfileController.GenerateParameter(_userId));
        }
    }
}
