/*
 * Lists the cards from the response's ViewCardsLessThanMR list so the player can pick up to a
 * server-given limit for exchange. Show fetches the cards and stores the collection, deck IDs and
 * limit. Refresh rebuilds one item per sorted card and drops selections that are no longer listed.
 * Item taps and long presses call back into this view, which keeps _selectCardIds and
 * _cardIdItemMap in step. The exchange button fetches a preview for the confirm popup, whose OK
 * button sends the exchange and passes the result to the Show callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.API;
using Lorderix.API.MixerGachas;
using Lorderix.Cards;
using Lorderix.Gachas;
using Lorderix.Structures;
using Lorderix.ViewCards;
using Lorderix.CardSorts;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// 登録しているカード一覧
	/// </summary>
	public class CardListView : MonoBehaviour
	{
		[SerializeField] ScrollRect _scrollRect;
		[SerializeField] GameObject _itemPrefab;
		[SerializeField] Text _sortType;
		[SerializeField] Text _orderType;
		[SerializeField] GameObject _cardSortPrefab;
		[SerializeField] Text _selectiveState;
		[SerializeField] Button _exchangeButton;
		[SerializeField] MixerGachaListView _mixerGachaListView;
		[SerializeField] ConfirmExchangeView _confirmExchangeView;

		/// <summary>
		/// Holds the cards plus the current sort and order, and is created anew on each Show
		/// response.
		/// </summary>
		Collection _viewCardsCollection;
		List<int>              _deckCardIds;
		/// <summary>
		/// Card IDs picked for exchange, capped at _maxExchangeCardCount by OnClickedCardButton.
		/// </summary>
		List<int>              _selectCardIds = new List<int>();
		/// <summary>
		/// Maps each card ID to its on-screen item so taps can toggle marks without a rebuild;
		/// Refresh empties and refills it.
		/// </summary>
		Dictionary<int, CardListViewItem> _cardIdItemMap = new Dictionary<int, CardListViewItem>();
		/// <summary>
		/// Total listed cards, used only as the denominator of the selection counter.
		/// </summary>
		int                    _cardCount;
		int                    _maxExchangeCardCount;
		/// <summary>
		/// Receives the exchange result after the completion dialog is dismissed.
		/// </summary>
		Action<Result, UserModification> _callback;

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(Action<Result, UserModification> callback)
		{
			_callback = callback;
			var request = new GetCardsRequest();
			AppSceneController.CommunicateServer<GetCardsResponse>(request, response =>
			{
				gameObject.SetActive(true);
				// Keeps the sort chosen earlier in this view across reloads; the shared default
				// applies only on the first load.
				var sortStatus = SingletonInstance<DefaultSortStatus>.SharedInstance.MixerGachaCardListSortStatus;
				if(_viewCardsCollection != null) {
					sortStatus = _viewCardsCollection.SortStatus;
				}
				_viewCardsCollection = new Collection(response.ViewCardsLessThanMR.Cast<ISortableCard>().ToList());
				_viewCardsCollection.SortStatus = sortStatus;
				_deckCardIds = response.DeckCardIds;
				_cardCount = response.ViewCardsLessThanMR.Count;
				_maxExchangeCardCount = response.MaxExchangeCardCount;
				SetSelectiveState();
				Refresh();
			});
		}

		/// <summary>
		/// 更新
		/// </summary>
		void Refresh()
		{
			// Items are destroyed and the map is cleared before rebuilding, so no stale item stays
			// mapped.
			foreach(var item in _cardIdItemMap) {
				Destroy(item.Value.gameObject);
			}
			_cardIdItemMap.Clear();

			_sortType.text = _viewCardsCollection.SortType.ToString();
			_orderType.text = _viewCardsCollection.OrderType.ToLabel();
			// Stores the current sort as the shared default, so the next first load starts from
			// it.
			SingletonInstance<DefaultSortStatus>.SharedInstance.MixerGachaCardListSortStatus = _viewCardsCollection.SortStatus;
			var list = _viewCardsCollection.GenerateSortedList();
			foreach(var card in list) {
				var gameObject = Instantiate(_itemPrefab);
				gameObject.transform.SetParent(_scrollRect.content, false);

				var cardListViewItem = gameObject.GetComponent<CardListViewItem>();
				// The selected mark is restored from _selectCardIds, so picks survive re-sorting.
				cardListViewItem.Set(card as ViewCard, _viewCardsCollection, _deckCardIds, OnClickedCardButton, OnLongPressedCard, _selectCardIds.Contains(card.UserCard.CardId));

				// Assignment by index means that with a duplicate card ID only the last item stays
				// mapped.
				_cardIdItemMap[card.UserCard.CardId] = cardListViewItem;
			}

			// ソート等でリストにない所有IDがあったら削除
			var hideCardIds = new List<int>();
			// Example: if card 7 is selected but the new list lacks it, 7 is dropped, so the
			// counter and the exchange request match what is shown.
			foreach(var id in _selectCardIds) {
				if(!list.Any(x => x.UserCard.CardId == id)) {
					hideCardIds.Add(id);
				}
			}
			_selectCardIds.RemoveAll(x => hideCardIds.Contains(x));

			SetSelectiveState();
		}

		/// <summary>
		/// タップした時の動作
		/// </summary>
		void OnClickedCardButton(int cardId)
		{
			// Deselecting is always allowed, but selecting stops at the limit: with a limit of 10,
			// the eleventh tap shows a dialog naming 11 and changes nothing.
			if(_selectCardIds.Contains(cardId)) {
				_cardIdItemMap[cardId].SetSelectedMark(false);
				_selectCardIds.Remove(cardId);
			} else {
				if(_selectCardIds.Count < _maxExchangeCardCount) {
					_selectCardIds.Add(cardId);
					_cardIdItemMap[cardId].SetSelectedMark(true);
				} else {
					ModalDialog.ShowOK("確認", $"{_maxExchangeCardCount+1}枚以上選択できません", null, ModalDialog.SizeType.S);
				}
			}
			SetSelectiveState();
		}

		/// <summary>
		/// 長押し動作
		/// </summary>
		void OnLongPressedCard(int cardId)
		{
			// Opens the card detail screen; when it reports a changed card, the collection entry
			// is replaced and only that item is re-set, keeping its selection.
			var param = CardViewSceneController.GenerateParameter(
				cardId,
				modifiedAlbum => {
					_viewCardsCollection.Replace(modifiedAlbum.ViewCard);
					_cardIdItemMap[modifiedAlbum.ViewCardMaster.Card.Id].Set(
						modifiedAlbum.ViewCard,
						_viewCardsCollection,
						_deckCardIds, OnClickedCardButton, OnLongPressedCard, _selectCardIds.Contains(modifiedAlbum.ViewCardMaster.Card.Id)
					);
				}
			);
			AppApplication.AddSubController<CardViewSceneController>(param, null);
		}

		/// <summary>
		/// ソートのタイプボタン押下時
		/// </summary>
		public void OnClickedSortTypeButton()
		{
			var gameObject = Instantiate(_cardSortPrefab);
			gameObject.transform.SetParent(transform.parent, false);
			var cardSort = gameObject.GetComponent<CardSort>();
			// The sort popup is parented beside this view and rebuilds the list through its
			// callback.
			cardSort.Show(_viewCardsCollection, () => Refresh());
		}

		/// <summary>
		/// オーダーのタイプボタン押下時
		/// </summary>
		public void OnClickedOrderTypeButton()
		{
			// Toggles between Desc and Asc; any other value becomes Desc.
			if(_viewCardsCollection.OrderType == OrderType.Desc) {
				_viewCardsCollection.OrderType = OrderType.Asc;
			} else {
				_viewCardsCollection.OrderType = OrderType.Desc;
			}
			Refresh();
		}

		/// <summary>
		/// 交換ボタン押下時
		/// </summary>
		public void OnClickedExchangeButton()
		{
			// Does nothing when nothing is selected, matching the button being disabled in
			// SetSelectiveState.
			if(_selectCardIds.Count > 0) {
				var request = new BeforeExchangeConfirmRequest(_selectCardIds);
				AppSceneController.CommunicateServer<BeforeExchangeConfirmResponse>(request, response =>
				{
					_confirmExchangeView.Show(response);
				});
			}
		}

		/// <summary>
		/// 交換商品一覧ボタン押下時
		/// </summary>
		public void OnClickedMixerGachaListViewButton()
		{
			var request = new GetMixerGachasRequest();
			AppSceneController.CommunicateServer<GetMixerGachasResponse>(request, response =>
			{
				_mixerGachaListView.Show(response);
			});
		}

		/// <summary>
		/// 交換する確認ポップアップでボタン押下時
		/// </summary>
		public void OnClickedConfirmExchangeOkButton()
		{
			// Sends the same _selectCardIds that the preview was built from.
			var request = new ExchangeRequest(_selectCardIds);
			AppSceneController.CommunicateServer<ExchangeResponse>(request, response =>
			{
				ModalDialog.ShowOK("受け渡し完了", "新聞部に受け渡しました", () =>
				{
					_confirmExchangeView.gameObject.SetActive(false);
					// Hides the confirm popup before handing the gacha result and the user changes
					// to the Show caller.
					_callback(response.GachaResult, response.UserModification);
				}, ModalDialog.SizeType.S);
			});
		}

		/// <summary>
		/// 選択状態UIを更新
		/// </summary>
		void SetSelectiveState()
		{
			// Example: 3 picked out of 40 cards shows 3/40; the exchange button is enabled only
			// while at least one card is picked.
			_selectiveState.text = $"{_selectCardIds.Count.ToString()}/{_cardCount.ToString()}枚選択中";
			_exchangeButton.interactable = _selectCardIds.Count > 0;
		}
	}
}
