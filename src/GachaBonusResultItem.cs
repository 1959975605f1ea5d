/*
 * Shows one gacha bonus row by copying a ViewContent's image asset, display name, description and
 * amount-with-suffix text into the row's loader and labels.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
	public class GachaBonusResultItem : MonoBehaviour
	{
		[SerializeField] private AsyncTextureLoader _itemImage;
		[SerializeField] private Text _title;
		[SerializeField] private Text _info;
		[SerializeField] private Text _count;

		public void Show(ViewContent viewContent)
		{
			_itemImage.RequestedAsset = viewContent.ImageAsset;
			_title.text = viewContent.DisplayName;
			_info.text = viewContent.Description;
			_count.text = viewContent.AmountWithSuffix.ToString();
		}
	}
}
