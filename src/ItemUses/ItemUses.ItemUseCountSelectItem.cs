/*
 * One selectable amount in a count picker: it shows the amount with a localized suffix in both its
 * normal and selected labels, reports that amount when clicked, and swaps between two backgrounds
 * for the selected state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.ItemUses
{
	public class ItemUseCountSelectItem : MonoBehaviour
	{
		[SerializeField] private Text _count;
		[SerializeField] private Text _selectedCount;
		[SerializeField] private Image _background;
		[SerializeField] private Image _selectedBackground;
		[SerializeField] private Button _button;

		public void Show(int amount, Action<int> onClickedCallback)
		{
			_count.text = amount + Localization.Get("ItemCountSuffix");
			_selectedCount.text = _count.text;
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() => { onClickedCallback(amount); });

			gameObject.SetActive(true);
		}

		public void SetCurrent(bool current)
		{
			_background.gameObject.SetActive(!current);
			_selectedBackground.gameObject.SetActive(current);
		}
	}
}
