/*
 * Shows the player's cards for deck editing as a scrollable list of CardListViewItem rows, ordered
 * by a sortable collection. That collection's sort status is kept in the shared DefaultSortStatus
 * singleton, so it survives between openings. Show must run first: it stores the deck, party cards
 * and callbacks, fills the advantage labels, then calls Refresh. Refresh reuses existing rows,
 * creating or destroying only the difference, and re-keys them by card id. The sort dialog and the
 * order toggle both end in Refresh, while a long press opens the card viewer and patches a single
 * row when the card changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.Decks
{
    [AddComponentMenu("Scripts/Lorderix.Decks/Decks.CardListView")]
    public class CardListView : MonoBehaviour
    {

        [SerializeField]
        ScrollRect _scrollRect;

        [SerializeField]
        GameObject _itemPrefab;

        [SerializeField]
        Text _sortType;

        [SerializeField]
        Text _orderType;

        [SerializeField]
        GameObject _cardSortPrefab;

        [SerializeField]
        Text _advantageNextTime;

        [SerializeField]
        Text _advantageName;

        /// <summary>
        /// Card ids currently in the deck; CardListViewItem treats the first entry as the leader.
        /// </summary>
        int[] _deckCardIds;
        List<ViewCardAdvantage> _partyCards;
        Lorderix.ViewCards.Collection _viewCardsCollection;
        /// <summary>
        /// Rows keyed by user card id and rebuilt on every Refresh; a duplicate card id in the
        /// sorted list would make Add throw.
        /// </summary>
        Dictionary<int, CardListViewItem> _cardIdItemMap = new Dictionary<int, CardListViewItem>();
        List<int> _synchronizableCharacterIds;

        Action<ViewCardAdvantage> _selectCardCallback;
        Action<ViewAlbum> _onModifiedCardCallback;

        public void Show(
            int[] deckCardIds,
            List<int> synchronizableCharacterIds,
            List<ViewCardAdvantage> partyCards,
            YearType advantageYearType,
            List<string> advantageCardAbilityNames,
            DateTime advantageWillChangeTime,
            Action<ViewCardAdvantage> selectCardCallback,
            Action<ViewAlbum> onModifiedCardCallback)
        {
            _deckCardIds = deckCardIds;
            _selectCardCallback = selectCardCallback;
            _onModifiedCardCallback = onModifiedCardCallback;
            _partyCards = partyCards;
            _viewCardsCollection = new ViewCards.Collection(_partyCards.Cast<ISortableCard>().ToList());
            // Restores the last sort chosen for this list; Refresh writes it back after each
            // change.
            _viewCardsCollection.SortStatus = SingletonInstance<DefaultSortStatus>.SharedInstance.DeckCardListSortStatus;
            _synchronizableCharacterIds = synchronizableCharacterIds;
            // A remaining time that formats as zero minutes is shown as one minute, so the label
            // never reads as already changed.
            var hours = advantageWillChangeTime.ToFromTimeString();
            if (hours == "0分")
            {
                hours = "1分";
            }
            _advantageNextTime.text = "あと" + hours + "で変更";
            // Requires at least two ability names; fewer would throw an index exception.
            _advantageName.text = advantageYearType.ToLabel() + " / " + advantageCardAbilityNames[0] + " / " + advantageCardAbilityNames[1];

            gameObject.SetActive(true);
            Refresh();
        }

        void Refresh()
        {
            _sortType.text = _viewCardsCollection.SortType.ToString();
            _orderType.text = _viewCardsCollection.OrderType.ToLabel();
            SingletonInstance<DefaultSortStatus>.SharedInstance.DeckCardListSortStatus = _viewCardsCollection.SortStatus;

            // Current rows become a pool: each sorted card takes the next pooled row, and only the
            // shortfall is instantiated. For example, 10 rows and 7 cards reuse 7 rows and destroy
            // 3, while 5 rows and 8 cards reuse 5 rows and create 3.
            var itemStack = _cardIdItemMap.Values.ToList();
            _cardIdItemMap = new Dictionary<int, CardListViewItem>();

            var sortedList = _viewCardsCollection.GenerateSortedList();
            foreach (var card in sortedList)
            {
                CardListViewItem item;
                if (itemStack.Count > 0)
                {
                    item = itemStack[0];
                    itemStack.RemoveAt(0);
                }
                else
                {
                    var viewItemObject = Instantiate(_itemPrefab) as GameObject;
                    // worldPositionStays false keeps the prefab's own layout values under the
                    // scroll content.
                    viewItemObject.transform.SetParent(_scrollRect.content, false);
                    item = viewItemObject.GetComponent<CardListViewItem>();
                }

                item.Set(
                    card as ViewCardAdvantage,
                    _viewCardsCollection,
                    _deckCardIds,
                    _synchronizableCharacterIds.Contains(card.UserCard.CharacterId),
                    OnSelectCard,
                    OnLongPressedCard
                    );

                _cardIdItemMap.Add(card.UserCard.CardId, item);
            }

            foreach (var item in itemStack)
            {
                // Rows still in the pool received no card in this pass.
                Destroy(item.gameObject);
            }
        }

        void OnSelectCard(ViewCardAdvantage card)
        {
            _selectCardCallback(card);
        }

        void OnLongPressedCard(int cardId)
        {
            // When the card viewer reports a change, the collection entry is replaced and only the
            // row looked up by that card's id is re-set; the list is not re-sorted until the next
            // Refresh.
            var param = CardViewSceneController.GenerateParameter(cardId, modifiedAlbum =>
            {
                _viewCardsCollection.Replace(modifiedAlbum.ViewCard);
                _cardIdItemMap[modifiedAlbum.ViewCardMaster.Card.Id].Set(
                    modifiedAlbum.ViewCard,
                    _viewCardsCollection,
                    _deckCardIds,
                    _synchronizableCharacterIds.Contains(modifiedAlbum.Character.Id),
                    OnSelectCard,
                    OnLongPressedCard
                    );
                _onModifiedCardCallback(modifiedAlbum);
            });
            AppApplication.AddSubController<CardViewSceneController>(param);
        }

        public void OnClickedSortTypeButton()
        {
            var sort = Instantiate(_cardSortPrefab) as GameObject;
            // The sort dialog is parented beside this list rather than inside it and gets Refresh
            // as its callback.
            sort.transform.SetParent(this.transform.parent, false);
            var script = sort.GetComponent<Lorderix.CardSorts.CardSort>();
            script.Show(_viewCardsCollection, Refresh);
        }

        public void OnClickedOrderTypeButton()
        {
            // Any order other than Desc switches to Desc, so the button flips between the two.
            if (_viewCardsCollection.OrderType == OrderType.Desc)
            {
                _viewCardsCollection.OrderType = OrderType.Asc;
            }
            else
            {
                _viewCardsCollection.OrderType = OrderType.Desc;
            }
            Refresh();
        }



    }
}
