/*
 * One card row in the deck card list, refilled in place by Set each time the list refreshes, so
 * the same instance can show a different card. Set picks the row's stat label and icon from the
 * collection's current sort type. It also marks deck membership and leadership from the deck id
 * array and rebinds the click and long-press handlers to the new card.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.Decks
{
    [RequireComponent(typeof(AsyncTextureLoader))]
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(MaskedImageDeactivator))]
    [AddComponentMenu("Scripts/Lorderix.Decks/Decks.CardListViewItem")]
    public class CardListViewItem : MonoBehaviour
    {

        [SerializeField]
        GameObject _deckCardMark;

        [SerializeField]
        RawImage _partyCardImage;

        [SerializeField]
        GameObject _synchronizeSkillIcon;

        [SerializeField]
        GameObject _leaderIcon;

        [SerializeField]
        RawImage _sortImage;

        [SerializeField]
        Text _sortParameter;

        [SerializeField]
        Texture _offensePowerTexture;
        [SerializeField]
        Texture _defensePowerTexture;
        [SerializeField]
        Texture _totalPowerTexture;

        [SerializeField]
        LongPress _longPress;

        AsyncTextureLoader _asyncTextureLoader;
        /// <summary>
        /// Cached on first use; RequireComponent ensures the component exists on this object.
        /// </summary>
        AsyncTextureLoader AsyncTextureLoader
        {
            get { return _asyncTextureLoader ?? (_asyncTextureLoader = GetComponent<AsyncTextureLoader>()); }
        }

        Button _button;
        Button Button
        {
            get { return _button ?? (_button = GetComponent<Button>()); }
        }

        public void Set(ViewCardAdvantage card, ViewCards.Collection viewCardsCollection, int[] deckCardIds, bool synchronize, Action<ViewCardAdvantage> onClickedCallback, Action<int> onLongPress)
        {
            // Starts loading the card's square frame image through the attached loader.
            AsyncTextureLoader.RequestedAsset = card.SquareFrameImageAsset;
            // The three power sort types show the matching stat with its icon, formatted with N0
            // (12345 becomes 12,345 under comma grouping). Level sort shows text such as Lv30 with
            // no icon, and the remaining two types hide both.
            switch (viewCardsCollection.SortType)
            {
                case ViewCard.CardSortType.レベル順:
                    SetSortImageTexture(null);
                    _sortParameter.text = "Lv" + card.UserCard.Level.ToString();
                    break;
                case ViewCard.CardSortType.体力順:
                    SetSortImageTexture(_offensePowerTexture);
                    _sortParameter.text = card.DisplayOffensePower.ToString("N0");
                    break;
                case ViewCard.CardSortType.知力順:
                    SetSortImageTexture(_defensePowerTexture);
                    _sortParameter.text = card.DisplayDefensePower.ToString("N0");
                    break;
                case ViewCard.CardSortType.創造力順:
                    SetSortImageTexture(_totalPowerTexture);
                    _sortParameter.text = card.DisplayTotalPower.ToString("N0");
                    break;
                case ViewCard.CardSortType.レア度順:
                case ViewCard.CardSortType.取得順:
                    SetSortImageTexture(null);
                    _sortParameter.text = string.Empty;
                    break;
            }

            // Listeners are cleared first because rows are reused across refreshes; without this,
            // one click would fire the callbacks of every card the row had shown.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() =>
            {
                onClickedCallback(card);
            });
            // Array.IndexOf returns -1 when the card is absent, so only a listed card gets the
            // deck mark.
            SetDeckCard(System.Array.IndexOf(deckCardIds, card.UserCard.CardId) >= 0);

            _longPress.onLongPress.RemoveAllListeners();
            _longPress.onLongPress.AddListener(() =>
            {
                onLongPress(card.UserCard.CardId);
            });

            _synchronizeSkillIcon.SetActive(synchronize);
            // Leader means first in the deck array; for an empty array FirstOrDefault yields 0.
            _leaderIcon.SetActive(deckCardIds.FirstOrDefault() == card.UserCard.CardId);
        }

        public void SetSortImageTexture(Texture texture)
        {
            // A null texture also hides the icon object, so no empty image is left visible.
            if (texture == null)
            {
                _sortImage.texture = null;
                _sortImage.gameObject.SetActive(false);
            }
            else
            {
                _sortImage.texture = texture;
                _sortImage.gameObject.SetActive(true);
            }
        }

        public void SetDeckCard(bool inDeck)
        {
            _deckCardMark.SetActive(inDeck);
        }
    }
}
