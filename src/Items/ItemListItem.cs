/*
 * Fills one inventory row from an item definition and the user's holding. It sets the image, name,
 * localized count and description, plus the remaining time when the holding expires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Items
{
    public class ItemListItem : MonoBehaviour
    {
        [SerializeField]
        AsyncImageLoader _itemImage;

        [SerializeField]
        Text _name;

        [SerializeField]
        Text _amount;

        [SerializeField]
        Text _discription;

        [SerializeField]
        Text _expireAt;
        public void Set(Item item, UserItem userItem)
        {
            _itemImage.RequestedAsset = item.FrameImageAsset;
            _name.text = item.Name;
            _amount.text = userItem.Amount.ToString() + global::Localization.Get("ItemCount");
            _discription.text = item.Description;

            if (userItem.HasExpireAt)
            {
                // Measured from local now, so an already expired item gives a negative span.
                var remaining = userItem.ExpireAt - DateTime.Now;
                _expireAt.text = global::Localization.Get("Item.ExpireAt") + remaining.LocalizedApproximateTimeSpan();
                // With an expiry line the description is top-aligned; without one it is centred
                // vertically.
                _discription.alignment = TextAnchor.UpperLeft;
            }
            else
            {
                _expireAt.text = string.Empty;
                _discription.alignment = TextAnchor.MiddleLeft;
            }
        }
    }
}
