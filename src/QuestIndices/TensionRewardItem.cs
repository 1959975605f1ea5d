/*
 * Activates the item, then shows a reward content's image, display name and amount text.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.TensionRewardItem")]
	public class TensionRewardItem : MonoBehaviour
	{
		[SerializeField] AsyncImageLoader _contentImage = null;
		[SerializeField] Text _contentNameText = null;
		[SerializeField] Text _contentAmountWithSuffix = null;

		public void Show(ViewContent content)
		{
			this.gameObject.SetActive(true);

			_contentImage.RequestedAsset = content.ImageAsset;
			_contentNameText.text = content.DisplayName;
			_contentAmountWithSuffix.text = content.AmountWithSuffix;
		}
	}
}
