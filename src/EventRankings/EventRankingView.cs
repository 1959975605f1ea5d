/*
 * Drives the event ranking screen, which has category tabs, rank-range tabs, a ranking list and a
 * reward list. Show builds the category tabs and loads the player's own-rank page. A category
 * change sets whether requests target the first-half tally and switches between the ranking and
 * reward panes. A rank-tab change fetches one page and rebuilds the list through RefreshRanking.
 * Scrolling past either edge then fetches the neighbouring page and inserts rows without a
 * rebuild. The loaded page range is tracked in _currentRankingStartPage and
 * _currentRankingEndPage, and _additionalLoading blocks overlapping fetches.
 */
using GameKit;
using Lorderix.API.Event.Rankings;
using Lorderix.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventRankings {
    public class EventRankingView : MonoBehaviour {
        /// <summary>
        /// Declaration order is the order Show creates the tabs in. Both FirstHalf members make
        /// IsFirstHalfChapter return true.
        /// </summary>
        public enum CategoryTabType {
            /// <summary>
            /// ランキング
            /// </summary>
            Ranking,
            /// <summary>
            /// 中間ランキング
            /// </summary>
            FirstHalfRanking,
            /// <summary>
            /// 最終報酬
            /// </summary>
            Reward,
            /// <summary>
            /// 中間報酬
            /// </summary>
            FirstHalfReward
        }

        /// <summary>
        /// This is the key of the own-rank tab. Range tabs start at rank 1, so their keys never
        /// collide with it.
        /// </summary>
        public const int MyRankTabIndex = 0;

        [SerializeField]
        private RectTransform _categoryTabRect;

        [SerializeField]
        private GameObject _categoryTabItemPrefab;

        /// <summary>
        /// This pane is only active for the two ranking categories, together with
        /// _rankingScrollRect.
        /// </summary>
        [SerializeField]
        private ScrollRect _rankTabScrollRect;

        [SerializeField]
        private GameObject _rankTabItemPrefab;

        /// <summary>
        /// Its content holds one RankingItem per entry of _scoreRankings, in the same order, so
        /// prepends and appends must touch both.
        /// </summary>
        [SerializeField]
        private ScrollRect _rankingScrollRect;

        [SerializeField]
        private GameObject _rankingItemPrefab;

        /// <summary>
        /// This pane is only active for the two reward categories.
        /// </summary>
        [SerializeField]
        private ScrollRect _rewardScrollRect;

        [SerializeField]
        private GameObject _rewardItemPrefab;

        // 現在表示中のランキングタブindex
        private int _currentRankTabIndex;
        // 現在表示中のランキングページ開始
        private int _currentRankingStartPage;
        // 現在表示中のランキングページ終了
        private int _currentRankingEndPage;
        // 現在表示中のランキングは中間集計か否か
        bool _currentIsFirstHalfChapter;
        // 現在選択中のランキングカテゴリタブ
        private CategoryTabType _currentCategoryTabType;

        // ランキングに登録しているユーザー数
        private int _rankingUserCount;

        // タブあたりのユーザー数
        private int _userCountPerTab;

        // ページあたりのユーザー数
        private int _userCountPerPage;

        // 追加取得中か否か
        private bool _additionalLoading = false;

        // ランキングモデルのリスト
        private List<UserEventScoreRanking> _scoreRankings = new List<UserEventScoreRanking>();

        // ユーザーモデルマップ
        private Dictionary<string, ViewUser> _viewUsersMap;

        // ランキングタブリストアイテム
        private Dictionary<int, RankTabItem> _rankTabListItems = new Dictionary<int, RankTabItem>();

        // カテゴリタブリストアイテム
        private Dictionary<CategoryTabType, CategoryTabItem> _categoryTabListItems = new Dictionary<CategoryTabType, CategoryTabItem>();

        /// <summary>
        /// Start runs once per component, so repeated Show calls do not stack scroll handlers.
        /// </summary>
        void Start() {
            this._rankingScrollRect.onValueChanged.AddListener(OnRankingViewChangedScroll);
        }

        /// <summary>
        /// Resets to the Ranking category and tab 1, so the first-half flag computed from it is
        /// false. It then rebuilds the category tabs and requests the own-rank page.
        /// userCountPerTab and userCountPerPage later serve as divisors, so zero would throw.
        /// </summary>
        public void Show(int userCountPerTab, int userCountPerPage, EventChapter firstHalfChapter) {
            this._currentRankTabIndex = 1;
            this._currentRankingStartPage = 1;
            this._currentRankingEndPage = 1;
            this._currentCategoryTabType = CategoryTabType.Ranking;
            this._currentIsFirstHalfChapter = IsFirstHalfChapter();

            this._userCountPerTab = userCountPerTab;
            this._userCountPerPage = userCountPerPage;

            // 既に生成したカテゴリタブを削除
            foreach(Transform content in this._categoryTabRect) {
                Destroy(content.gameObject);
            }
            this._categoryTabListItems.Clear();

            // The enum's values are turned into a sequence so that every category is considered in
            // declaration order.
            foreach(var categoryTabType in Enum.GetValues(typeof(CategoryTabType)).Cast<CategoryTabType>()) {
                // 中間集計が終了するまで、中間ランキングは表示しない
                if(categoryTabType == CategoryTabType.FirstHalfRanking && DateTime.Now < firstHalfChapter.EndedAt) {
                    continue;
                }
                var categoryTabItem = Instantiate(this._categoryTabItemPrefab);
                categoryTabItem.transform.SetParent(this._categoryTabRect, false);
                var item = categoryTabItem.GetComponent<CategoryTabItem>();
                item.Show(categoryTabType, firstHalfChapter.EndedAt, this.OnChangedCategoryTab);
                // Only the Ranking tab starts selected, matching _currentCategoryTabType set
                // above.
                item.SetSelect(categoryTabType == this._currentCategoryTabType);
                this._categoryTabListItems.Add(categoryTabType, item);
            }

            // 最初に自分の順位のランキングを表示させる
            OnChangedRankTab(MyRankTabIndex);
        }

        /// <summary>
        /// ランキングタブUI表示初期化
        /// </summary>
        /// <param name="rankingUserCount">ランキング参加ユーザー数</param>
        private void RefreshRankTab(int rankingUserCount) {
            // ランク順タブ情報を削除
            foreach(Transform content in this._rankTabScrollRect.content) {
                Destroy(content.gameObject);
            }
            this._rankTabListItems.Clear();

            // 自分の順位
            InstantiateRankTab(MyRankTabIndex);

            // Ceiling division: 250 users with 100 per tab gives (250+99)/100 = 3 tabs, keyed 1,
            // 101 and 201. With no users, only the own-rank tab exists.
            if(rankingUserCount > 0) {
                // (参加人数+タブあたり人数-1)/タブあたり人数 の数だけ生成
                var tabCount = (rankingUserCount + this._userCountPerTab - 1) / this._userCountPerTab;
                for(int i = 0; i < tabCount; ++i) {
                    // 1+タブあたり人数*i
                    int tabIndex = 1 + i * this._userCountPerTab;
                    InstantiateRankTab(tabIndex);
                }
            }
        }

        /// <summary>
        /// Selection comes from _currentRankTabIndex at creation, which is why the response
        /// callbacks set that field before RefreshRanking runs.
        /// </summary>
        private void InstantiateRankTab(int tabIndex) {
            var rankTabItem = Instantiate(this._rankTabItemPrefab);
            rankTabItem.transform.SetParent(this._rankTabScrollRect.content, false);
            var item = rankTabItem.GetComponent<RankTabItem>();
            item.Show(tabIndex, this.OnChangedRankTab, this._userCountPerTab);
            item.SetSelect(tabIndex == this._currentRankTabIndex);
            this._rankTabListItems.Add(tabIndex, item);
        }

        /// <summary>
        /// Rebuilds the tabs and the rows from the stored _scoreRankings and _viewUsersMap. Every
        /// ranking's UserId must be in the map, or the indexer throws.
        /// </summary>
        private void RefreshRanking() {
            this.RefreshRankTab(this._rankingUserCount);

            foreach(Transform content in this._rankingScrollRect.content) {
                Destroy(content.gameObject);
            }

            foreach(var record in this._scoreRankings) {
                var userRankingItem = Instantiate(this._rankingItemPrefab);
                userRankingItem.transform.SetParent(this._rankingScrollRect.content, false);
                var item = userRankingItem.GetComponent<RankingItem>();
                var userModel = this._viewUsersMap[record.UserId];
                item.Show(record.Rank, userModel.Nickname, record.Point, userModel.IconCardId, userModel.User.Id);
            }

            foreach(KeyValuePair<int, RankTabItem> pair in this._rankTabListItems) {
                pair.Value.SetSelect(this._currentRankTabIndex == pair.Key);
            }
        }

        /// <summary>
        /// Old rows are cleared at once, but new ones are added only when the response arrives. The
        /// request asks for first-half or final tiers per _currentIsFirstHalfChapter. Min rank,
        /// border score and contents come from maps keyed by the tier id, while max rank is on the
        /// record.
        /// </summary>
        private void RefreshReward() {
            foreach(Transform content in this._rewardScrollRect.content) {
                Destroy(content.gameObject);
            }

            var request = new GetRankingRewardsRequest(this._currentIsFirstHalfChapter);
            AppSceneController.CommunicateServer(request, (GetRankingRewardsResponse response) => {
                foreach(var record in response.RankingRewards) {
                    var rewardItem = Instantiate(this._rewardItemPrefab);
                    rewardItem.transform.SetParent(this._rewardScrollRect.content, false);
                    var item = rewardItem.GetComponent<RewardItem>();

                    var rankMin = response.RankingRewardRankMinMap[record.Id];
                    var rankMax = record.MaxRank;
                    var borderScore = response.BorderScoreMap[record.Id];
                    var viewContents = response.ViewContentMaps[record.Id];
                    item.Show(rankMin, rankMax, borderScore, viewContents);
                }
            });
        }

        /// <summary>
        /// Reads _currentCategoryTabType, so that field must be set before this is called. The
        /// initial true only survives for a value outside the four members.
        /// </summary>
        private bool IsFirstHalfChapter() {
            bool isFirstHalf = true;
            switch(this._currentCategoryTabType) {
            case CategoryTabType.Ranking:
            case CategoryTabType.Reward:
                isFirstHalf = false;
                break;
            case CategoryTabType.FirstHalfRanking:
            case CategoryTabType.FirstHalfReward:
                isFirstHalf = true;
                break;
            }

            return isFirstHalf;
        }

        /// <summary>
        /// State changes only in the response callbacks, so until a response arrives the previous
        /// tab stays selected and the list unchanged. The own-rank tab uses the around-self
        /// endpoint and takes its page from the response.
        /// </summary>
        private void OnChangedRankTab(int tabIndex) {
            // 取得エンドポイントを選ぶ
            if(tabIndex == MyRankTabIndex) {
                var request = new GetRankingAroundSelfRequest(this._currentIsFirstHalfChapter);
                AppSceneController.CommunicateServer(request, (GetRankingAroundSelfResponse response) => {
                    // 受け取ったランキング情報を保持
                    this._rankingUserCount = response.RankingUserCount;
                    this._scoreRankings = response.ScoreRankings;
                    this._viewUsersMap = response.ViewUsersMap;

                    // タブindexなどの情報更新
                    this._currentRankTabIndex = tabIndex;
                    // Start and end both become the single loaded page, and scroll paging later
                    // widens that range.
                    this._currentRankingStartPage = response.RankingPage;
                    this._currentRankingEndPage = response.RankingPage;

                    // 受け取った情報を画面に反映
                    this.RefreshRanking();

                    // 自身の順位欄にスクロール位置調整
                    this._rankingScrollRect.verticalNormalizedPosition = response.SelfRankingPosition;
                });

            } else {
                // タブの先頭順位番号から取得するランキングページを計算
                int loadingRankingPage = ((tabIndex - 1) / this._userCountPerPage) + 1;

                // The page comes from the tab's first rank: tab 101 with 50 users per page gives
                // ((101-1)/50)+1 = 3.
                var request = new GetRankingRequest(this._currentIsFirstHalfChapter, loadingRankingPage);
                AppSceneController.CommunicateServer(request, (GetRankingResponse response) => {
                    // 受け取ったランキング情報を保持
                    this._rankingUserCount = response.RankingUserCount;
                    this._scoreRankings = response.ScoreRankings;
                    this._viewUsersMap = response.ViewUsersMap;

                    // タブindexなどの情報更新
                    this._currentRankTabIndex = tabIndex;
                    this._currentRankingStartPage = loadingRankingPage;
                    this._currentRankingEndPage = loadingRankingPage;

                    // 受け取った情報を画面に反映
                    this.RefreshRanking();
                    // A range tab scrolls to the top, where its first rank sits. The own-rank path
                    // instead uses the server's SelfRankingPosition.
                    this._rankingScrollRect.verticalNormalizedPosition = 1.0f;
                });
            }
        }

        /// <summary>
        /// Order matters here. The category is stored before IsFirstHalfChapter reads it, and the
        /// flag is set before either loader builds its request. Ranking categories reopen the
        /// own-rank tab, and reward categories reload the reward list.
        /// </summary>
        private void OnChangedCategoryTab(CategoryTabType categoryTabType) {
            this._currentCategoryTabType = categoryTabType;
            this._currentIsFirstHalfChapter = IsFirstHalfChapter();

            foreach(KeyValuePair<CategoryTabType, CategoryTabItem> pair in this._categoryTabListItems) {
                pair.Value.SetSelect(this._currentCategoryTabType == pair.Key);
            }

            switch(categoryTabType) {
            case CategoryTabType.Ranking:
            case CategoryTabType.FirstHalfRanking:
                this._rankingScrollRect.gameObject.SetActive(true);
                this._rankTabScrollRect.gameObject.SetActive(true);
                this._rewardScrollRect.gameObject.SetActive(false);
                this.OnChangedRankTab(MyRankTabIndex);
                break;
            case CategoryTabType.Reward:
            case CategoryTabType.FirstHalfReward:
                this._rankingScrollRect.gameObject.SetActive(false);
                this._rankTabScrollRect.gameObject.SetActive(false);
                this._rewardScrollRect.gameObject.SetActive(true);
                this.RefreshReward();
                break;
            }
        }

        /// <summary>
        /// This runs on every scroll change and allows at most one extra page fetch at a time.
        /// </summary>
        private void OnRankingViewChangedScroll(Vector2 pos) {
            // 追加取得中
            if(this._additionalLoading) {
                return;
            }

            // 存在しないランキング参加中データの時、追加取得しない
            if(this._scoreRankings.Count == 0 || this._scoreRankings.Count >= this._userCountPerTab) {
                return;
            }

            // A y below -10 is treated as pulling past the top, and above 10 as pulling past the
            // bottom. Anything between does nothing.
            Vector2 overScrollRanges = this._rankingScrollRect.GetOverScrollRanges();

            // 上の追加取得
            if(overScrollRanges.y < -10) {
                // This is the page before the first loaded one, and page 1 has nothing above it.
                var loadingRankingPage = this._currentRankingStartPage - 1;
                if(loadingRankingPage < 1) {
                    // 既に先頭なので必要ない
                    return;
                }

                var request = new GetRankingRequest(this._currentIsFirstHalfChapter, loadingRankingPage);
                Loading.SharedInstance.Show();
                // The flag is set before the request and cleared only two seconds after the
                // response, so one drag past the edge does not start repeated fetches.
                this._additionalLoading = true;
                AppSceneController.CommunicateServer(request, (GetRankingResponse response) => {
                    Loading.SharedInstance.Hide();

                    this.PrependRankings(response);
                    // The start page moves only after the rows are inserted.
                    this._currentRankingStartPage = loadingRankingPage;

                    // 取得後２秒のブロック期間導入
                    ActionChainManager.Create()
                        .Wait(2.0f)
                        .Add(() => {
                            this._additionalLoading = false;
                        })
                        .Execute();
                });

            } else if(overScrollRanges.y > 10) {
                // 下の追加取得
                var loadingRankingPage = this._currentRankingEndPage + 1;

                // Unlike the top case, there is no last-page check before this request.
                var request = new GetRankingRequest(this._currentIsFirstHalfChapter, loadingRankingPage);
                Loading.SharedInstance.Show();
                this._additionalLoading = true;
                AppSceneController.CommunicateServer(request, (GetRankingResponse response) => {
                    Loading.SharedInstance.Hide();

                    this.AppendRankings(response);
                    this._currentRankingEndPage = loadingRankingPage;

                    // 取得後２秒のブロック期間導入
                    ActionChainManager.Create()
                        .Wait(2.0f)
                        .Add(() => {
                            this._additionalLoading = false;
                        })
                        .Execute();
                });
            }
        }

        /// <summary>
        /// ランキング項目追加（先頭）
        /// </summary>
        /// <param name="response">APIレスポンス</param>
        private void PrependRankings(GetRankingResponse response) {
            // ランキングポイントでソートして先頭に前の情報を追加
            foreach(UserEventScoreRanking record in response.ScoreRankings.OrderBy((a) => a.Point)) {
                if(!this._scoreRankings.Contains(record)) {
                    this._scoreRankings.Insert(0, record);
                    // The user entry goes into the shared map so later rebuilds can resolve it.
                    // The response map must hold this UserId.
                    this._viewUsersMap[record.UserId] = response.ViewUsersMap[record.UserId];

                    var userRankingItem = Instantiate(this._rankingItemPrefab);
                    userRankingItem.transform.SetParent(this._rankingScrollRect.content, false);
                    // Index 0 puts the row first in the layout, matching the list insert at index
                    // 0.
                    userRankingItem.transform.SetSiblingIndex(0);
                    var item = userRankingItem.GetComponent<RankingItem>();
                    var userModel = this._viewUsersMap[record.UserId];
                    item.Show(record.Rank, userModel.Nickname, record.Point, userModel.IconCardId, userModel.User.Id);
                }
            }
        }

        /// <summary>
        /// ランキング項目追加（末尾）
        /// </summary>
        /// <param name="response">APIレスポンス</param>
        private void AppendRankings(GetRankingResponse response) {
            // ランキングポイントでソートして最後に項目を追加
            foreach(UserEventScoreRanking record in response.ScoreRankings.OrderByDescending((a) => a.Point)) {
                if(!this._scoreRankings.Contains(record)) {
                    this._scoreRankings.Add(record);
                    this._viewUsersMap[record.UserId] = response.ViewUsersMap[record.UserId];
                    
                    var userRankingItem = Instantiate(this._rankingItemPrefab);
                    userRankingItem.transform.SetParent(this._rankingScrollRect.content, false);
                    var item = userRankingItem.GetComponent<RankingItem>();
                    var userModel = this._viewUsersMap[record.UserId];
                    item.Show(record.Rank, userModel.Nickname, record.Point, userModel.IconCardId, userModel.User.Id);
                }
            }
        }

        /// <summary>
        /// Opens the event-limited card list as a sub controller, the same call as in the score
        /// reward view.
        /// </summary>
        public void OnClickedRewardListButton() {
            AppApplication.AddSubController<EventLimitedCardListController>(null);
        }
    }
}
