/*
 * Builds a single scroll list from a map of tags to chapters. Each tag header is followed by its
 * chapter rows, all as siblings in one content object, in the map's enumeration order. A chapter
 * row's click reports its chapter. The view is then scrolled to the top.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class ChapterTagListView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private GameObject _tagPrefab;

        [SerializeField]
        private Text _unlockSubStoryItemAmountText;

        public void Show(GetChapterTagsResponse response, UserItem unlockSubStoryUserItem, Action<Chapter> onClickedChapterListViewItem)
        {
            gameObject.SetActive(true);

            this.DestoryListItems();

            // The item count is shown before the list is rebuilt.
            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();

            foreach (var kv in response.TagAndChaptersMap)
            {
                var tagObj = Instantiate(this._tagPrefab);
                tagObj.transform.SetParent(this._scrollRect.content, false);
                ChapterTagListViewTagItem tagItem = tagObj.GetComponent<ChapterTagListViewTagItem>();
                tagItem.Show(kv.Key.Name);

                foreach (var chapter in kv.Value)
                {
                    var obj = Instantiate(this._itemPrefab);
                    obj.transform.SetParent(this._scrollRect.content, false);

                    // Each row's closure gets its own chapter.
                    var c = chapter;
                    ChapterTagListViewItem item = obj.GetComponent<ChapterTagListViewItem>();
                    item.Show(chapter.Name, () => onClickedChapterListViewItem(c));
                }
            }

            // Here 1 is treated as the top regardless of the scrollbar direction.
            this._scrollRect.verticalNormalizedPosition = 1;
        }

        public void OnclickedBackButton()
        {
            // Rows are destroyed but the view is not deactivated here.
            this.DestoryListItems();
        }

        void DestoryListItems()
        {
            foreach (Transform child in this._scrollRect.content)
            {
                Destroy(child.gameObject);
            }
        }

    }
}
