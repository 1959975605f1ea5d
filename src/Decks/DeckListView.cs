/*
 * Lists the user's decks from an IndexRequest, one DeckListItem per deck, and passes a chosen deck
 * to DeckView after fetching it with a ShowRequest. Renames come back through ShowEditNameWindow,
 * which updates the row and notifies the owner's OnModifiedDeckName. Hiding the view destroys
 * every row in OnDisable, so each Show builds the list from scratch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.Decks
{
    public class DeckListView : MonoBehaviour
    {

        [SerializeField]
        ScrollRect _scrollRect;

        [SerializeField]
        GameObject _itemPrefab;

        [SerializeField]
        DeckView _deckView;

        [SerializeField]
        ToggleGroup _toggleGroup;

        [SerializeField]
        EditNameView _editNameView;


        Dictionary<int, DeckListItem> _deckListItems = new Dictionary<int, DeckListItem>();

        OnModifiedDeckName _onModifiedDeckName;
        public delegate void OnModifiedDeckName(int deckId, string deckName);

        public void Show(OnModifiedDeckName onModifiedDeckName)
        {
            _onModifiedDeckName = onModifiedDeckName;
            var request = new Lorderix.API.Decks.IndexRequest();
            AppSceneController.CommunicateServer<Lorderix.API.Decks.IndexResponse>(request, response =>
            {
                // The panel appears only after the server responds.
                gameObject.SetActive(true);
                foreach (var viewDeck in response.ViewDecks)
                {
                    var viewItemObject = Instantiate(_itemPrefab) as GameObject;
                    viewItemObject.transform.SetParent(_scrollRect.content, false);
                    var viewDeckScript = viewItemObject.GetComponent<DeckListItem>();
                    viewDeckScript.Set(viewDeck, this, _toggleGroup, OnDetermined);
                    // Keyed by deck id; a repeated id would make Add throw, so the view must have
                    // been disabled since the previous Show.
                    _deckListItems.Add(viewDeck.UserDeck.DeckId, viewDeckScript);
                }
                // Scrolls to the end where the list begins: 1 when the vertical scrollbar runs
                // bottom to top, otherwise 0.
                _scrollRect.verticalNormalizedPosition = (_scrollRect.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop) ? 1f : 0f;
            });

        }

        void OnDetermined(int deckId)
        {
            var request = new Lorderix.API.Decks.ShowRequest(deckId);

            AppSceneController.CommunicateServer<Lorderix.API.Decks.ShowResponse>(request, response =>
            {
                _deckView.Show(response);
                // Deactivating triggers OnDisable, which clears the rows.
                gameObject.SetActive(false);
            });
        }

        public void ShowEditNameWindow(int deckId, string deckName, Action<string> callback)
        {
            // On confirm, the edit window is hidden, the row label is updated, the owner is given
            // the new name, and then a small OK dialog is shown.
            _editNameView.Show(deckId, deckName, rename =>
            {
                _editNameView.gameObject.SetActive(false);
                if (callback != null)
                {
                    callback(rename);
                }
                if(_onModifiedDeckName != null)
                {
                    _onModifiedDeckName(deckId, rename);
                }
                ModalDialog.ShowOK("確認", "変更しました", null, ModalDialog.SizeType.S);
            });
        }

        public void OnClickedCancelButton()
        {
            gameObject.SetActive(false);
        }

        void OnDisable()
        {
            foreach (Transform child in _scrollRect.content)
            {
                // Destroy takes effect at the end of the frame, but the dictionary is cleared at
                // once.
                Destroy(child.gameObject);
            }
            _deckListItems.Clear();
        }

    }
}
