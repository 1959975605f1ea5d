/*
 * Card row shown inside a scroll list: Set fills it for one card, sort type and party state, and
 * SetSelect toggles the selection icon. The row's texture is loaded only between Activate and
 * Deactivate, which the scroll deactivator calls as rows enter and leave view. Button, LongPress
 * and AsyncTextureLoader are fetched once on first use and cached.
 */
using System;
using GameKit;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Cards
{
	[RequireComponent(typeof(Button), typeof(AsyncTextureLoader))]
	public class CardListItem : ScrollRectDeactivatorItem
	{
		[SerializeField]
		private Image _selectedIcon = null;
		
		[SerializeField]
		private GameObject _partyCardMark = null;
		
		[SerializeField]
		private Text _sortParameter = null;

		[SerializeField]
		private UIColorsManipulator _uiColorManipulator = null;
		
		[SerializeField]
		private RawImage _partyCardImage = null;
		
		private AsyncTextureLoader _asyncTextureLoader = null;

		private AsyncTextureLoader AsyncTextureLoader => _asyncTextureLoader ?? (_asyncTextureLoader = GetComponent<AsyncTextureLoader>());

		private Button _button;

		public Button Button => _button ?? (_button = GetComponent<Button>());

		private LongPress _longPress;

		private LongPress LongPress => _longPress ?? (_longPress = GetComponent<LongPress>());
		
		private Asset _imageAsset;
		
		public void Set(ViewCard card, ViewCard.CardSortType sortType, bool isUsedDeck, System.Action onCickedCallback, System.Action onLongPressedItem)
		{
			// Only the asset is stored here; loading waits until Activate.
			_imageAsset = Card.GetSquareFrameImageAsset(card.UserCard.CardId, card.Evolved, card.UserCard.Special);

			// Shows the value behind the current sort; sort types not listed leave the text
			// unchanged from the previous Set.
			switch (sortType)
			{
				case ViewCard.CardSortType.レベル順:
					_sortParameter.text = $"Lv{card.UserCard.Level}";
					break;
				case ViewCard.CardSortType.体力順:
					_sortParameter.text = card.DisplayOffensePower.ToString("N0");
					break;
				case ViewCard.CardSortType.知力順:
					_sortParameter.text = card.DisplayDefensePower.ToString("N0");
					break;
				case ViewCard.CardSortType.創造力順:
					_sortParameter.text = card.DisplayTotalPower.ToString("N0");
					break;
				case ViewCard.CardSortType.レア度順:
				case ViewCard.CardSortType.取得順:
					_sortParameter.text = string.Empty;
					break;
			}

			// Rows are reused across refreshes, so old callbacks must go before new ones are
			// added.
			Button.onClick.RemoveAllListeners();
			LongPress.onLongPress.RemoveAllListeners();
			
			LongPress.onLongPress.AddListener(() => onLongPressedItem());
			
			// Party cards keep the long press but get no click listener, so they cannot be
			// selected.
			if (isUsedDeck)
			{
				SetPartyCard(true);
			}
			else
			{
				SetPartyCard(false);
				Button.onClick.AddListener(() => onCickedCallback());
			}
		}
		
		public void SetSelect(bool selected)
		{
			_selectedIcon.gameObject.SetActive(selected);
		}

		private void SetPartyCard(bool isParty)
		{
			_partyCardMark.SetActive(isParty);

			if (isParty)
			{
				_partyCardImage.color = Color.gray;
			}
			else
			{
				_partyCardImage.color = Color.white;
			}

			// The colour manipulator is disabled for party cards while the image colour is gray.
			_uiColorManipulator.enabled = !isParty;
		}

		public override void Activate()
		{
			AsyncTextureLoader.RequestedAsset = _imageAsset;
			
			AsyncTextureLoader.enabled = true;
		}
		
		public override void Deactivate()
		{
			// The loader is disabled only once it holds a loaded image.
			if (AsyncTextureLoader.ImageAsset != null)
			{
				AsyncTextureLoader.enabled = false;
			}
		}
	}
}
