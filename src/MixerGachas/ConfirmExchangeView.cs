/*
 * Fills the exchange confirmation popup from the server preview. It adds one count row per rarity
 * in RareTypeCostMap and a sentence listing the rewards the exchange would earn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using Lorderix.API.MixerGachas;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// 確認ポップアップ
	/// </summary>
	public class ConfirmExchangeView : MonoBehaviour
	{
		[SerializeField] GameObject _itemPrefab;
		[SerializeField] Text _expect;
		[SerializeField] GameObject _exchangeCountView;

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(BeforeExchangeConfirmResponse response)
		{
			foreach(Transform t in _exchangeCountView.transform) {
				Destroy(t.gameObject);
			}

			var list = new List<string>(response.RareTypeCostMap.Count);
			foreach(var rareTypeCost in response.RareTypeCostMap) {
				var gameObject = Instantiate(_itemPrefab);
				gameObject.transform.SetParent(_exchangeCountView.transform, false);
				var exchangeCountViewItem = gameObject.GetComponent<ExchangeCountViewItem>();

				// A rarity with no mixer gacha entry counts as 0; SingleOrDefault throws if two
				// entries share a rarity.
				var mixerGacha = response.MixerGachas.SingleOrDefault(x => x.RareTypeId == (int)rareTypeCost.Key);
				int currentCount = (mixerGacha != null) ? mixerGacha.CurrentAmount : 0;

				// The will-exchange map needs an entry for each rarity in the cost map, or the
				// indexer throws.
				var willExchangeCount = response.RareTypeWillExchangeCountMap[rareTypeCost.Key];
				exchangeCountViewItem.Set(rareTypeCost.Key, rareTypeCost.Value, currentCount, willExchangeCount);

				// 報酬があったら文面に追加
				var rewardCount = (currentCount + willExchangeCount) / rareTypeCost.Value;
				if(rewardCount > 0) {
					list.Add($"{rareTypeCost.Key.ToLabel()}以上カード{rewardCount}枚");
				}
			}

			_expect.text = list.Any() ? $"{string.Join("・", list.ToArray())}を報酬として受け取れます。" : string.Empty;
			gameObject.SetActive(true);
		}

		public void OnClickedCancelButton()
		{
			gameObject.SetActive(false);
		}
	}
}
