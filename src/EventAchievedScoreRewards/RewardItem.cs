/*
 * Renders one score-milestone row: the score label, one RewardObjectItem per reward content, and a
 * claim area. The claim area takes one of three states, chosen from the event score and whether
 * the milestone was already claimed. Clicking the claim button hands the row's score back to the
 * callback. SetReceivedReward switches the row to its claimed look, and the owner also calls it
 * after a successful claim.
 */
using GameKit;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventAchievedScoreRewards {
    public class RewardItem : MonoBehaviour {
        [SerializeField]
        private Text _score;
        [SerializeField]
        private GameObject _rewardObjectItemPrefab;
        [SerializeField]
        private GameObject _rewardObjectItemParent;
        [SerializeField]
        private Button _getRewardButton;
        [SerializeField]
        private GameObject _receivedRewardMark;

        public void Show(int scorePt, int eventScore, bool isReceived, List<Structures.ViewContent> viewContents, Action<int> onClickedCallback) {
            this._score.text = scorePt + "pt";

            int i = 0;
            foreach(var viewContent in viewContents) {
                var rewardItemObject = Instantiate(this._rewardObjectItemPrefab);
                rewardItemObject.transform.SetParent(this._rewardObjectItemParent.transform, false);
                var itemObject = rewardItemObject.GetComponent<RewardObjectItem>();
                itemObject.Show(viewContent.DisplayName, viewContent.Amount, viewContent.ImageAsset);

                // ２個目毎に改行する
                if(i > 0 && i % 2 == 0) {
                    itemObject.SetSeparator(true);
                }
                i++;
            }

            // Not yet reached, for example score 90 on a 100pt row: the button is hidden and
            // unwired, and no mark is shown. A reached milestone shows either the mark or a live
            // button.
            if(eventScore < scorePt) {
                // 報酬を受け取ったことにできない
                this._getRewardButton.gameObject.SetActive(false);
                this._getRewardButton.onClick.RemoveAllListeners();
                this._receivedRewardMark.SetActive(false);
            } else if(isReceived) {
                this.SetReceivedReward();
            } else {
                // 報酬がまだ手に入れていない場合、アクティブ状態に
                this._getRewardButton.gameObject.SetActive(true);
                // Clearing before adding means a reused row never also fires an earlier callback.
                this._getRewardButton.onClick.RemoveAllListeners();
                this._getRewardButton.onClick.AddListener(() => {
                    onClickedCallback(scorePt);
                });
                this._receivedRewardMark.SetActive(false);
            }
        }

        public void SetReceivedReward() {
            this._getRewardButton.gameObject.SetActive(false);
            this._getRewardButton.onClick.RemoveAllListeners();
            this._receivedRewardMark.SetActive(true);
        }
    }
}
