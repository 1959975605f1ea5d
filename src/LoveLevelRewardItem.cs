/*
 * Fills one reward row. It hands the image asset to the async loader and shows the name with the
 * amount and suffix joined directly, without a separator, followed by the description.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix {
	public class LoveLevelRewardItem : MonoBehaviour
	{
		[SerializeField] private AsyncTextureLoader _itemImage;
		[SerializeField] private Text _title;
		[SerializeField] private Text _info;
		
		public void Show(Lorderix.Structures.ViewContent viewContent)
		{
	
			_itemImage.RequestedAsset = viewContent.ImageAsset;
			_title.text = viewContent.DisplayName + viewContent.AmountWithSuffix;
			_info.text = viewContent.Description;
		}
	}
}
