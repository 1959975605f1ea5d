/*
 * Builds the sort and filter controls for a card collection. Show instantiates one toggle for each
 * allowed sort type and for each year and rarity value. It turns on the toggles that match the
 * collection's current settings and wires each toggle to a handler that writes into the
 * collection's TemporarySortStatus. Deactivating the object destroys the generated toggles, so the
 * next Show starts from empty groups instead of stacking duplicates.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Lorderix.Cards;
using static Lorderix.Structures.ViewCard;

namespace Lorderix.CardSorts
{
    public class CardSortView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _sortTogglePrefab = null;

        [SerializeField]
        private GameObject _filterTogglePrefab = null;

        [SerializeField]
        private ToggleGroup _sortToggleGroup = null;

        [SerializeField]
        private GridLayoutGroup _sortGroup = null;

        [SerializeField]
        private GridLayoutGroup _yearTypeGroup = null;

        [SerializeField]
        private GridLayoutGroup _rareTypeGroup = null;

        private Lorderix.ViewCards.Collection _viewCardsCollection;

        public void Show(Lorderix.ViewCards.Collection viewCardsCollection)
        {
            _viewCardsCollection = viewCardsCollection;

            // ソートボタンを生成
            foreach (CardSortType sortType in System.Enum.GetValues(typeof(CardSortType)))
            {
                // Only the six sort types accepted by IsValidSortType get a toggle; any other enum
                // value is skipped.
                if (!IsValidSortType(sortType)) continue;

                // sortTypeを確定させておかないと、選択した以降が直接ついてきてしまう。
                var _sortType = sortType;

                var go = Object.Instantiate(_sortTogglePrefab);
                var _sortToggle = go.GetComponent<Toggle>();
                // The toggle joins the group before isOn is set, which keeps at most one sort
                // toggle on.
                _sortToggle.group = _sortToggleGroup;
                _sortToggle.onValueChanged.AddListener((System.Boolean enable) =>
                {
                    OnChangedSortToggle(_sortType, enable);
                });

                // The initial selection comes from the collection's SortType, not from
                // TemporarySortStatus.SortType.
                var cardSortType = this._viewCardsCollection.SortType;

                if (_sortType == cardSortType)
                {
                    // The listener is already attached, so turning the toggle on here also fires
                    // OnChangedSortToggle and writes this type into TemporarySortStatus.
                    _sortToggle.isOn = true;
                }

                // Passing true includes inactive children, so every Text under the prefab shows
                // the enum name.
                var sortTypeNames = go.GetComponentsInChildren<Text>(true);
                sortTypeNames.ToList().ForEach(text =>
                {
                    text.text = _sortType.ToString();
                });

                // Passing false keeps the prefab's local layout values instead of its world
                // position, so the grid can place it.
                go.transform.SetParent(_sortGroup.transform, false);
            }

            // 学年のフィルター
            foreach (YearType t in System.Enum.GetValues(typeof(YearType)))
            {
                var _yearType = t;

                // Enemy is never offered as a year filter.
                if(t == YearType.Enemy)
                {
                    continue;
                }

                // Year and rarity toggles get no ToggleGroup, so any number of them can be on at
                // once.
                var yearTypeToggleGo = Object.Instantiate(_filterTogglePrefab);
                var yearTypeToggle = yearTypeToggleGo.GetComponent<Toggle>();
                yearTypeToggle.onValueChanged.AddListener((System.Boolean enable) =>
                {
                    OnChangedYearTypeFilterToggle(_yearType, enable);
                });

                if (_viewCardsCollection.FilterYearTypes.Contains(_yearType))
                {
                    // As with the sort toggle, setting isOn fires the handler, so each
                    // pre-selected year is added to TemporarySortStatus.FilterYearTypes.
                    yearTypeToggle.isOn = true;
                }

                var yearTypeNames = yearTypeToggleGo.GetComponentsInChildren<Text>(true);
                yearTypeNames.ToList().ForEach(text =>
                {
                    // Filter labels use ToLabel, while sort toggles show the raw enum name.
                    text.text = _yearType.ToLabel();
                });

                yearTypeToggleGo.transform.SetParent(_yearTypeGroup.transform, false);
            }

            // レアリティのフィルター
            foreach (RareType t in System.Enum.GetValues(typeof(RareType)))
            {
                // Unlike years, every RareType value gets a toggle.
                var _rareType = t;

                var rareTypeToggleGo = Object.Instantiate(_filterTogglePrefab);
                var rareTypeToggle = rareTypeToggleGo.GetComponent<Toggle>();
                rareTypeToggle.onValueChanged.AddListener((System.Boolean enable) =>
                {
                    OnChangedRareTypeFilterToggle(_rareType, enable);
                });

                if (_viewCardsCollection.FilterRareTypes.Contains(_rareType))
                {
                    rareTypeToggle.isOn = true;
                }

                var rareTypeNames = rareTypeToggleGo.GetComponentsInChildren<Text>(true);
                rareTypeNames.ToList().ForEach(text =>
                {
                    text.text = _rareType.ToLabel();
                });

                rareTypeToggleGo.transform.SetParent(_rareTypeGroup.transform, false);
            }

            // The view is activated last, so it appears with all toggles already built.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns true for exactly the six sort types listed and false for every other value.
        /// </summary>
        public bool IsValidSortType(CardSortType sortType)
        {
            switch (sortType)
            {
                case CardSortType.レア度順:
                    return true;

                case CardSortType.レベル順:
                    return true;

                case CardSortType.体力順:
                    return true;

                case CardSortType.知力順:
                    return true;

                case CardSortType.創造力順:
                    return true;

                case CardSortType.取得順:
                    return true;

                default:
                    return false;
            }
        }

        public void OnChangedSortToggle(CardSortType value, System.Boolean enable)
        {
            // Turning a toggle off is ignored; within the group, the toggle that turns on sets the
            // new type.
            if (enable)
            {
                _viewCardsCollection.TemporarySortStatus.SortType = value;
            }
        }

        public void OnChangedYearTypeFilterToggle(YearType yearType, System.Boolean enable)
        {
            if (enable)
            {
                // Enabling adds the year and disabling removes it, so the temporary filter follows
                // the toggles that are on.
                _viewCardsCollection.TemporarySortStatus.FilterYearTypes.Add(yearType);
            }
            else
            {
                _viewCardsCollection.TemporarySortStatus.FilterYearTypes.Remove(yearType);
            }
        }
 
        public void OnChangedRareTypeFilterToggle(RareType rareType, System.Boolean enable)
        {
            if (enable)
            {
                // Same add and remove pattern as the year filter, applied to rarities.
                _viewCardsCollection.TemporarySortStatus.FilterRareTypes.Add(rareType);
            }
            else
            {
                _viewCardsCollection.TemporarySortStatus.FilterRareTypes.Remove(rareType);
            }
        }

        /// <summary>
        /// Runs on every deactivation, including just before the object is destroyed. Destroy takes
        /// effect at the end of the frame, so the toggles disappear after this call returns.
        /// </summary>
        private void OnDisable()
        {
            // 生成したトグルを削除
            foreach (var child in _sortGroup.GetComponentsInChildren<Toggle>())
            {
                Destroy(child.gameObject);
            }

            foreach (var child in _yearTypeGroup.GetComponentsInChildren<Toggle>())
            {
                Destroy(child.gameObject);
            }

            foreach (var child in _rareTypeGroup.GetComponentsInChildren<Toggle>())
            {
                Destroy(child.gameObject);
            }
        }
    }
}
