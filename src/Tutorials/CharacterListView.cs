/*
 * Character picker for the tutorial, with filter buttons by year. Show stores the characters and
 * the profile view, maps each YearType to its button, and starts with All selected. Filtering
 * reuses a pool of list items that only grows: new items are made only when a filter needs more
 * than exist, extra items are hidden, and the visible items are rebound to the filtered characters
 * and passed to the scroll deactivator. Tapping a character fetches its profile from the server
 * and shows it in the profile view.
 */
using Lorderix.API.CharacterRooms;
using Lorderix.API.CharacterRoomIndices;
using Lorderix.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Tutorials
{
    /// <summary>
    /// チュートリアル-キャラクター選択-一覧
    /// </summary>
    public class CharacterListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private ScrollRectDeactivator _scrollRectDeactivator;
        [SerializeField]
        private YearFilterButton _allButton;
        [SerializeField]
        private YearFilterButton _firstButton;
        [SerializeField]
        private YearFilterButton _secondButton;
        [SerializeField]
        private YearFilterButton _thirdButton;
        private Dictionary<YearType, YearFilterButton> _characterListFilterButtons = new Dictionary<YearType, YearFilterButton>();
        private ProfileView _profileView;
        private List<Character> _characters;
        private List<CharacterListItem> _listItems = new List<CharacterListItem>();

        public void Show(GetCharactersResponse response,
                         ProfileView profileView)
        {
            _profileView = profileView;
            _characters = response.Characters;
            // Rebuilt on every Show, so SetSelectButton always goes through these four entries.
            _characterListFilterButtons = new Dictionary<YearType, YearFilterButton>{
                { YearType.All, _allButton },
                { YearType.First, _firstButton },
                { YearType.Second, _secondButton },
                { YearType.Third, _thirdButton }
            };

            foreach (var buttonItem in _characterListFilterButtons)
            {
                // Each closure captures its own copy of the key, so each button filters by its own
                // year.
                var yearTypeValue = buttonItem.Key;
                var filterButton = buttonItem.Value;
                filterButton.Show(() =>
                {
                    OnClickedFilterButton(yearTypeValue);
                });
            }

            ApplyFilter(YearType.All);
            SetSelectButton(YearType.All);
        }

        private void OnClickedFilterButton(YearType filterType)
        {
            ApplyFilter(filterType);
            SetSelectButton(filterType);
        }

        private void OnClickedCharacter(Character character)
        {
            var request = new GetCharacterProfileRequest(character.Id);
            AppSceneController.CommunicateServer<GetCharacterProfileResponse>(request, response =>
            {
                _profileView.Show(character, response.CharacterProfile, response.CharacterClassGroup, response.CharacterClubGroup, response.CharacterCommitteeGroup);
            });
        }

        private void SetSelectButton(YearType filterType)
        {
            foreach (var item in _characterListFilterButtons)
            {
                item.Value.SelectButton(item.Key == filterType);
            }
        }

        private List<Character> GetFilteredCharacters(YearType filterType)
        {
            switch (filterType)
            {
                case YearType.First:
                case YearType.Second:
                case YearType.Third:
                    // Single-year filters return a new list, while All and any other value return
                    // the stored list itself.
                    return _characters.Where(a => a.YearType == filterType).ToList();
                case YearType.All:
                    return _characters;
                default:
                    return _characters;
            }
        }

        private void ApplyFilter(YearType filterType)
        {
            var filteredCharacters = GetFilteredCharacters(filterType);

            // Only the shortfall is created. With 10 items pooled and 12 characters after
            // filtering, 2 more are made; with 3 characters, none are made.
            for (var i = _listItems.Count; i < filteredCharacters.Count; i++)
            {
                var go = Instantiate(_itemPrefab);
                go.SetActive(true);
                go.transform.SetParent(_scrollRect.content.transform, false);
                var item = go.GetComponent<CharacterListItem>();
                _listItems.Add(item);
            }

            var scrollRectItems = new List<ScrollRectDeactivatorItem>();
            for (var i = 0; i < _listItems.Count; i++)
            {
                var item = _listItems[i];
                // Items beyond the filtered count are hidden rather than destroyed and are left
                // out of the deactivator list. For example, a pool of 10 filtered down to 3 shows
                // 3 items and hides 7.
                if (i < filteredCharacters.Count)
                {
                    item.gameObject.SetActive(true);
                    // Declared inside the loop so each click handler keeps its own character.
                    var _character = filteredCharacters[i];
                    item.Show(_character, () =>
                    {
                        OnClickedCharacter(_character);
                    });
                    scrollRectItems.Add(item);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            _scrollRectDeactivator.CreateList(scrollRectItems);
            var scrollbar = _scrollRect.verticalScrollbar;
            // Resets the scroll to the top: a bottom-to-top scrollbar is at the top when its value
            // is 1, and other directions use 0.
            scrollbar.value = scrollbar.direction != Scrollbar.Direction.BottomToTop ? 0 : 1;
        }
    }
}
