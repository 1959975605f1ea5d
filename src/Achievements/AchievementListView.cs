/*
 * Lists achievements in a scroll view under three tabs: all, cleared and uncleared. Show stores
 * the response, selects the All tab, counts the achievements cleared just now and builds the list.
 * The tab handlers go through ChangeAchievementFilterType, which rebuilds only when the tab
 * actually changes. Each Refresh destroys the old rows, instantiates one prefab row per displayed
 * achievement and updates the cleared-of-total counter, which counts the full list rather than the
 * filtered one.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.API.Achievements;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.Achievements
{
    public class AchievementListView : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private Text _totalCount;
        /// <summary>
        /// Indexed by FilterType's integer value, so the toggles must be ordered All, Cleared,
        /// Uncleared.
        /// </summary>
        [SerializeField] private Toggle[] _tabToggles;
        
        private List<ViewAchievement> _achievements;
        private FilterType _currentFilterType;
        private int _newUnlockedCount;

        private List<ViewAchievement> ClearedAchievement => _achievements.Where(x => x.Cleared).ToList();
        private List<ViewAchievement> UnclearedAchievement => _achievements.Where(x => !x.Cleared).ToList();
        
        public void Show(IndexResponse response)
        {
            _achievements = response.Achievements;
            
            _currentFilterType = FilterType.All;
            _tabToggles[(int) _currentFilterType].isOn = true;

            _newUnlockedCount = _achievements.Count(x => x.ClearedNow);
            Refresh(FilterType.All);
        }
        
        public void Refresh(FilterType filterType)
        {
            foreach (Transform item in _scrollRect.content)
            {
                // Destroy takes effect at the end of the frame, so the old rows still exist while
                // the new ones are added.
                Destroy(item.gameObject);
            }
            
            foreach (var achievement in DisplayItems(filterType))
            {
                var item = Instantiate(_itemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var achievementItem = item.GetComponent<AchievementListItem>();
                achievementItem.Set(achievement);
            }
            
            _totalCount.text = ClearedAchievement.Count + "/" + _achievements.Count;
            
            // The new-clear dialog appears only on the first Refresh after Show, because the count
            // is zeroed right after; later tab switches don't repeat it.
            if (_newUnlockedCount > 0)
            {
                ModalDialog.ShowOK("確認", "課題を" + _newUnlockedCount + "つ達成しました！");
                _newUnlockedCount = 0;
            }

            // Resets the scroll position to the top after every rebuild.
            _scrollRect.verticalScrollbar.value = 1;
        }

        public List<ViewAchievement> DisplayItems(FilterType filterType)
        {
            if (filterType == FilterType.Cleared)
            {
                // Sorting on the negated flag puts false first, so achievements cleared just now
                // come first; OrderBy is stable, so the rest keep their order.
                return ClearedAchievement
                    .OrderBy(x => !x.ClearedNow)
                    .ToList();
            }

            if (filterType == FilterType.Uncleared)
            {
                return UnclearedAchievement;
            }
            
            return _achievements;
        }

        public enum FilterType
        {
            All,
            Cleared,
            Uncleared,
        }
        
        public void OnClickedAllButton()
        {
            ChangeAchievementFilterType(FilterType.All);
        }

        public void OnClickedAchievedButton()
        {
            ChangeAchievementFilterType(FilterType.Cleared);
        }

        public void OnClickedNotAchievedButton()
        {
            ChangeAchievementFilterType(FilterType.Uncleared);
        }
        
        public void ChangeAchievementFilterType(FilterType filterType)
        {
            if (filterType == _currentFilterType)
            {
                return;
            }
            
            _tabToggles[(int) filterType].isOn = true;

            _currentFilterType = filterType;
            Refresh(_currentFilterType);
        }
    }
}
