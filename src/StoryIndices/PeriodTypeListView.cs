/*
 * Builds a scrolling list with one button per period type that has stories. Show sets Loaded,
 * resets the scroll position, destroys earlier rows, and writes the unlock-item count. It then
 * instantiates a row for each non-empty entry of the response map, wiring that row's button to
 * report its period type. UpdateView refreshes only the item count, while OnclickedBackButton
 * clears the rows and Loaded so the next Show rebuilds everything.
 */
using System;
using Lorderix.API.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// 周期ごとの一覧.
    /// </summary>
    public class PeriodTypeListView : MonoBehaviour
    {
        /// <summary>
        /// ストーリーの一覧要素のプレハブ.
        /// </summary>
        [SerializeField]
        private GameObject _itemPrefab;

        /// <summary>
        /// ストーリーリストのスクロールビュー.
        /// </summary>
        [SerializeField]
        private ScrollRect _periodList;

        /// <summary>
        /// サブストーリー解放アイテムの数.
        /// </summary>
        [SerializeField]
        private Text _unlockSubStoryItemAmountText;

        /// <summary>
        /// 一度ロードしているかフラグ.
        /// </summary>
        public bool Loaded { get; private set; }

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="response">サーバからのレスポンス.</param>
        /// <param name="unlockSubStoryUserItem">サブストーリー解放アイテム.</param>
        /// <param name="onClickedCallback">各リストを選択した際のコールバック.</param>
        public void Show(GetPeriodTypesResponse response, UserItem unlockSubStoryUserItem, Action<StoryPeriodType> onClickedCallback)
        {
            // Stays true until OnclickedBackButton resets it.
            Loaded = true;
            ResetListPosition();
            DestoryListItems();
            _unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            // Rows are created in the map's enumeration order; entries whose status counts are
            // empty get no row at all.
            foreach (var statusMap in response.PeriodTypesStatusCountMap)
            {
                if (statusMap.Value.IsEmpty == false)
                {
                    var obj = Instantiate(_itemPrefab);
                    // Passing false keeps the prefab's local layout values instead of preserving
                    // its world position under the new parent.
                    obj.transform.SetParent(_periodList.content, false);
                    var item = obj.GetComponent<PeriodTypeListViewItem>();
                    item.Show(statusMap.Key, statusMap.Value);
                    var button = obj.GetComponent<Button>();
                    // Copied into a loop-local variable captured by the listener, so each button
                    // reports its own period type.
                    var _periodType = statusMap.Key;
                    button.onClick.AddListener(() =>
                    {
                        onClickedCallback(_periodType);
                    });
                }
            }
        }

        public void UpdateView(UserItem unlockSubStoryUserItem)
        {
            _unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
        }

        private void ResetListPosition()
        {
            // Picks 1 when the scrollbar runs bottom-to-top and 0 for any other direction.
            _periodList.verticalNormalizedPosition =
            _periodList.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop ? 1 : 0;
        }

        public void OnclickedBackButton()
        {
            DestoryListItems();
            Loaded = false;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so rows removed here still sit under
        /// content while new rows are added in the same call.
        /// </summary>
        private void DestoryListItems()
        {
            foreach (Transform n in _periodList.content){
                Destroy(n.gameObject);
            }
        }
    }
}
