/*
 * Sets up one category tab of the ranking screen and wires its button to report the tab type to
 * the owner. For the mid-term reward tab it adds a line giving the first-half end date, or saying
 * it has ended. SetSelect swaps the selected and unselected images and disables the button while
 * selected, so the active tab cannot be clicked again.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventRankings {
    public class CategoryTabItem : MonoBehaviour {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _endedTime;
        [SerializeField]
        private Button _tabButton;
        [SerializeField]
        private Image _selectedImage;
        [SerializeField]
        private Image _unselectedImage;

        public void Show(EventRankingView.CategoryTabType categoryTabType, DateTime firstHalfChapterEndedAt, Action<EventRankingView.CategoryTabType> callback) {
            switch(categoryTabType) {
            case EventRankingView.CategoryTabType.Ranking:
                this._title.text = "ランキング";
                this._endedTime.text = string.Empty;
                break;
            case EventRankingView.CategoryTabType.FirstHalfRanking:
                this._title.text = "中間" + Environment.NewLine + "ランキング";
                this._endedTime.text = string.Empty;
                break;
            case EventRankingView.CategoryTabType.Reward:
                this._title.text = "最終報酬";
                this._endedTime.text = string.Empty;
                break;
            case EventRankingView.CategoryTabType.FirstHalfReward:
                this._title.text = "中間報酬" + Environment.NewLine;
                // This compares against local DateTime.Now, and it is checked only when Show runs,
                // so the text does not switch by itself at the deadline.
                if(DateTime.Now >= firstHalfChapterEndedAt) {
                    this._endedTime.text = Environment.NewLine + "終了しました";
                } else {
                    // The "m" format is the ja-JP month-day pattern, so only month and day appear,
                    // with no year or time.
                    this._endedTime.text = Environment.NewLine + firstHalfChapterEndedAt.ToString("m", new CultureInfo("ja-JP")) + "まで";
                }
                
                break;
            }
            // Clearing first makes a repeated Show replace the callback instead of adding a second
            // one.
            this._tabButton.onClick.RemoveAllListeners();
            this._tabButton.onClick.AddListener(()=> {
                callback.Invoke(categoryTabType);
            });
        }

        /// <summary>
        /// タブ選択状態切り替え
        /// </summary>
        /// <param name="selected">true:選択中</param>
        public void SetSelect(bool selected) {
            this._selectedImage.gameObject.SetActive(selected);
            this._unselectedImage.gameObject.SetActive(!selected);
            this._tabButton.interactable = !selected;
        }
    }
}
