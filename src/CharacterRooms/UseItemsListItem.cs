/*
 * One slot in the gift item picker. Set loads the item's frame image through the
 * AsyncTextureLoader and shows the owned amount. SetSelected toggles the highlight object and
 * tints the image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRooms
{
    [RequireComponent(typeof(AsyncTextureLoader))]
    public class UseItemsListItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selected = null;

        [SerializeField]
        private Text _amount = null;

        [SerializeField]
        private RawImage _rawImage = null;

        [SerializeField]
        private Color _selectedColor;

        private AsyncTextureLoader _asyncTextureLoader;
        /// <summary>
        /// Looked up on first use and then cached; RequireComponent ensures the loader is on the
        /// same object.
        /// </summary>
        private AsyncTextureLoader AsyncTextureLoader
        {
            get
            {
                if (_asyncTextureLoader == null)
                {
                    _asyncTextureLoader = GetComponent<AsyncTextureLoader>();
                }
                return _asyncTextureLoader;
            }
        }

        public void SetSelected(bool selected)
        {
            _selected.SetActive(selected);
            // When unselected, the tint goes back to white, which leaves the texture's own colors.
            _rawImage.color = selected ? _selectedColor : Color.white;
        }

        public void Set(Item item, UserItem userItem)
        {
            AsyncTextureLoader.RequestedAsset = item.FrameImageAsset;

            // A null userItem counts as none owned and shows ×0.
            if(userItem != null)
            {
                _amount.text = "×" + userItem.Amount.ToString();
            }
            else
            {
                _amount.text = "×0";
            }
        }
    }
}
