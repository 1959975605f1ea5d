/*
 * Dialog for renaming a deck. Each Show rebinds both buttons, so the rename callback carries the
 * deck id of the latest call. The server is only asked to rename when the text differs from the
 * name it opened with; on success, renameComplete receives the new name.
 */
using System;
using GameKit;
using Lorderix.API;
using Lorderix.API.Decks;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Decks {
    public class EditNameView : MonoBehaviour {

        [SerializeField]
        private Button _renameButton = null;
        [SerializeField]
        private Button _closeButton = null;
        [SerializeField]
        private InputField _deckNameField = null;

        private Action<string> _renameComplete = null;
        private string _currentDeckName = null;

        public void Show(int deckId, string deckName, Action<string> renameComplete) {
            gameObject.SetActive(true);
            _renameButton.onClick.RemoveAllListeners();
            _renameButton.onClick.AddListener(() => OnClickedRenameButton(deckId));
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(OnClickedEditNameCancelButton);
            _deckNameField.text = deckName;
            // Baseline read back from the field, so it matches what the field actually holds.
            _currentDeckName = _deckNameField.text;
            _renameComplete = renameComplete;
        }

        private void OnClickedEditNameCancelButton() {
            gameObject.SetActive(false);
        }

        private void OnClickedRenameButton(int deckId) {
            // An unchanged name sends no request and leaves the dialog open.
            if (_currentDeckName != _deckNameField.text) {
                var request = new UpdateDeckNameRequest(deckId, _deckNameField.text);
                AppSceneController.CommunicateServer<UpdateFavoriteResponse>(request, response => {
                    _renameComplete(_deckNameField.text);
                });
            }
        }
    }
}
