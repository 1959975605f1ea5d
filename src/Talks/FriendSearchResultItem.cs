/*
 * Shows one user found by a friend search, with icon, nickname and time since last login, plus a
 * button that sends that user a friend request and a handler that opens their profile. Show stores
 * the user id that both actions use.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;
using Lorderix.API.Friendships;
using Lorderix.Talks;
using Lorderix.API;

namespace Lorderix.Talks
{
    public class FriendSearchResultItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _asyncTextureLoader = null;

        [SerializeField]
        private Text _name = null;

        [SerializeField]
        private Text _lastLoggedAt = null;

        [SerializeField]
        private Button _button = null;

        private string _userId;

        public void Show(ViewUser searchedUser)
        {
            gameObject.SetActive(true);

            _userId = searchedUser.User.Id;
            _asyncTextureLoader.RequestedAsset = searchedUser.IconAsset;
            _name.text = searchedUser.Nickname;
            _lastLoggedAt.text = $"最終ログイン：{ searchedUser.User.LoggedAt.ToFromTimeString() }前";
            // Listeners are cleared first so a reused item keeps no earlier callback.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(OnClickedApplyButton);
        }

        public void OnClickedUserProfileButton()
        {
            AppApplication.AddSubController<UserProfileController>(UserProfileController.GenerateParameter(_userId));
        }

        private void OnClickedApplyButton()
        {
            var postRequestRequest = new PostRequestRequest(_userId);
            AppSceneController.CommunicateServer<PostRequestResponse>(postRequestRequest, (response) => 
            {
                ModalDialog.ShowOK("確認", "フレンド申請を送りました");
                // After the request succeeds, a confirmation is shown and the button stops
                // accepting clicks.
                _button.interactable = false;
            });
        }
    }
}
