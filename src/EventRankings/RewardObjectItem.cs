/*
 * Shows one reward row: an icon, a name, and an amount written as "×" and the number. A name
 * containing "]" is broken onto two lines.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventRankings
{
    public class RewardObjectItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _itemIcon;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private GameObject _separator;


        /// <summary>
        /// The name is split right after the first "]". For example, "[Event]Potion" becomes
        /// "[Event]", then a line break, then "Potion". Names without "]" are shown unchanged.
        /// </summary>
        public void Show(string name, int amount, GameKit.Asset imageAsset)
        {
            int index = name.IndexOf("]");
            if (index != -1)
            {
                string head = name.Substring(0, index + 1);
                string tail = name.Substring(index + 1);
                _name.text = head + System.Environment.NewLine + tail;
            }
            else
            {
                _name.text = name;
            }
            _amount.text = "×" + amount.ToString();
            // Assigning the asset hands the icon to the loader, which fetches it.
            _itemIcon.RequestedAsset = imageAsset;
        }

        public void SetSeparator(bool isShow)
        {
            _separator.SetActive(isShow);
        }
    }
}
