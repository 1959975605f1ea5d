/*
 * Fills each card image slot by requesting a card texture asynchronously, using card numbers 1 up
 * to the slot count. The textures arrive through callbacks, and the power labels and button
 * handlers do nothing here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.DeckWindow")]
	public class DeckWindow : MonoBehaviour
	{
		[SerializeField] private RawImage[] _cardImages;
		[SerializeField] private Text _totalPowerLabel;
		[SerializeField] private Text _attackPowerLabel;
		[SerializeField] private Text _defensePowerLabel;

		public void Show()
		{
			for (int i = 0; i < _cardImages.Length; i++)
			{
				// A for loop shares one variable across iterations, so this per-iteration copy
				// makes each async callback write to its own slot.
				var index = i;
				Card.GetRectImageAsset(i + 1, false, false).GetMainAssetAsync<Texture>(texture => {
					_cardImages[index].texture = texture;
				});
			}
		}

		public void OnClickedSkillButton()
		{
		}

		public void OnClickedEditButton()
		{
		}
	}
}
