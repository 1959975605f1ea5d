/*
 * Shows one ranking reward tier: its rank range, its border score when there is one, and one
 * RewardObjectItem per reward content. Items are laid out with the same separator rule as the
 * score reward rows.
 */
using GameKit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventRankings {
    public class RewardItem : MonoBehaviour {
        [SerializeField]
        private Text _rankRange;
        [SerializeField]
        private Text _borderScore;
        [SerializeField]
        private GameObject _rewardItemObjectPrefab;
        [SerializeField]
        private GameObject _rewardItemObjectParent;

        public void Show(int rankStart, int rankEnd, int borderScore, List<Structures.ViewContent> viewContents) {
            // A tier covering a single rank, such as 1 to 1, prints just that rank.
            if(rankStart == rankEnd) {
                this._rankRange.text = rankStart + "位";
            } else {
                this._rankRange.text = rankStart + "位" + "〜" + rankEnd + "位";
            }
            // N0 adds group separators with no decimals, so 12345 reads 12,345 under a comma
            // culture. A score of zero or less hides the whole block by deactivating the text's
            // parent.
            if(borderScore > 0) {
                this._borderScore.text = borderScore.ToString("N0") + "pt";
            } else {
                this._borderScore.transform.parent.gameObject.SetActive(false);
            }

            int i = 0;
            foreach(var viewContent in viewContents) {
                var rewardItemObject = Instantiate(this._rewardItemObjectPrefab);
                rewardItemObject.transform.SetParent(this._rewardItemObjectParent.transform, false);
                var itemObject = rewardItemObject.GetComponent<RewardObjectItem>();
                itemObject.Show(viewContent.DisplayName, viewContent.Amount, viewContent.ImageAsset);

                // ２個目毎に改行する
                if(i > 0 && i % 2 == 0) {
                    itemObject.SetSeparator(true);
                }
                i++;
            }
        }
    }
}
