/*
 * Lists the active raid missions in a scroll view and pages more in from the server. Show clears
 * the rows and adds the first list, or shows the empty text. LoadMore asks for missions after the
 * last id added, as long as fewer than ReadableLimitItemCount rows exist. AddMissions skips
 * missions whose ExpiredAt has passed. For each mission it adds, it advances the id cursor and the
 * row count.
 */
using Lorderix.API.Events.RaidMissions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissionIndices
{
    public class ActiveMissionsView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Text _emptyText;

        /// <summary>
        /// This holds the id of the last mission turned into a row and is the cursor sent by
        /// LoadMore. DestroyAllItems does not reset it.
        /// </summary>
        private string _lastLoadingMissionId;

        public int ReadableLimitItemCount { get { return 101; } }
        /// <summary>
        /// Rows added since the last clear; CanReadMore compares this against the
        /// limit.
        /// </summary>
        public int CurrentItemCount { get; private set; }

        public void Show(List<UserEventRaidMissionActiveMission> missions)
        {
            DestroyAllItems();
            // The empty text depends on the incoming list, not on the rows added. If every mission
            // has expired, no rows appear and the empty text stays hidden.
            if (missions.Any())
            {
                AddMissions(missions);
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

        public void LoadMore()
        {
            // The limit is checked only before the request. A page that arrives when 100 rows
            // exist is added in full, which can push the count past 101.
            if (this.CanReadMore())
            {
                var request = new GetActiveMissionAfterRequest(_lastLoadingMissionId);
                AppSceneController.CommunicateServer<GetActiveMissionsAfterResponse>(request, (response) =>
                {
                    AddMissions(response.Missions);
                });
            }
        }

        private void AddMissions(List<UserEventRaidMissionActiveMission> missions)
        {
            // ExpiredAt is compared with the local DateTime.Now. Expired missions are dropped and
            // do not move the cursor or the count.
            var missionsRemainedTime=missions.Where(x => x.ExpiredAt > System.DateTime.Now);
            foreach (var mission in missionsRemainedTime)
            {
                var obj = GameObject.Instantiate(_itemPrefab);
                // Passing false to SetParent keeps the prefab's local layout instead of its world
                // position inside the scroll content.
                obj.transform.SetParent(_scrollRect.content, false);
                var item = obj.GetComponent<ActiveMissionItem>();
                item.Show(mission);
                _lastLoadingMissionId = mission.Id;
                CurrentItemCount++;
            }
        }

        private bool CanReadMore()
        {
            return this.CurrentItemCount < this.ReadableLimitItemCount;
        }

        private void DestroyAllItems()
        {
            CurrentItemCount = 0;
            // Destroy takes effect at the end of the frame, so the children can be listed safely
            // while being marked for removal.
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
