/*
 * Nickname edit popup. Show fills the field with the given name, caps its length and builds a
 * prompt that states the maximum; submit rejects empty or unchanged names, sends the new name to
 * the server, then hides and notifies the caller.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Settings;

namespace Lorderix.Settings
{
    public class UpdateNickNameView : MonoBehaviour
    {
        [SerializeField]
        private InputField _updateNickNameField;
        [SerializeField]
        private Text _maxNicknameLenghtMessage;

        private Action _updatedNickName;
        public void Show(string nickName, int maxNickNameLength,Action updatedNickName)
        {
            gameObject.SetActive(true);
            _updatedNickName = updatedNickName;

            // Builds a two-line prompt, the second line carrying the limit; with a maximum of 10
            // it reads "(最大10文字)".
            var builder = new StringBuilder();
            builder.Append("あなたの名前を入力してください");
            builder.AppendLine();
            builder.Append("(最大");
            builder.Append(maxNickNameLength.ToString());
            builder.Append("文字)");
            _maxNicknameLenghtMessage.text = builder.ToString();

            _updateNickNameField.text = nickName;
            _updateNickNameField.characterLimit = maxNickNameLength;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClickedUpdateNickNameButton()
        {
            // An empty field is ignored with no dialog.
            if (string.IsNullOrEmpty(_updateNickNameField.text))
            {
                return;
            }

            // Compares with UserService's current User.Name rather than the name passed to Show.
            if (_updateNickNameField.text == SingletonInstance<UserService>.SharedInstance.User.Name)
            {
                ModalDialog.ShowOK("確認", $"すでに設定されている名前と同じです", null, ModalDialog.SizeType.S);
                return;
            }

            var request = new UpdateNicknameRequest(_updateNickNameField.text);
            AppSceneController.CommunicateServer<UpdateNicknameResponse>(request, respone =>
            {
                // Hides first, then notifies; ?.Invoke lets Show be given a null callback.
                Hide();
                _updatedNickName?.Invoke();
            });
        }
    }
}
