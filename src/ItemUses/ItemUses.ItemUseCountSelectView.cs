/*
 * Lets the player choose how many of an item, or how much credit, to use before submitting.
 * ShowItem offers every count from 1 to a maximum and ShowCredit offers a given list of amounts;
 * both rebuild the picker, record the owned amount, set a default choice and hide the list view
 * while this view is open. Picking an amount updates the after-use preview and the highlight,
 * cancel brings back the list view, and use passes the chosen amount to the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.ItemUses
{
	public class ItemUseCountSelectView : MonoBehaviour
	{
		[SerializeField] private ItemUseListView _itemUseListView;
		[SerializeField] private GameObject _itemListItemPrefab;
		[SerializeField] private ScrollRect _scrollRect;
		[SerializeField] private AsyncImageLoader _itemImage;
		[SerializeField] private Text _name;
		[SerializeField] private Text _beforeAmount;
		[SerializeField] private Text _afterUseAmount;
		[SerializeField] private Text _description;
		private int _expectingUseAmount;
		private int _ownAmount;
		private Action _onSubmitted;
		/// <summary>
		/// Maps each offered amount to its picker row so Refresh can highlight the row whose key
		/// equals the chosen amount; Add throws on a duplicate amount.
		/// </summary>
		private readonly Dictionary<int, ItemUseCountSelectItem> _useAmountItemMap = new Dictionary<int, ItemUseCountSelectItem>();

		public void ShowItem(Item item, int ownAmount, int usableCountMax, Action<int> onSubmittedCallback)
		{
			foreach (Transform child in _scrollRect.content)
			{
				Destroy(child.gameObject);
			}
			_useAmountItemMap.Clear();
			// The default choice is 1; if usableCountMax is below 1, no rows are created and none
			// is highlighted.
			_expectingUseAmount = 1;
			_ownAmount = ownAmount;

			_itemImage.RequestedAsset = item.FrameImageAsset;
			_description.text = item.Description;
			_name.text = item.Name;
			_beforeAmount.text = _ownAmount + Localization.Get("ItemCountSuffix");
			
			for(var i = 1; i <= usableCountMax; i++ )
			{
				var work = Instantiate(_itemListItemPrefab);
				var listItem = work.GetComponent<ItemUseCountSelectItem>();
				listItem.Show(i, OnClickedListItemButton);
				listItem.transform.SetParent(_scrollRect.content, false);
				_useAmountItemMap.Add(i, listItem);
			}

			// The lambda reads the field when it is invoked, so the callback receives the amount
			// chosen last, not the one set here.
			_onSubmitted = () => { onSubmittedCallback(_expectingUseAmount); };

			Refresh();
			gameObject.SetActive(true);
			_itemUseListView.gameObject.SetActive(false);
		}
        
		public void ShowCredit(int ownAmount, List<int> usableAmounts, string creditDescription, Action<int> onSubmittedCallback)
		{
			foreach (Transform child in _scrollRect.content)
			{
				Destroy(child.gameObject);
			}
			_useAmountItemMap.Clear();
			// Starts on the smallest offered amount; Min throws if usableAmounts is empty.
			_expectingUseAmount = usableAmounts.Min();
			_ownAmount = ownAmount;

			_itemImage.RequestedAsset = Coin.GetFrameImageAsset;
			_description.text = creditDescription;
			_name.text = "キミサキダイヤ";
			_beforeAmount.text = _ownAmount + Localization.Get("ItemCountSuffix");
			foreach (var amount in usableAmounts)
			{
				var work = Instantiate(_itemListItemPrefab);
				var listItem = work.GetComponent<ItemUseCountSelectItem>();
				listItem.Show(amount, OnClickedListItemButton);
				listItem.transform.SetParent(_scrollRect.content, false);
				_useAmountItemMap.Add(amount, listItem);
			}

			_onSubmitted = () => { onSubmittedCallback(_expectingUseAmount); };

			Refresh();
			gameObject.SetActive(true);
			_itemUseListView.gameObject.SetActive(false);
		}

		private void Refresh()
		{
			// Preview of what remains: owning 10 and choosing 3 shows 7 plus the suffix.
			_afterUseAmount.text = (_ownAmount - _expectingUseAmount) + Localization.Get("ItemCountSuffix");
			foreach (var item in _useAmountItemMap)
			{
				item.Value.SetCurrent(item.Key == _expectingUseAmount);
			}
		}

		public void OnClickedCancelButton()
		{
			_itemUseListView.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		public void OnClickedUseItemButton()
		{
			// Set by whichever Show ran last, so ShowItem or ShowCredit must run before this
			// button is used.
			_onSubmitted();
		}

		private void OnClickedListItemButton(int count)
		{
			_expectingUseAmount = count;
			Refresh();
		}
	}
}
