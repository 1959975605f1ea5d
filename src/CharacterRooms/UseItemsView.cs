/*
 * A picker for giving an item to a character. Show takes a map of items to the user's holdings,
 * fills the fixed slots and clears the selection. OnClickedItemButton moves the highlight and
 * enables the gift button only when love is below max and the user owns at least one of the item.
 * The gift button sends a UseItemRequest; on response, the view hides and passes the results to
 * onGifted once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.CharacterRooms;

namespace Lorderix.CharacterRooms
{
    public class UseItemsView : MonoBehaviour
    {
        [SerializeField]
        private Text _itemName = null;

        [SerializeField]
        private Text _itemDescription = null;

        [SerializeField]
        private UseItemsListItem[] _itemImageObjects = null;

        [SerializeField]
        private GameObject _window = null;

        [SerializeField]
        private Button _giftButton = null;

        /// <summary>
        /// An index into both _items and _itemImageObjects; null means nothing is chosen, and
        /// CurrentItem then returns null.
        /// </summary>
        private int? _currentItemIndex;
        public Item CurrentItem
        {
            get
            {
                if (_currentItemIndex != null)
                {
                    return _items[(int)_currentItemIndex];
                }

                return null;
            }
        }

        private Item[] _items;
        private Dictionary<Item, UserItem> _userItemMap;
        private bool _loveIsMax = false;
        private int _characterId;
        private Action<UserCharacter, CharacterRoomMessage, UserModification> _onGifted;

        public void Show(
            Dictionary<Item, UserItem> items, 
            bool loveIsMax, 
            int characterId,
            Action<UserCharacter, CharacterRoomMessage, UserModification> onGifted)
        {
            // Keys are copied in the same enumeration order the loop below uses to fill slots, so
            // slot i shows _items[i].
            _items = items.Keys.ToArray();
            _userItemMap = items;
            _loveIsMax = loveIsMax;
            _characterId = characterId;
            _onGifted = onGifted;

            _currentItemIndex = null;
            _giftButton.interactable = false;
            _itemName.text = string.Empty;
            _itemDescription.text = string.Empty;

            var i = 0;
            foreach(var item in items)
            {
                // Items beyond the number of slots are not shown.
                if(i >= _itemImageObjects.Length)
                {
                    break;
                }

                _itemImageObjects[i].Set(item.Key, item.Value);
                _itemImageObjects[i].SetSelected(false);
                i++;
            }

            Refresh();

            _giftButton.onClick.RemoveAllListeners();
            _giftButton.onClick.AddListener(() => 
            {
                // The item is looked up at click time, and the button only becomes interactable
                // after a selection.
                OnClickedGiftButton(items[CurrentItem]);
            });

            _window.SetActive(true);
            gameObject.SetActive(true);
        }

        private void OnClickedGiftButton(UserItem useItem)
        {
            // No request is sent when love is at max, the holding is null, or the amount is not
            // positive.
            if (_loveIsMax)
            {
                return;
            }

            if(useItem == null)
            {
                return;
            }

            // 0で登録しておいてやらないバグがあるので
            if(useItem.Amount <= 0)
            {
                return;
            }

            var request = new UseItemRequest(_characterId, useItem.ItemId);
            // The view stays open until the server responds.
            AppSceneController.CommunicateServer<UseItemResponse>(request, response => 
            {
                gameObject.SetActive(false);

                if (_onGifted != null)
                {
                    _onGifted(response.UserCharacter, response.Message, response.UserModification);
                    // The callback is cleared after it runs, so it fires only once until Show sets
                    // a new one.
                    _onGifted = null;
                }
            });
        }

        private void Refresh()
        {
            if (_currentItemIndex != null)
            {
                _itemName.text = _items[(int)_currentItemIndex].Name;
                _itemDescription.text = _items[(int)_currentItemIndex].Description;
            }
            else
            {
                _itemName.text = string.Empty;
                _itemDescription.text = string.Empty;
            }
        }

        public void OnClickedCancelButton()
        {
            gameObject.SetActive(false);
        }

        public void OnClickedItemButton(int index)
        {
            // Reselecting the current slot does nothing. Comparing an int with a null int? gives
            // false, so the first pick always proceeds.
            if (index == _currentItemIndex)
            {
                return;
            }

            if (_currentItemIndex != null)
            {
                _itemImageObjects[(int)_currentItemIndex].SetSelected(false);
            }
            _itemImageObjects[index].SetSelected(true);
            _currentItemIndex = index;

            // テンションMAX時は贈れない
            UserItem itemAmount;
            // For example, an item owned ×2 with love below max enables the button; ×0, a null
            // holding or max love disables it.
            if (!_loveIsMax && _userItemMap.TryGetValue(CurrentItem, out itemAmount))
            {
                _giftButton.interactable = itemAmount != null && itemAmount.Amount > 0;
            }
            else
            {
                _giftButton.interactable = false;
            }

            Refresh();
        }
    }
}
