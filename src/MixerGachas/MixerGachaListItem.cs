/*
 * Shows one rarity's progress toward a mixer gacha reward, with a hint on how many remain while
 * the amount is below the cost.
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
	public class MixerGachaListItem : MonoBehaviour
	{
		[SerializeField] Text _rarity;
		[SerializeField] Text _condition;
		[SerializeField] Text _description;

		public void Set(RareType rareType, int amount, int costMap)
		{
			_rarity.text = rareType.ToLabel();
			_condition.text = $"{amount}/{costMap}";
			// Example: an amount of 2 and a cost of 5 give a hint of 3 more; at or above the cost
			// the hint is blank.
			if(costMap > amount) {
				_description.text = $"： あと{costMap-amount}枚渡すと{rareType.ToLabel()}以上カード取得！";
			} else {
				_description.text = string.Empty;
			}
		}
	}
}
