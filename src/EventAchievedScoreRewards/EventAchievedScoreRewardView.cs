/*
 * Builds the event score-reward list from an index response. It shows the player's rank and score,
 * clears the scroll content, and then adds one RewardItem row per milestone score. A repeating
 * record becomes a caption row followed by a series of milestone rows. Each row is stored by its
 * score, and the row gets OnClickedGetRewardButton as its claim callback. After the server
 * confirms a claim, that callback looks the same row up again and marks it as received.
 */
using GameKit;
using Lorderix.API.Event.AchievedScoreRewards;
using Lorderix.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventAchievedScoreRewards {
    public class EventAchievedScoreRewardView : MonoBehaviour {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private GameObject _rewardItemPrefab;
        [SerializeField]
        private GameObject _rewardObjectItemPrefab;
        [SerializeField]
        private GameObject _repeatCaptionItemPrefab;
        [SerializeField]
        private Text _rank;
        [SerializeField]
        private Text _score;

        /// <summary>
        /// These hold the latest response's data for InstantiateRewardItem, so Show must set them
        /// before it creates any row.
        /// </summary>
        private List<int> _userAchievedScores;
        private int _eventScore;
        /// <summary>
        /// Rows are keyed by milestone score, so every score Show produces must be unique, because
        /// Dictionary.Add throws on a repeat.
        /// </summary>
        private Dictionary<int, RewardItem> _rewardListItems = new Dictionary<int, RewardItem>();

        public void Show(IndexResponse response) {
            this._eventScore = response.EventScore;
            this._userAchievedScores = response.UserAchievedScores;

            this._rank.text = response.EventRank + "位";
            this._score.text = this._eventScore + "pt";

            // Destroy is deferred to the end of the frame, so this loop still visits every old
            // child, and the old rows linger until then.
            foreach(Transform content in this._scrollRect.content) {
                Destroy(content.gameObject);
            }
            this._rewardListItems.Clear();
            foreach(EventAchievedScoreReward record in response.AchievedScoreRewards) {
                // A positive interval marks a repeating reward. Zero or less is shown as a single
                // milestone.
                if(record.RepeatIntervalScorePt > 0) {
                    var repeatCaptionItem = Instantiate(this._repeatCaptionItemPrefab);
                    repeatCaptionItem.transform.SetParent(this._scrollRect.content, false);
                    var item = repeatCaptionItem.GetComponent<RepeatCaptionItem>();
                    item.Show(record.ScorePt, record.RepeatIntervalScorePt);

                    // 繰り返し報酬を表示する
                    int pt = record.ScorePt;
                    // 繰り返し終端scorePtを決める
                    int endPt;
                    // Example: score 250, start 100, interval 50 gives endPt ((250+50)/50)*50 =
                    // 300, the first multiple of the interval above the score. Below the start,
                    // only the start milestone itself is shown.
                    if(response.EventScore < pt) {
                        endPt = pt;
                    } else {
                        // 現在のイベントスコアを含むノルマが本Viewで表示される
                        endPt = ((response.EventScore + record.RepeatIntervalScorePt) / record.RepeatIntervalScorePt) * record.RepeatIntervalScorePt;
                    }

                    // With the numbers above, this adds rows for 100, 150, 200, 250 and 300, all
                    // sharing the record's contents.
                    while(pt <= endPt) {
                        this.InstantiateRewardItem(pt, response.RewardIdViewContentMaps[record.Id]);
                        pt += record.RepeatIntervalScorePt;
                    }
                } else {
                    this.InstantiateRewardItem(record.ScorePt, response.RewardIdViewContentMaps[record.Id]);
                }
            }
        }

        /// <summary>
        /// The row decides its own button state by comparing scorePt with _eventScore. It is
        /// counted as received when the server's achieved list holds that exact score.
        /// </summary>
        private void InstantiateRewardItem(int scorePt, List<ViewContent> viewContents) {
            var rewardItem = Instantiate(this._rewardItemPrefab);
            rewardItem.transform.SetParent(this._scrollRect.content, false);
            var item = rewardItem.GetComponent<RewardItem>();
            item.Show(scorePt, this._eventScore, this._userAchievedScores.Contains(scorePt), viewContents, this.OnClickedGetRewardButton);
            this._rewardListItems.Add(scorePt, item);
        }

        public void OnClickedRewardCardListButton() {
            AppApplication.AddSubController<EventLimitedCardListController>(null);
        }

        /// <summary>
        /// The row is marked received only inside the dialog callback that runs after a successful
        /// response. It is found again by scorePt, so a Show that ran in between must have
        /// recreated that key.
        /// </summary>
        public void OnClickedGetRewardButton(int scorePt) {
            GetRewardRequest request = new GetRewardRequest(scorePt);
            AppSceneController.CommunicateServer(request, (GetRewardResponse response) => {
                ModalDialog.ShowOK("完了", "ポイント報酬を受け取りました", () => {
                    this._rewardListItems[scorePt].SetReceivedReward();
                },ModalDialog.SizeType.S);
            });
        }
    }
}
