/*
 * Shows the character list with year filter tabs. Show stores the response's characters, binds the
 * four tabs to year types and applies the All filter. ApplyFilter reuses a pool of list items that
 * only grows: surplus items are hidden, the visible ones go to the ScrollRectDeactivator, and the
 * bar is scrolled back to the top. Clicking a character switches to MypageController's character
 * room for that id.
 */
using Lorderix.API.CharacterRoomIndices;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRoomIndices
{
    public class CharacterListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab = null;

        [SerializeField]
        private ScrollRect _scrollRect = null;

        [SerializeField]
        private ScrollRectDeactivator _scrollRectDeactivator = null;

        // 学年選択フィルター用
        [SerializeField]
        private YearFilterButton _allButton = null;

        [SerializeField]
        private YearFilterButton _firstButton = null;

        [SerializeField]
        private YearFilterButton _secondButton = null;

        [SerializeField]
        private YearFilterButton _thirdButton = null;

        private List<Character> _characters;

        /// <summary>
        /// Maps each year type to its tab. It is rebuilt on every Show and used both to wire clicks
        /// and to mark the selected tab.
        /// </summary>
        private Dictionary<YearType, YearFilterButton> _characterListFilterButtons = new Dictionary<YearType, YearFilterButton>();

        /// <summary>
        /// The pool holds every item instantiated so far; items beyond the current filter count are
        /// deactivated, not destroyed.
        /// </summary>
        private List<CharacterListItem> _listItems = new List<CharacterListItem>();

        public void Show(GetCharactersResponse response)
        {
            _characters = response.Characters;

            // ボタンアクション設定
            _characterListFilterButtons = new Dictionary<YearType, YearFilterButton>() {
                { YearType.All,   _allButton },
                { YearType.First, _firstButton },
                { YearType.Second,_secondButton },
                { YearType.Third, _thirdButton }
            };

            foreach (var pair in _characterListFilterButtons)
            {
                var filterType = pair.Key;
                var characterListFilterButton = pair.Value;

                // YearFilterButton.Show removes earlier listeners, so calling Show again does not
                // stack click handlers.
                characterListFilterButton.Show(() => 
                {
                    OnClickedFilterButton(filterType);
                });
            }

            // デフォルトのフィルターを適用
            ApplyFilter(YearType.All);

            // 選択ボタンの表示
            SetSelectButton(YearType.All);
        }

        private void OnClickedFilterButton(YearType filterType)
        {
            ApplyFilter(filterType);
            SetSelectButton(filterType);
        }

        // キャラクター選択時
        private void OnClickedCharacter(int characterId)
        {
            var parameter = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom, characterId);
            AppApplication.SwitchController<MypageController>(parameter);
        }

        // ボタンの選択状態設定
        private void SetSelectButton(YearType filterType)
        {
            foreach (var pair in _characterListFilterButtons)
            {
                var lvType = pair.Key;
                var lvButton = pair.Value;

                // Only the tab whose key equals filterType is marked selected; the other three are
                // shown unselected.
                lvButton.SelectButton(lvType == filterType);
            }
        }

        // YearTypeによるキャラリストをフィルタリング
        private List<Character> GetFilteredCharacters(YearType filterType)
        {
            switch (filterType)
            { 
                // YearTypeで絞込
                case YearType.First:
                case YearType.Second:
                case YearType.Third:
                // Builds a new list holding only the characters whose YearType matches.
                return _characters
                    .Where(x => x.YearType == filterType)
                    .ToList();

                case YearType.All:
                // All returns the stored list itself rather than a copy.
                return _characters;

                default:
                // Any other value behaves like All.
                return _characters;
            }
        }

        // フィルターを適用して表示
        private void ApplyFilter(YearType filterType)
        {
            var filteredCharacters = GetFilteredCharacters(filterType);

            // 足りなければ生成する
            for(int i = _listItems.Count; i < filteredCharacters.Count; i++)
            {
                var characterItemPrefabInstance = Instantiate(_itemPrefab);
                characterItemPrefabInstance.SetActive(true);
                characterItemPrefabInstance.transform.SetParent(_scrollRect.content.transform, false);
                var item = characterItemPrefabInstance.GetComponent<CharacterListItem>();
                _listItems.Add(item);
            }

            var showingItems = new List<ScrollRectDeactivatorItem>();

            // アクティブの更新
            for (int i = 0; i < _listItems.Count; i++)
            {
                var listItem = _listItems[i];

                if (i < filteredCharacters.Count)
                {
                    listItem.gameObject.SetActive(true);

                    var character = filteredCharacters[i];
                    // The click lambda captures this iteration's local, so each item opens its own
                    // character.
                    var characterId = character.Id;
                    var characterName = character.Name;

                    listItem.Show(
                        character,
                        0,
                        () => OnClickedCharacter(characterId));

                    showingItems.Add(listItem);
                }
                else
                {
                    listItem.gameObject.SetActive(false);
                }
            }

            // Only the visible items are passed, in display order.
            _scrollRectDeactivator.CreateList(showingItems);
            
            // スクロールバーの位置を調整
            var curScrollbar = _scrollRect.verticalScrollbar;
            // Moves the vertical bar to its top end, which is value 1 for a bottom-to-top bar and
            // 0 for any other direction.
            curScrollbar.value = curScrollbar.direction == Scrollbar.Direction.BottomToTop ? 1.0f : 0.0f;
        }
    }
}
