/*
 * Fills one reward row with the content's image, display name and amount text, and activates the
 * row.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissions
{
    public class RewardContentItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _contentImage;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _amountText;

        public void Show(ViewContent content)
        {
            gameObject.SetActive(true);
            _contentImage.RequestedAsset = content.ImageAsset;
            _nameText.text = content.DisplayName;
            _amountText.text = content.AmountWithSuffix;
        }
    }
}
