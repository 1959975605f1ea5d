/*
 * Lists each rarity from the response with its current amount and cost. Items are added in Show
 * and destroyed in OnDisable, so each opening after a hide starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

using Lorderix.API.MixerGachas;
using Lorderix.Cards;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// カードガチャ交換可能ビュー
	/// </summary>
	public class MixerGachaListView : MonoBehaviour
	{
		[SerializeField] GameObject _itemPrefab;
		[SerializeField] VerticalLayoutGroup _mixerGachasArea;

		public void Show(GetMixerGachasResponse response)
		{
			foreach(var pair in response.RareTypeCostMap) {
				var gameObject = Instantiate(_itemPrefab);
				gameObject.transform.SetParent(_mixerGachasArea.transform, false);
				var mixerGachaListItem = gameObject.GetComponent<MixerGachaListItem>();

				// Find returns null when no gacha matches the rarity, which gives an amount of 0.
				var mixerGacha = response.MixerGachas.Find(a => a.RareType == pair.Key);
				int amount = mixerGacha == null ? 0 : mixerGacha.CurrentAmount;

				mixerGachaListItem.Set(pair.Key, amount, pair.Value);
			}

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Show never clears the area itself, so this cleanup relies on the view being disabled
		/// between shows.
		/// </summary>
		void OnDisable()
		{
			foreach(Transform t in _mixerGachasArea.transform) {
				Destroy(t.gameObject);
			}
		}

		public void OnClickedCancelButton()
		{
			gameObject.SetActive(false);
		}
	}
}
