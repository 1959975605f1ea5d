/*
 * Popup for setting the takeover password. Show resets the field and stores the length limits and
 * a completion callback; the update button checks the minimum length locally, sends the password
 * to the server, and once the server answers runs the callback and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Lorderix.API;
using Lorderix.API.Settings;

namespace Lorderix.Settings
{
    public class TakeOverPasswordView : MonoBehaviour
    {
        [SerializeField]
        private Text _takeOverCode;
        [SerializeField]
        private InputField _takeOverPasswordField;

        /// <summary>
        /// Enforced only at submit time; the maximum is enforced while typing through the field's
        /// characterLimit.
        /// </summary>
        private int _minTakeOverPasswordLength;
        private Action _callback;
        public void Show(string takeOverCode, int maxPasswordLength, int minPasswordLength, Action callback)
        {
            gameObject.SetActive(true);
            _callback = callback;
            _takeOverCode.text = takeOverCode;
            // Cleared on each Show so an earlier entry never reappears.
            _takeOverPasswordField.text = string.Empty;
            _takeOverPasswordField.characterLimit = maxPasswordLength;
            _minTakeOverPasswordLength = minPasswordLength;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClickedUpdateTakeOverPasswordButton()
        {
            // Example: with a minimum of 4, "abc" has length 3, so the dialog appears and no
            // request is sent; with a minimum of 0 an empty field passes.
            if (_takeOverPasswordField.text.Length < _minTakeOverPasswordLength)
            {
                ModalDialog.ShowOK("確認", $"パスワードは{_minTakeOverPasswordLength}文字以上入力してください", null, ModalDialog.SizeType.S);
                return;
            }

            var request = new UpdateTakeOverPasswordRequest(_takeOverPasswordField.text);
            AppSceneController.CommunicateServer<UpdateTakeOverPasswordResponse>(request, respone =>
            {
                // Invoked without a null check, so Show must be given a non-null callback; it runs
                // before the popup hides.
                _callback();
                Hide();
            });
        }
    }
}
