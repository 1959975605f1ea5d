/*
 * Prompt offering the next story: Show sets the unlock message and rebinds the read and cancel
 * buttons to the given actions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
	public class NextStoryView : MonoBehaviour {

        [SerializeField]
        private Text _unlockMessage;

        [SerializeField]
        private Button _readButton;

        [SerializeField]
        private Button _cancelButton;

        public void Show(string unlockMessage, System.Action onClickedReadButton, System.Action onClickedCancelButton)
        {
            gameObject.SetActive(true);
            _unlockMessage.text = unlockMessage;

            // Clearing first means repeated Show calls bind only the latest actions; both are
            // invoked without a null check, so they must be non-null.
            _readButton.onClick.RemoveAllListeners();
            _readButton.onClick.AddListener(() =>
            {
                onClickedReadButton();
            });
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(() =>
            {
                onClickedCancelButton();
            });
        }

	}
}
