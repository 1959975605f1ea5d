/*
 * Fills and shows the ranking reward screen. It clears old rows from the scroll content and writes
 * the final rank as "N位". It then adds one prefab row per reward, passing the rank to each, shows
 * the first-half or the final reward header, and activates itself last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix;
using Lorderix.Structures;

namespace Lorderix.EventTops
{
    [AddComponentMenu("Scripts/Lorderix.EventTops/EventTops.RankingRewardView")]
    public class RankingRewardView : MonoBehaviour 
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private Text _rank;

        [SerializeField]
        private GameObject _finalFirstHalfRankingReward;

        [SerializeField]
        private GameObject _finalRankingReward;

        
        /// <summary>
        /// ランキング報酬画面を表示する
        /// </summary>
        /// <param name="finalRank"> 最終順位 </param>
        /// <param name="viewContents"> 報酬 </param>
        /// <param name="isFirstHalf"> 前半終了後の順位かどうか </param>
        public void Show(int finalRank, List<ViewContent> viewContents, bool isFirstHalf)
        {
            // Removes the rows left from an earlier Show so calling it again does not stack
            // rewards. Unity's Destroy takes effect at the end of the frame, so the old children
            // still exist during this call.
            foreach (Transform child in _scrollRect.content) 
            {
                Destroy(child.gameObject);
            }

            _rank.text = finalRank.ToString() + "位";

            foreach (var viewContent in viewContents)
            {
                var item = Instantiate(_itemPrefab);

                // Passing false keeps the prefab's local layout values instead of keeping its
                // world position under the content.
                item.transform.SetParent(_scrollRect.content, false);

                var itemView = item.GetComponent<RankingRewardListItem>();
                itemView.Set(finalRank, viewContent);
            }

            // Exactly one of the two headers ends up active. For example, isFirstHalf true shows
            // the first-half header and hides the final one.
            _finalFirstHalfRankingReward.SetActive(isFirstHalf);
            _finalRankingReward.SetActive(!isFirstHalf);

            gameObject.SetActive(true);
        }
    }
}
