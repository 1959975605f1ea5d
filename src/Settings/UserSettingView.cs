/*
 * Account settings panel. Show copies the nickname from UserService and the length limits,
 * takeover code, search id and password-exists flag from the IndexResponse; the two popups are
 * opened with those stored values. Their completion callbacks update this panel locally without
 * asking the server again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Settings;

namespace Lorderix.Settings
{
    public class UserSettingView : MonoBehaviour
    {
        [SerializeField]
        private Text _nickName;
        [SerializeField]
        private Text _takeOverCodeLabel;
        [SerializeField]
        private Text _searchIdLabel;
        [SerializeField]
        private GameObject _signUp;  // パスワードを登録する
        [SerializeField]
        private GameObject _changePassword;  // パスワードを変更する
        [SerializeField]
        private TakeOverPasswordView _takeOverPasswordView;
        [SerializeField]
        private UpdateNickNameView _updateNickNameView;

        private int _maxTakeOverPasswordLength;
        private int _minTakeOverPasswordLength;
        private int _maxNickNameLength;

        public void Show(IndexResponse response)
        {
            _nickName.text = SingletonInstance<UserService>.SharedInstance.User.Name;
            _maxNickNameLength = response.MaxNicknameLength;
            _maxTakeOverPasswordLength = response.MaxTakeOverPasswordLength;
            _minTakeOverPasswordLength = response.MinTakeOverPasswordLength;
            _takeOverCodeLabel.text = response.TakeOverCode;
            _searchIdLabel.text = response.SearchId;
            // Exactly one of the register and change password objects is visible, chosen by
            // PasswordExist.
            _signUp.gameObject.SetActive(!response.PasswordExist);
            _changePassword.gameObject.SetActive(response.PasswordExist);
        }

        public void OnClickedOpenTakeOverPasswordView()
        {
            // The code comes from the label text, so the popup shows whatever Show last displayed.
            _takeOverPasswordView.Show(_takeOverCodeLabel.text, _maxTakeOverPasswordLength, _minTakeOverPasswordLength, OnChangedTakeOverPassword);
        }

        public void OnClickOpenUpdateNickNameView()
        {
            _updateNickNameView.Show(_nickName.text, _maxNickNameLength, () =>
            {
                // After an update the name is read back from UserService, not from the popup's
                // field.
                _nickName.text = SingletonInstance<UserService>.SharedInstance.User.Name;
            });
        }

        public void OnClickedCopyTakeOverCode()
        {
            // Copies exactly what the label shows.
            NativeUtil.SetClipboard(_takeOverCodeLabel.text);
        }

        public void OnClickedCopySearchId()
        {
            NativeUtil.SetClipboard(_searchIdLabel.text);
        }

        /// <summary>
        /// Gives the same button state Show would give with PasswordExist true, without fetching a
        /// new IndexResponse.
        /// </summary>
        private void OnChangedTakeOverPassword()
        {
            // パスワードを登録する非表示/パスワードを変更するを表示
            _signUp.gameObject.SetActive(false);
            _changePassword.gameObject.SetActive(true);
        }
    }

}
