/*
 * Labels one rank tab, either as the own-rank tab or as a rank range, and reports its start index
 * to the owner on click. SetSelect shows the on image and disables the selected tab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.EventRankings {
    public class RankTabItem : MonoBehaviour {
        [SerializeField]
        private Text _rank;
        [SerializeField]
        private Button _tabButton;
        [SerializeField]
        private Image _onImage;

        public void Show(int tabIndex, Action<int> callback, int userCountPerTab) {
            if(tabIndex == EventRankingView.MyRankTabIndex) {
                this._rank.text = "自分の順位";
            } else {
                // tabIndex is the first rank of the range, so with 100 users per tab, tab 101
                // reads 101 to 200.
                this._rank.text = tabIndex + "位〜" + Environment.NewLine + " " + (tabIndex + userCountPerTab - 1) + "位" ;
            }

            this._tabButton.onClick.RemoveAllListeners();
            this._tabButton.onClick.AddListener(() => {
                callback.Invoke(tabIndex);
            });
        }

        /// <summary>
        /// タブ選択状態切り替え
        /// </summary>
        /// <param name="selected">true:選択中</param>
        public void SetSelect(bool selected) {
            this._onImage.gameObject.SetActive(selected);
            this._tabButton.interactable = !selected;
        }
    }
}
