/*
 * Shows one rarity row in the confirmation popup: the total after exchange over the cost, plus the
 * added amount when there is one.
 */
using UnityEngine;
using UnityEngine.UI;

using Lorderix.API.MixerGachas;
using Lorderix.Cards;

namespace Lorderix.MixerGachas
{
	/// <summary>
	/// 確認ポップアップ
	/// </summary>
	public class ExchangeCountViewItem : MonoBehaviour
	{
		[SerializeField] Text _rarity;
		[SerializeField] Text _value;
		[SerializeField] Text _increaseValue;

		/// <summary>
		/// 表示
		/// </summary>
		public void Set(RareType type, int exchangeCost, int currentCount, int willExchangeCount)
		{
			_rarity.text = type.ToLabel();
			// Example: 3 owned, 4 incoming and a cost of 5 show 7/5 and (+4).
			_value.text = $"{currentCount+willExchangeCount}/{exchangeCost}";
			if(willExchangeCount > 0) {
				_increaseValue.text = $"(+{willExchangeCount})";
			} else {
				_increaseValue.text = string.Empty;
			}
		}
	}
}
