/*
 * Builds a tabbed reward list. Show spawns one range tab per reward entry, wires each tab's click
 * back to OnClickedTab, then selects the lowest range id. Selecting a tab rebuilds the item rows
 * in the scroll view from that entry's contents and highlights only the matching tab. Later tab
 * clicks read the reward list kept from Show, and closing destroys the tabs and items before
 * hiding.
 */
using Lorderix.Structures;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
    [AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.TensionRewardsView")]
    public class TensionRewardsView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tabPrefab;
        [SerializeField]
        private GameObject _tabParent;
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private ScrollRect _scrollRect;

        private List<TensionRewardRangeTab> _tabs = new List<TensionRewardRangeTab>();
        private List<ViewQuestTensionReward> _rewards;

        public void Show(List<ViewQuestTensionReward> rewards)
        {
            _rewards = rewards;
            gameObject.SetActive(true);
            // Removes the previous call's tabs so repeated Show calls don't stack them; Destroy is
            // deferred, so the old children disappear at the end of the frame.
            DestroyTabs();
            foreach(var reward in rewards)
            {
                var tabObject = Instantiate(_tabPrefab);
                tabObject.transform.SetParent(_tabParent.transform, false);
                var tab = tabObject.GetComponent<TensionRewardRangeTab>();
                tab.Show(reward.RangeMin, reward.RangeMax, reward.RangeId, OnClickedTab);
                _tabs.Add(tab);
            }
            // Min throws on an empty reward list because no tabs exist; with range ids 3, 1 and 2,
            // the tab with id 1 opens first.
            OnClickedTab(_tabs.Select(x => x.RangeId).Min());
        }

        public void OnClickedTab(int rangeId)
        {
            ShowItems(rangeId);
            foreach (var tab in _tabs)
            {
                tab.SetCurrent(tab.RangeId == rangeId);
            }
        }

        public void OnClickedCloseButton()
        {
            DestroyAll();
            gameObject.SetActive(false);
        }

        private void ShowItems(int rangeId)
        {
            DestroyItems();
            // Single requires exactly one entry with this range id, so a duplicate or missing id
            // throws.
            foreach(var content in _rewards.Single(x => x.RangeId == rangeId).Contents)
            {
                var item = Instantiate(_itemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                item.GetComponent<TensionRewardItem>().Show(content);
            }
        }

        private void DestroyAll()
        {
            DestroyTabs();
            DestroyItems();
        }

        private void DestroyTabs()
        {
            _tabs.Clear();
            foreach (Transform child in _tabParent.transform)
                Destroy(child.gameObject);
        }

        private void DestroyItems()
        {
            foreach (Transform child in _scrollRect.content)
                Destroy(child.gameObject);
        }
    }
}
