/*
 * Lists every card of one character from an album response, sorted by rarity and card id, and lets
 * the user select cards to take out of the album. Show stores the response and must run before any
 * button handler, since Refresh and the click handlers read the stored maps. Refresh rebuilds all
 * rows and records them in _listItems, which the click, long-press and take-out paths then look up
 * by card id. A successful take-out moves the selected ids into _partyCardIds, so those cards stop
 * being selectable in later clicks and refreshes.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.API.Albums;
using Lorderix.API.Cards;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Albums
{
	public class CharacterCardListView : MonoBehaviour
	{
		[SerializeField]
		private GameObject _itemPrefab = null;
		
		[SerializeField]
		private ScrollRect _scrollRect = null;
		
		[SerializeField]
		private Text _filterText = null;
		
		[SerializeField]
		private Text _orderText = null;

		[SerializeField]
		private Text _takeOutText = null;
		
		[SerializeField]
		private Text _takeOutSelectedCount = null;
		
		[SerializeField]
		private Button _takeOutButton = null;
		
		[SerializeField]
		private Text _characterNameLabel = null;

		private enum Filter
		{
			All = 0,
			Album = 1
		}

		/// <summary>
		/// Cards the user owns that are not in the party, fixed when Show runs; used as the
		/// denominator of the selection counter.
		/// </summary>
		private int _cardCountInAlbum = 0;

		private int _maxTakeOutCardCount = 0;
		
		/// <summary>
		/// Rows of the current Refresh keyed by card id; cleared and refilled on every Refresh.
		/// </summary>
		private Dictionary<int, CardListItem> _listItems = new Dictionary<int, CardListItem>();
		
		private HashSet<int> _selectedCardIds = new HashSet<int>();
		
		/// <summary>
		/// Card id to rarity type id for every card listed, owned or not; its keys decide which
		/// rows exist.
		/// </summary>
		private Dictionary<int, int> _cardIdRareTypeIdMap;
		
		private HashSet<int> _partyCardIds;
		
		private List<int> _userCardIds;
		
		private List<UserAlbum> _albums;
		
		private Filter _filter;

		public void Show(GetAlbumsByCharacterIdResponse response, string characterName)
		{
			_cardIdRareTypeIdMap = response.CardIdRareTypeIdMap;
			// Counts owned ids that are not party ids, e.g. UserCardIds [1,2,3] with PartyCardIds
			// {2} gives 2.
			_cardCountInAlbum = response.UserCardIds.Count(x => !response.PartyCardIds.Contains(x));
			_partyCardIds = response.PartyCardIds;
			_userCardIds = response.UserCardIds;
			_albums = response.Albums;
			_maxTakeOutCardCount = response.MaxTakeOutCardCount;
			// A new set per Show, so selections never carry over from a previous character.
			_selectedCardIds = new HashSet<int>();

			_characterNameLabel.text = characterName + "  カード一覧";

			UpdateTakeOutView();
			
			Refresh();
		}
		
		public void OnClickedOrderButton()
		{
			DefaultSortStatus.SharedInstance.ToggleAlbumCardListOrderType();
			Refresh();
		}
		
		public void OnClickedFilterButton()
		{
			if (_filter == Filter.All)
			{
				_filter = Filter.Album;
			}
			else
			{
				_filter = Filter.All;
			}

			Refresh();
		}

		private void Refresh()
		{
			// Destroys every existing row because the full list is rebuilt below rather than
			// reused.
			foreach (Transform child in _scrollRect.content)
			{
				Destroy(child.gameObject);
			}
			_listItems.Clear();
			
			_scrollRect.gameObject.SetActive(true);
			_scrollRect.verticalNormalizedPosition = 1f;

			_filterText.text = _filter == Filter.Album ? "保存中" : "すべて";
			
			var status = DefaultSortStatus.SharedInstance;
			_orderText.text = OrderTypeExtentions.ToLabel(status.AlbumCardListOrderType);

			// Ascending order is by rarity value, then card id; e.g. {5:1, 3:2, 4:1} yields 4, 5,
			// 3.
			var list = _cardIdRareTypeIdMap.OrderBy(x => x.Value).ThenBy(x => x.Key).Select(x => x.Key);
			
			if (status.AlbumCardListOrderType == OrderType.Desc)
			{
				// Reverses the whole sequence, so ids within one rarity also descend: the example
				// becomes 3, 5, 4.
				list = list.Reverse();
			}

			if (_filter == Filter.Album)
			{
				// Same test as IsPartyJoinable, so every selected card passes this filter and
				// keeps its row in _listItems after the filter toggles.
				list = list.Where(x => !_partyCardIds.Contains(x) && _userCardIds.Contains(x));
			}
			
			foreach (int cardId in list)
			{
				GameObject itemObj = Instantiate(_itemPrefab);
				itemObj.transform.SetParent(_scrollRect.content, false);
				itemObj.gameObject.SetActive(true);

				CardListItem item = itemObj.GetComponent<CardListItem>();
				item.SetSelect(_selectedCardIds.Contains(cardId));
				
				// A card with no album entry gets an empty row with no callbacks, is never
				// joinable and has its Animator switched off.
				UserAlbum a = _albums.Find(x => x.CardId == cardId);
				if (a != null)
				{
					// The local copy is what the click and long-press lambdas capture.
					int cloneCardId = cardId;
					item.Show(a, () => OnClickedItem(cloneCardId), () => OnLongPressedItem(cloneCardId));
					item.SetPartyJoinable(IsPartyJoinable(cloneCardId));
				}
				else
				{
					item.Show(null, null, null);
					item.SetPartyJoinable(false);
					item.gameObject.GetComponent<Animator>().enabled = false;
				}

				_listItems.Add(cardId, item);
			}
		}
		
		private void OnClickedItem(int cardId)
		{
			if (!_listItems.ContainsKey(cardId))
			{
				// Ignores ids with no row from the last Refresh.
				return;
			}

			if (!IsPartyJoinable(cardId))
			{
				return;
			}

			if (_selectedCardIds.Contains(cardId))
			{
				_selectedCardIds.Remove(cardId);
				_listItems[cardId].SetSelect(false);
			}
			else if (_selectedCardIds.Count < _maxTakeOutCardCount)
			{
				_selectedCardIds.Add(cardId);
				_listItems[cardId].SetSelect(true);
			}
			else
			{
				// Reached when the selection already holds _maxTakeOutCardCount cards.
				ModalDialog.ShowOK("確認", (_maxTakeOutCardCount+1) + "枚以上選択できません", null, ModalDialog.SizeType.S);
			}

			UpdateTakeOutView();
		}

		private void OnLongPressedItem(int cardId)
		{
			// The callback redraws the image of the row whose card was changed in the card view.
			var param = CardViewSceneController.GenerateParameter(cardId, modifiedAlbum => _listItems[modifiedAlbum.UserAlbum.CardId].SetImage(modifiedAlbum.UserAlbum));
			AppApplication.AddSubController<CardViewSceneController>(param);
		}

		private void UpdateTakeOutView()
		{
			_takeOutSelectedCount.text = _selectedCardIds.Count + "/" + _cardCountInAlbum + "枚選択中";
			// Uses the bulk take-out label once two or more cards are selected.
			_takeOutText.text = _selectedCardIds.Count >= 2 ? "一括取り出し" : "取り出し";
			_takeOutButton.interactable = _selectedCardIds.Count > 0;
		}
		
		public void OnClickedTakeOutButton()
		{
			if (_selectedCardIds.Count <= 0)
			{
				return;
			}

			var request = new JoinPartyRequest(_selectedCardIds.ToArray());
			// The selection stays as it is until the server responds.
			AppSceneController.CommunicateServer<JoinPartyResponse>(request, response =>
			{
				var sb = new System.Text.StringBuilder();
				// The count is read before RefreshAllSelectedCard clears the selection.
				sb.Append(_selectedCardIds.Count);
				sb.Append("枚のカードを");
				sb.AppendLine();
				sb.Append("アルバムから取り出しました");
				
				ModalDialog.ShowOK("確認", sb.ToString(), null, ModalDialog.SizeType.S);
				RefreshAllSelectedCard();
			});
		}

		private void RefreshAllSelectedCard()
		{
			foreach (int cardId in _selectedCardIds)
			{
				_listItems[cardId].SetSelect(false);
				_listItems[cardId].SetPartyJoinable(false);
				// Marking the ids as party cards makes IsPartyJoinable false for them from now on.
				_partyCardIds.Add(cardId);
			}
			
			_selectedCardIds.Clear();
			UpdateTakeOutView();
		}
		
		private bool IsPartyJoinable(int cardId) => !_partyCardIds.Contains(cardId) && _userCardIds.Contains(cardId);
	}
}
