/*
 * Shows the chapter list sorted by OrderNum, with one instantiated item per chapter showing its
 * status counts. Each item's button reports its chapter. Loaded tracks whether the list is built:
 * Show sets it, and the back button destroys the items and clears it. UpdateView refreshes only
 * the item count.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class ChapterListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private ScrollRect _chapterList;

        [SerializeField]
        private Text _unlockSubStoryItemAmountText;

        public bool Loaded { get; private set; }

        public void Show(GetChaptersResponse response, UserItem unlockSubStoryUserItem, Action<Chapter> onClickedCallback)
        {
            this.Loaded = true;

            // Scrolls to the top before rebuilding the list.
            this.ResetListPosition();

            this.DestoryListItems();

            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            var sortedChapters = response.Chapters.OrderBy(x => x.OrderNum);
            foreach (var chapter in sortedChapters)
            {
                var obj = Instantiate(this._itemPrefab);
                obj.transform.SetParent(this._chapterList.content, false);
                ChapterListViewItem item = obj.GetComponent<ChapterListViewItem>();
                // Status counts are looked up by chapter Id, so each chapter in the response needs
                // an entry in ChaptersStatusCountMap.
                item.Show(chapter, response.ChaptersStatusCountMap[chapter.Id]);
                // Each button's closure gets its own chapter.
                var cc = chapter;
                Button button = obj.GetComponent<Button>();
                button.onClick.AddListener(() => onClickedCallback(cc));
            }
        }

        public void UpdateView(UserItem unlockSubStoryUserItem)
        {
            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
        }

        void ResetListPosition()
        {
            // With a bottom-to-top scrollbar, normalized 1 is the top; otherwise 0 is.
            this._chapterList.verticalNormalizedPosition = this._chapterList.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop ? 1 : 0;
        }

        public void OnClickedBackButton()
        {
            this.DestoryListItems();
            this.Loaded = false;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so new items added in the same frame sit
        /// beside the old ones until then.
        /// </summary>
        void DestoryListItems()
        {
            foreach (Transform child in this._chapterList.content)
            {
                Destroy(child.gameObject);
            }
        }

    }
}
