/*
 * Shows one character's small image and a caption chosen by the caller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.StageCharacterItem")]
	public class StageCharacterItem : MonoBehaviour
	{
		[SerializeField] AsyncTextureLoader _characterImage = null;
		[SerializeField] Text _characterText = null;

		public void Show(int characterId, string text)
		{
			_characterImage.RequestedAsset = Character.GetSmallImageAsset(characterId);
			_characterText.text = text;
		}
	}
}
