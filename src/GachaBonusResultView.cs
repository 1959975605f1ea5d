/*
 * Lists gacha bonuses by replacing the content's children with one item per bonus, then shows
 * itself and makes its button hide the view.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
	public class GachaBonusResultView : MonoBehaviour
	{
		[SerializeField] private GameObject _itemPrefab;
		[SerializeField] private Transform _content;
		[SerializeField] private Button _button;

		public void Show(List<ViewContent> bonuses)
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed during this
			// loop and every old child is reached.
			for (var i = 0; i < _content.childCount; i++)
			{
				Destroy(_content.GetChild(i).gameObject);
			}
			gameObject.SetActive(true);
			foreach (var bonus in bonuses)
			{
				var obj = Instantiate(_itemPrefab);
				obj.transform.SetParent(_content, false);
				obj.GetComponent<GachaBonusResultItem>().Show(bonus);
			}

			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(Hide);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
