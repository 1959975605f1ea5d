/*
 * One row of the deck list. Set fills the name and power totals from a ViewDeck, joins the
 * favorite toggle to the shared group and binds the row's buttons. Selecting reports the deck id
 * to the owner, and renaming goes through the owning DeckListView's edit window. Switching the
 * toggle on sends an UpdateFavoriteRequest.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.API.Decks;
using System;

namespace Lorderix.Decks
{
    public class DeckListItem : MonoBehaviour {

        [SerializeField]
        Toggle _toggle;

        [SerializeField]
        Text _deckName;

        [SerializeField]
        Text _totalAt;
        [SerializeField]
        Text _totalDf;
        [SerializeField]
        Text _totalAtAndDf;

        [SerializeField]
        Text _synchronizeSkillCount;
        [SerializeField]
        Text _synchronizeSkillName;

        [SerializeField]
        Button _selectButton;

        [SerializeField]
        Button _editNameStartButton;

        [SerializeField]
        AsyncTextureLoader _leaderCardTextureLoader;

        DeckListView _deckListView;

        public void Set(Structures.ViewDeck viewDeck, DeckListView deckListView, ToggleGroup _toggleGroup, Action<int> onDeterminedCallback)
        {
            var deckId = viewDeck.UserDeck.DeckId;
            _toggle.group = _toggleGroup;
            // The initial state is applied before the listener is added, so showing the current
            // favorite sends no request.
            if (SingletonInstance<UserService>.SharedInstance.User.FavoriteDeckId == viewDeck.UserDeck.DeckId)
            {
                _toggle.isOn = true;
            }
            // deckId is captured as a local, so each row's handlers keep their own deck id.
            _toggle.onValueChanged.AddListener((enable) => OnClickedFavoriteToggle(enable, deckId));

            _deckName.text = viewDeck.UserDeck.Name;
            _totalAt.text = viewDeck.TotalOffensePower.ToString("N0");
            _totalDf.text = viewDeck.TotalDefensePower.ToString("N0");
            _totalAtAndDf.text = viewDeck.TotalTotalPower.ToString("N0");
            _synchronizeSkillCount.text = viewDeck.SynchronizeCount + "人発動中";
            _synchronizeSkillName.text = viewDeck.SynchronizeSkillName;
            // A deck with no cards leaves the leader image unrequested.
            if (viewDeck.ViewCards.Count > 0)
            {
                _leaderCardTextureLoader.RequestedAsset = viewDeck.ViewCards[0].SquareFrameImageAsset;
            }

            _selectButton.onClick.AddListener(() =>
            {
                if (onDeterminedCallback != null)
                {
                    onDeterminedCallback(deckId);
                }
            });

            _editNameStartButton.onClick.AddListener(() =>
            {
                // _deckListView is read at click time, and it is assigned at the end of Set,
                // before any click can happen; the label's current text is passed as the starting
                // name.
                _deckListView.ShowEditNameWindow(deckId, _deckName.text, (string newName) =>
                {
                    _deckName.text = newName;
                });
            });

            _deckListView = deckListView;
        }

        void OnClickedFavoriteToggle(bool enable, int deckId)
        {
            // Only the toggle turning on is sent; the deck losing favorite status in the group
            // fires false and is ignored, and the response body is not used.
            if (enable)
            {
                var request = new UpdateFavoriteRequest(deckId);
                AppSceneController.CommunicateServer<UpdateFavoriteResponse>(request, response =>
                {
                });
            }
        }
    }
}
