/*
 * Lists one character's stories of a single type, sorted by chapter and then order, under that
 * character's name, story type and default talk body image. Each row reports clicks to a detail or
 * open callback, together with the whole story map and ViewType.CharacterStoryList. UpdateView
 * refreshes the item count and one row's status in place. The back button destroys the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class CharacterStoryListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private ScrollRect _storyList;

        [SerializeField]
        private AsyncTextureLoader _characterImage;

        [SerializeField]
        private Text _characterNameText;

        [SerializeField]
        private Text _storyTypeText;

        [SerializeField]
        private Text _unlockSubStoryItemAmountText;

        public void Show(
            Dictionary<Story, Status> storyStatusMap, int characterId, string characterName, StoryType storyType, UserItem unlockSubStoryUserItem,
            Action<Story, Dictionary<Story, Status>, ViewType> onClickedDetailCallback,
            Action<Story, Dictionary<Story, Status>, ViewType> onClickedCallback)
        {
            gameObject.SetActive(true);

            // Old rows are destroyed before rebuilding, so repeated Show calls do not accumulate
            // rows.
            this.DestoryListItems();

            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            // Example: stories at (chapter 2, order 1), (1, 3) and (1, 1) are listed as (1, 1),
            // (1, 3), (2, 1).
            var sortedStories = storyStatusMap.OrderBy(x => x.Key.ChapterId).ThenBy(x => x.Key.OrderNum);
            foreach (var storyStatus in sortedStories)
            {
                var obj = Instantiate(this._itemPrefab);
                obj.transform.SetParent(this._storyList.content, false);
                CharacterStoryListViewItem item = obj.GetComponent<CharacterStoryListViewItem>();
                // The closures capture storyStatusMap itself, so callbacks see any later changes
                // to that dictionary.
                item.Set(
                    storyStatus.Key,
                    storyStatus.Value,
                    story => onClickedDetailCallback(story, storyStatusMap, ViewType.CharacterStoryList),
                    story => onClickedCallback(story, storyStatusMap, ViewType.CharacterStoryList));
            }

            this._characterNameText.text = characterName;
            this._storyTypeText.text = storyType.ToName();
            // The body image is looked up with the id converted to a string.
            this._characterImage.RequestedAsset = Character.GetDefaultTalkBodyAsset(characterId.ToString());
        }

        public void UpdateView(int storyId, Status storyStatus, UserItem unlockSubStoryUserItem)
        {
            this._unlockSubStoryItemAmountText.text = unlockSubStoryUserItem.Amount.ToString();
            // Only the first row with a matching StoryId is updated, and then the method returns.
            // If no row matches, only the count is changed.
            foreach (Transform child in this._storyList.content)
            {
                var item = child.gameObject.GetComponent<CharacterStoryListViewItem>();
                if (item.StoryId == storyId)
                {
                    item.UpdateStatus(storyStatus);
                    return;
                }
            }
        }

        public void OnclickedBackButton()
        {
            this.DestoryListItems();
        }

        void DestoryListItems()
        {
            foreach (Transform child in this._storyList.content)
            {
                Destroy(child.gameObject);
            }
        }

    }
}
