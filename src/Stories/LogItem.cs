/*
 * Fills one log row with speaker and message text and activates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    public class LogItem : MonoBehaviour
    {
        [SerializeField]
        private Text _speaker;

        [SerializeField]
        private Text _message;

        public void Show(string speaker, string message)
        {
            _speaker.text = speaker;
            _message.text = message;

            gameObject.SetActive(true);
        }
    }
}
