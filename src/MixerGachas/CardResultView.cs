/*
 * Lays out gacha result cards in two rows and sets up the close or next button. Old items are
 * destroyed first. Then each card ID gets a CardResultItem, fed from the parallel lists at the
 * same index.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// カードガチャ結果画面
	/// </summary>
	public class CardResultView : MonoBehaviour
	{
		[SerializeField] GameObject _itemPrefab;
		[SerializeField] Transform _topList;
		[SerializeField] Transform _buttomList;
		[SerializeField] Button _button;
		[SerializeField] Text _buttonText;

		/// <summary>
		/// The top row takes at least this many cards, and the bottom row is shown only when the
		/// count is larger.
		/// </summary>
		const int MinColumnCount = 2;

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(List<int> cardIds, List<int> newCardIds, List<int> albumCardIds, List<bool> specialCards, List<int> limitBrokenCounts, Action onClickedNext = null)
		{
			for(int i = 0; i < _topList.childCount; i++) {
				Destroy(_topList.GetChild(i).gameObject);
			}
			for(int i = 0; i < _buttomList.childCount; i++) {
				Destroy(_buttomList.GetChild(i).gameObject);
			}

			gameObject.SetActive(true);

			var count = cardIds.Count;

			// 表示を偏らせる場合上を下より多く
			var pivot = Mathf.CeilToInt(count / 2.0f);

			_buttomList.gameObject.SetActive(count > MinColumnCount);

			for(int i = 0; i < count; i++) {
				var gameObject = Instantiate(_itemPrefab);
				if(i < pivot || i < MinColumnCount) {
					gameObject.transform.SetParent(_topList, false);
				} else {
					gameObject.transform.SetParent(_buttomList, false);
				}

				var cardResultItem = gameObject.GetComponent<CardResultItem>();
				var cardId = cardIds[i];
				cardResultItem.Show(cardId, newCardIds.Contains(cardId), albumCardIds.Contains(cardId), specialCards[i], limitBrokenCounts[i]);
			}

			_button.onClick.RemoveAllListeners();
			// Hide is always added; when onClickedNext is given, the button also runs it after
			// hiding.
			_button.onClick.AddListener(Hide);

			if(onClickedNext != null) {
				_buttonText.text = "次へ";
				_button.onClick.AddListener(() => onClickedNext());
			} else {
				_buttonText.text = "閉じる";
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
