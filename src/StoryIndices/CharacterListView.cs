/*
 * Shows characters filtered by year using a pool of reusable items. initialize must run before
 * Show, because it stores the full list and the click callback. Show grows the pool as needed but
 * never shrinks it: surplus items are deactivated, and only the active ones go to the
 * ScrollRectDeactivator. ChangeYearTypeButton only updates the stored year and the tab highlights,
 * so a caller must call Show to refilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class CharacterListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private ScrollRect _characterList;

        [SerializeField]
        private ScrollRectDeactivator _scrollRectDeactivator;

        [SerializeField]
        private GameObject[] _onTabObjects;

        [SerializeField]
        private Text _unlockSubStoryItemAmountText;

        public bool Loaded { get; private set; }

        private List<Character> _allCharacters;

        private Action<Character> _onClickedCallback;

        private List<CharacterListViewItem> _items = new List<CharacterListViewItem>();

        private YearType _currentYearType;

        /// <summary>
        /// Resets the year to All without touching the tab highlights.
        /// </summary>
        public void initialize(GetCharactersResponse response, UserItem unlockSubStoryUserItem, Action<Character> onClickedCallback)
        {
            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            this._allCharacters = response.Characters;
            this._onClickedCallback = onClickedCallback;
            this._currentYearType = YearType.All;
        }

        /// <summary>
        /// First, Second and Third produce a new filtered list; All returns the stored list itself.
        /// </summary>
        List<Character> GetFilteredCharacters(YearType filterType)
        {
            switch (filterType)
            {
                case YearType.First:
                case YearType.Second:
                case YearType.Third:
                    return this._allCharacters.Where(a => a.YearType == filterType).ToList();

                case YearType.All:
                    return this._allCharacters;

                default:
                    // 上記以外はないのでハンドルしない
                    return this._allCharacters;
            }
        }

        public void Show(YearType yearType)
        {
            this.Loaded = true;

            var characters = this.GetFilteredCharacters(yearType);

            this.ResetListPosition();

            // Example: pool 10, 14 characters gives 4 new items. A later Show with 6 characters
            // activates 6 and hides 8.
            for (int i = this._items.Count; i < characters.Count; i++)
            {
                var obj = Instantiate(this._itemPrefab);
                obj.transform.SetParent(this._characterList.content, false);
                CharacterListViewItem item = obj.GetComponent<CharacterListViewItem>();
                this._items.Add(item);
            }

            var deactivatorItems = new List<ScrollRectDeactivatorItem>();
            for (int i = 0; i < this._items.Count; i++)
            {
                if (i < characters.Count)
                {
                    this._items[i].gameObject.SetActive(true);
                    var character = characters[i];
                    // character is local to each iteration, so every closure gets its own. The
                    // callback is read from the field at click time.
                    this._items[i].Show(character, () => this._onClickedCallback(character));

                    deactivatorItems.Add(this._items[i]);
                }
                else
                {
                    this._items[i].gameObject.SetActive(false);
                }
            }

            // Only the active items are passed, in display order.
            this._scrollRectDeactivator.CreateList(deactivatorItems);
        }

        public void UpdateView(UserItem unlockSubStoryUserItem)
        {
            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
        }

        void ResetListPosition()
        {
            this._characterList.verticalNormalizedPosition = this._characterList.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop ? 1 : 0;
        }

        public void ChangeYearTypeButton(YearType yearType)
        {
            // Picking the already-selected year does nothing.
            if (yearType == this._currentYearType)
            {
                return;
            }

            this._currentYearType = yearType;

            // Maps tab object index to year: 0 All, 1 First, 2 Second, 3 Third. _onTabObjects must
            // have no more than four entries, or indexing this array throws.
            var tmepArray = new YearType[]
            {
                YearType.All,
                YearType.First,
                YearType.Second,
                YearType.Third
            };

            for (int i = 0; i < _onTabObjects.Length; i++)
            {
                _onTabObjects[i].SetActive(this._currentYearType == tmepArray[i]);
            }

        }
    }
}
