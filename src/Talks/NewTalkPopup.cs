/*
 * Pops up a notice of a new message from a user, showing the sender line and the message text, and
 * runs the caller's action when submit is pressed.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Talks
{
    public class NewTalkPopup : MonoBehaviour
    {
        [SerializeField]
        private Button _submitButton = null;

        [SerializeField]
        private Text _messageFrom = null;

        [SerializeField]
        private Text _messageHeader = null;

        public void Show(string userName, string message, Action submit)
        {
            var sb = new StringBuilder();
            sb.Append(userName);
            sb.Append("さんより");
            sb.AppendLine();
            sb.Append("新着のメッセージがあります");
            _messageFrom.text = sb.ToString();

            _messageHeader.text = message;

            // Old listeners are removed so only the latest submit action runs.
            _submitButton.onClick.RemoveAllListeners();
            _submitButton.onClick.AddListener(() =>
            {
                submit.Invoke();
            });

            gameObject.SetActive(true);
        }
    }
}
