/*
 * Fills one item row with an image, name, amount and description; the ViewContent overload maps a
 * content record onto the four-value Set.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestResults
{
    public class ItemListItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncImageLoader _itemImage;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private Text _discription;

        public void Set(GameKit.Asset imageAsset, string itemName, string itemAmount, string itemDescription)
        {
            _itemImage.RequestedAsset = imageAsset;
            _name.text = itemName;
            _amount.text = itemAmount;
            _discription.text = itemDescription;
        }

        public void Set(ViewContent viewContent)
        {
            // AmountWithSuffix is rendered with ToString, so its own formatting decides the amount
            // text.
            Set(viewContent.ImageAsset, viewContent.DisplayName, viewContent.AmountWithSuffix.ToString(), viewContent.Description);
        }
    }
}
