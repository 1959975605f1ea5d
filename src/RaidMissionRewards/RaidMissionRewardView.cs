/*
 * Lists the rewards of each raid mission in the index response. Each mission gets one row instance
 * under the scroll content. RewardItem fills that row using the mission's level, type and reward
 * contents, all looked up by mission id.
 */
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissionRewards
{
    /// <summary>
    /// レイドミッション報酬一覧画面
    /// </summary>
    public class RaidMissionRewardView : MonoBehaviour
    {
        #region Serialized Fields

        /// <summary>
        /// 一覧のスクロールビュー
        /// </summary>
        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// The prefab must carry a RewardItem component, which Show looks up on each instance.
        /// </summary>
        [SerializeField]
        private GameObject _rewardItemPrefab;

        #endregion

        #region Methods

        /// <summary>
        /// レイドミッション報酬一覧画面の表示を開始する
        /// </summary>
        /// <param name="response">レイドミッション報酬一覧 API レスポンス</param>
        public void Show(API.Events.RaidMissionRewards.IndexResponse response)
        {
            // Each mission's id must be present in all three maps, because their indexers throw on
            // a missing key.
            foreach (var questMission in response.QuestMissions)
            {
                var obj = Instantiate(_rewardItemPrefab);
                // The row is parented before Show is called, and worldPositionStays is false, so
                // the content layout places it.
                obj.transform.SetParent(_scrollRect.content, false);
                var rewardItemView = obj.GetComponent<RewardItem>();
                rewardItemView.Show(
                    questMission,
                    response.MissionIdRaidMissionLevelMap[questMission.Id],
                    response.MissionIdRaidMissionTypeMap[questMission.Id],
                    response.MissionIdRewardViewContentMaps[questMission.Id]
                );
            }
        }
        #endregion
    }
}
