/*
 * Lists the user's cards with sorting and lets the user pick cards to save into the album. Show
 * builds a sortable collection and must run before any handler; Refresh rebuilds the sorted list
 * into a pool of rows that only grows and hides surplus rows. _cardListItems maps card id to the
 * row of the last Refresh and backs every click, long-press and save update. Selections survive
 * re-sorts but are dropped once their card leaves the list, and the save button is enabled only
 * while something is selected.
 */
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.API.Cards;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ViewCard = Lorderix.Structures.ViewCard;

namespace Lorderix.Cards
{
	public class CardListView : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect _scrollRect = null;
		
		[SerializeField]
		private GameObject _listItemPrefab = null;
		
		[SerializeField]
		private Button _saveButton = null;
		
		[SerializeField]
		private Text _selectedText = null;

		[SerializeField]
		private Text _sortType = null;

		[SerializeField]
		private Text _orderType = null;
		
		[SerializeField]
		private GameObject _cardSortPrefab = null;
		
		[SerializeField]
		private ScrollRectDeactivator _scrollRectDeactivator = null;

		/// <summary>
		/// Holds the cards together with the current sort type and order; Refresh reads it and
		/// writes its sort status back to the shared default.
		/// </summary>
		private ViewCards.Collection _viewCardsCollection;
		
		private Dictionary<int, CardListItem> _cardListItems = new Dictionary<int, CardListItem>();
		
		private List<CardListItem> _items = new List<CardListItem>();
		
		private HashSet<int> _selectedCardIds = new HashSet<int>();
		
		private int _allCardCount = 0;
		
		/// <summary>
		/// Upper limit on selected cards, taken from Show.
		/// </summary>
		private int _maxSaveCardCount = 0;

		private int[] _deckCardIds;

		public void Show(List<ViewCard> cards, int[] deckCardIds, int maxSaveCardCount)
		{
			_viewCardsCollection = new ViewCards.Collection(cards.Cast<ISortableCard>().ToList());
			// Starts from the last sort the user chose anywhere in this list.
			_viewCardsCollection.SortStatus = DefaultSortStatus.SharedInstance.CardListSortStatus;

			_deckCardIds = deckCardIds;
			
			_maxSaveCardCount = maxSaveCardCount;

			Refresh();
		}
		
		public Button GetTopItemButton()
		{
			// First() throws when no rows have been created yet.
			return _items.First().Button;
		}

		private void Refresh()
		{
			_sortType.text = _viewCardsCollection.SortType.ToString();
			_orderType.text = OrderTypeExtentions.ToLabel(_viewCardsCollection.OrderType);
			// Persists the current sort so a later Show starts from it.
			DefaultSortStatus.SharedInstance.CardListSortStatus = _viewCardsCollection.SortStatus;
			
			List<ISortableCard> sortedList = _viewCardsCollection.GenerateSortedList();

			if (GameStatusExtentions.IsTutorial(UserService.SharedInstance.User.GameStatus))
			{
				// In the tutorial one fixed card id is moved to the front; SingleOrDefault throws
				// if it appears more than once.
				var target = sortedList.SingleOrDefault(a => a.UserCard.CardId == 1362);
				if (target != null)
				{
					sortedList.Remove(target);
					sortedList.Insert(0, target);
				}
			}

			// Creates rows only for the shortfall; e.g. 20 rows and 25 cards creates 5.
			for (int i = _items.Count; i < sortedList.Count; i++)
			{
				GameObject itemObj = Instantiate(_listItemPrefab);
				itemObj.transform.SetParent(_scrollRect.content, false);
			
				CardListItem item = itemObj.GetComponent<CardListItem>();
				_items.Add(item);
			}
			
			var scrollRectItems = new List<ScrollRectDeactivatorItem>();
			// Rebuilt every time so ids map to the rows they occupy after this sort; a duplicate
			// card id would make Add throw.
			_cardListItems.Clear();
			for (int i = 0; i < _items.Count; i++)
			{
				if (i < sortedList.Count)
				{
					ISortableCard card = sortedList[i];
					
					CardListItem item = _items[i];
					item.gameObject.SetActive(true);
					// The deck flag marks party cards, whose rows get no click handler and so
					// cannot be selected.
					item.Set(card as ViewCard, _viewCardsCollection.SortType, _deckCardIds.Contains(card.UserCard.CardId), () => OnClickedItem(card.UserCard.CardId), () => OnLongPressedItem(card.UserCard.CardId));
					item.SetSelect(_selectedCardIds.Contains(card.UserCard.CardId));
					
					_cardListItems.Add(card.UserCard.CardId, item);
					scrollRectItems.Add(item);
				}
				else
				{
					_items[i].gameObject.SetActive(false);
				}
			}
			
			_scrollRectDeactivator.CreateList(scrollRectItems);
			
			var removeTargetIds = new List<int>();
			// Drops selections whose cards are no longer in the sorted list, e.g. after a save
			// removes them.
			foreach (int id in _selectedCardIds)
			{
				if (sortedList.Any(x => x.UserCard.CardId == id))
				{
					continue;
				}
				
				removeTargetIds.Add(id);
			}
			_selectedCardIds.RemoveWhere(x => removeTargetIds.Contains(x));
			
			// The counter denominator is the number of cards currently listed.
			_allCardCount = sortedList.Count;

			UpdateSelectedText();
			UpdateSaveButton();
		}
		
		private void UpdateSelectedText()
		{
			_selectedText.text = $"{_selectedCardIds.Count}/{_allCardCount}枚選択中";
		}
		
		private void UpdateSaveButton()
		{
			if (_selectedCardIds.Count == 0)
			{
				_saveButton.interactable = false;
				return;
			}

			_saveButton.interactable = true;
		}
		
		private void OnClickedItem(int cardId)
		{
			if (_selectedCardIds.Contains(cardId))
			{
				_selectedCardIds.Remove(cardId);
				_cardListItems[cardId].SetSelect(false);
			}
			else if (_selectedCardIds.Count < _maxSaveCardCount)
			{
				_selectedCardIds.Add(cardId);
				_cardListItems[cardId].SetSelect(true);
			}
			else
			{
				ModalDialog.ShowOK("確認", (_maxSaveCardCount+1) + "枚以上選択できません", null, ModalDialog.SizeType.S);
			}
			
			UpdateSelectedText();
			UpdateSaveButton();
		}
		
		private void OnLongPressedItem(int cardId)
		{
			// Before opening the card view, input is deactivated and every selectable gets a
			// pointer-up, clearing any held press state.
			var inputModule = EventSystem.current.currentInputModule;
			if (inputModule != null)
			{
				inputModule.DeactivateModule();

				var selectables = Selectable.allSelectables;
				foreach (var selectable in selectables)
				{
					selectable.OnPointerUp(new PointerEventData(null));
				}
			}

			var parameter = CardViewSceneController.GenerateParameter(cardId, modifiedAlbum =>
			{
				var modifiedCardId = modifiedAlbum.UserAlbum.CardId;
				// The changed card replaces its entry and its row is re-Set in place; order only
				// updates on the next Refresh.
				_viewCardsCollection.Replace(modifiedAlbum.ViewCard);
				_cardListItems[modifiedCardId].Set(modifiedAlbum.ViewCard, _viewCardsCollection.SortType, _deckCardIds.Contains(modifiedCardId), () => OnClickedItem(modifiedCardId), () => OnLongPressedItem(modifiedCardId));
			});
			AppApplication.AddSubController<CardViewSceneController>(parameter);
		}
		
		public void OnClickedSortTypeButton()
		{
			GameObject obj = Instantiate(_cardSortPrefab);
			// The sort panel is added next to this view and calls Refresh once the user picks a
			// sort.
			obj.transform.SetParent(transform.parent, false);
			
			Lorderix.CardSorts.CardSort cardSort = obj.GetComponent<Lorderix.CardSorts.CardSort>();
			cardSort.Show(_viewCardsCollection, Refresh);
		}
		
		public void OnClickedOrderTypeButton()
		{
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
		
		public void OnClickedSaveButton()
		{
			var removeCardIds = _selectedCardIds.ToArray();
			var request = new UnjoinPartyRequest(removeCardIds);
			// Cards are removed locally only after the server responds and, below, in the dialog's
			// callback.
			AppSceneController.CommunicateServer<UnjoinPartyResponse>(request, response =>
			{
				var sb = new System.Text.StringBuilder();
				sb.Append("選択した");
				// The count is read here, before the dialog callback clears the selection.
				sb.Append(_selectedCardIds.Count);
				sb.Append("枚のカードを");
				sb.AppendLine();
				sb.Append("アルバムに保存しました");
				ModalDialog.ShowOK("アルバム保存完了", sb.ToString(), () =>
				{
					// Removing the saved cards from the collection lets the next Refresh leave
					// them out.
					_viewCardsCollection.Remove(_selectedCardIds);
					_selectedCardIds.Clear();
					Refresh();
				}, ModalDialog.SizeType.S);
			});
		}
	}
}
