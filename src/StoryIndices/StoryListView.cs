/*
 * Lists the stories of one chapter. Show activates the view, resets the scroll position, and
 * clears earlier rows. It then creates a StoryListViewItem for each entry of the story-to-status
 * map, ordered by OrderNum. Each row's detail and read callbacks are wrapped so they also pass the
 * whole map and ViewType.StoryList. UpdateView refreshes the item count and changes one row's
 * status icon, found by story id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// ストーリーの一覧.
    /// </summary>
    public class StoryListView : MonoBehaviour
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
        private ScrollRect _storyList;

        /// <summary>
        /// タイトル.
        /// </summary>
        [SerializeField]
        private Text _title;

        /// <summary>
        /// サブストーリー解放アイテムの数.
        /// </summary>
        [SerializeField]
        private Text _unlockSubStoryItemAmountText;

        public void Show(Dictionary<Story, Status> storyStatusMap, string chapterName, UserItem unlockSubStoryUserItem, Action<Story, Dictionary<Story, Status>, ViewType> onClickedDetailCallback, Action<Story, Dictionary<Story, Status>, ViewType> onClickedCallback)
        {
            gameObject.SetActive(true);
            ResetListPosition();
            DestoryListItems();
            _unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            // OrderBy sorts by OrderNum ascending and keeps the dictionary's enumeration order for
            // equal values.
            foreach (var story in storyStatusMap.OrderBy(x => x.Key.OrderNum))
            {
                var obj = Instantiate(_itemPrefab);
                obj.transform.SetParent(_storyList.content, false);
                var item = obj.GetComponent<StoryListViewItem>();
                // The wrappers capture storyStatusMap itself, so the callbacks receive the same
                // dictionary instance the list was built from.
                item.Set(story.Key, story.Value, (a) => {
                    onClickedDetailCallback(a, storyStatusMap, ViewType.StoryList);
                }, (a) => {  onClickedCallback(a, storyStatusMap, ViewType.StoryList); });
            }
            _title.text = chapterName;
        }

        public void UpdateView(int storyId, Status storyStatus, UserItem unlockSubStoryUserItem)
        {
            _unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            // Linear search over the current rows; only the first row with a matching StoryId is
            // updated, and the loop stops there.
            foreach (Transform n in _storyList.content)
            {
                var item = n.gameObject.GetComponent<StoryListViewItem>();
                if (item.StoryId == storyId)
                {
                    item.UpdateStatus(storyStatus);
                    break;
                }
            }
        }

        private void ResetListPosition()
        {
            _storyList.verticalNormalizedPosition =
            _storyList.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop ? 1 : 0;
        }

        public void OnClickedBackButton()
        {
            DestoryListItems();
        }

        private void DestoryListItems()
        {
            foreach (Transform n in _storyList.content){
                Destroy(n.gameObject);
            }
        }
    }
}
