/*
 * Lists finished raid missions, newest discovery first, in a scroll view. It builds a
 * FinishedMissionItem row for each mission. The empty text is shown when the list has none. Each
 * Show clears the earlier rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissionIndices
{
    public class FinishedMissionsView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Text _emptyText;


        public void Show(List<IFinishedRaidMission> missions)
        {
            DestroyAllItems();
            if (missions.Any())
            {
                // The list is ordered by DiscoveredAt from newest to oldest. Missions with the
                // same time keep their input order, because OrderByDescending is a stable sort.
                foreach (var mission in missions.OrderByDescending(x => x.DiscoveredAt))
                {
                    var obj = GameObject.Instantiate(_itemPrefab);
                    obj.transform.SetParent(_scrollRect.content, false);
                    var item = obj.GetComponent<FinishedMissionItem>();
                    item.Show(mission);
                }
                _emptyText.gameObject.SetActive(false);
            }
            else
            {
                _emptyText.gameObject.SetActive(true);
            }
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            DestroyAllItems();
            gameObject.SetActive(false);
        }

        private void DestroyAllItems()
        {
            // Destroy is deferred to the end of the frame, so the rows can be enumerated while
            // they are removed.
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
