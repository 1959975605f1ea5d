/*
 * Draws one card cell in the exchange list: its image, a stat label that depends on the sort, a
 * deck mark and a selected mark. It also wires tap and long press to callbacks from the list view.
 * Set can run again on the same item, so it clears the earlier listeners first. Deck cards are
 * greyed out and get no tap listener, so they can't be selected, but long press still works on
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// 登録しているカード一覧
	/// </summary>
	[RequireComponent(typeof(MaskedImageDeactivator))]
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(LongPress))]
	[RequireComponent(typeof(AsyncTextureLoader))]
	public class CardListViewItem : MonoBehaviour
	{
		[SerializeField] GameObject _partyCardMark;
		[SerializeField] GameObject _selectedMark;
		[SerializeField] RawImage _sortImage;
		[SerializeField] Text _sortParameter;
		[SerializeField] Texture _offensePowerTexture;
		[SerializeField] Texture _defensePowerTexture;
		[SerializeField] Texture _totalPowerTexture;
		[SerializeField] UIColorsManipulator _uiColorsManipulator;
		[SerializeField] RawImage _cardImage;


		AsyncTextureLoader _asyncTextureLoader;
		/// <summary>
		/// Fetched once from the required component on first access and then cached; Button and
		/// LongPress do the same.
		/// </summary>
		AsyncTextureLoader AsyncTextureLoader
		{
			get
			{
				return _asyncTextureLoader ?? (_asyncTextureLoader = GetComponent<AsyncTextureLoader>());
			}
		}

		Button _button;
		Button Button
		{
			get
			{
				return _button ?? (_button = GetComponent<Button>());
			}
		}

		LongPress _longPress;
		LongPress LongPress
		{
			get
			{
				return _longPress ?? (_longPress = GetComponent<LongPress>());
			}
		}

		public void Set(ViewCard viewCard, ViewCards.Collection viewCardsCollection, List<int>deckCardIds, Action<int> onClickedAction, Action<int> onLongPressedAction, bool selected)
		{
			AsyncTextureLoader.RequestedAsset = viewCard.SquareFrameImageAsset;
			// Only the level sort and the three power sorts show a value; the rarity and
			// acquisition-order sorts hide the icon and clear the text.
			switch(viewCardsCollection.SortType)
			{
				case ViewCard.CardSortType.レベル順:
					SetSortImageTexture(null);
					_sortParameter.text = "Lv" + viewCard.UserCard.Level;
					break;
				case ViewCard.CardSortType.体力順:
					SetSortImageTexture(_offensePowerTexture);
					// N0 adds group separators and no decimals, so 12345 shows as 12,345 in an
					// English culture.
					_sortParameter.text = viewCard.DisplayOffensePower.ToString("N0");
					break;
				case ViewCard.CardSortType.知力順:
					SetSortImageTexture(_defensePowerTexture);
					_sortParameter.text = viewCard.DisplayDefensePower.ToString("N0");
					break;
				case ViewCard.CardSortType.創造力順:
					SetSortImageTexture(_totalPowerTexture);
					_sortParameter.text = viewCard.DisplayTotalPower.ToString("N0");
					break;
				case ViewCard.CardSortType.レア度順:
					SetSortImageTexture(null);					
					_sortParameter.text = string.Empty;					
					break;
				case ViewCard.CardSortType.取得順:
					SetSortImageTexture(null);
					_sortParameter.text = string.Empty;
					break;
			}
			// Clears listeners from any earlier Set, so a reused item doesn't fire old callbacks.
			Button.onClick.RemoveAllListeners();
			LongPress.onLongPress.RemoveAllListeners();
			LongPress.onLongPress.AddListener(() => onLongPressedAction(viewCard.UserCard.CardId));
			// Deck cards get no click listener, so they can never be picked for exchange.
			if(deckCardIds.Contains(viewCard.UserCard.CardId)) {
				SetPartyCard(true);
			} else {
				SetPartyCard(false);
				Button.onClick.AddListener(() => onClickedAction(viewCard.UserCard.CardId));
			}
			SetSelectedMark(selected);
		}

		/// <summary>
		/// ソート状態のテクスチャ差し替え
		/// </summary>
		public void SetSortImageTexture(Texture texture)
		{
			// A null texture hides the icon object instead of showing an empty image.
			if(texture == null) {
				_sortImage.texture = null;
				_sortImage.gameObject.SetActive(false);
			} else {
				_sortImage.texture = texture;
				_sortImage.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// パーティカードマークままセット
		/// </summary>
		public void SetPartyCard(bool isParty)
		{
			// Deck cards are tinted grey, and _uiColorsManipulator is turned off while the grey
			// tint applies.
			_partyCardMark.SetActive(isParty);
			if(isParty) {
				_cardImage.color = Color.gray;
			} else {
				_cardImage.color = Color.white;
			}
			_uiColorsManipulator.enabled = !isParty;
		}

		/// <summary>
		/// 選択中ステータスマークをセット
		/// </summary>
		public void SetSelectedMark(bool selected)
		{
			_selectedMark.SetActive(selected);
		}
	}
}
