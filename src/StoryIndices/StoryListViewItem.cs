/*
 * Displays one row of the story list. Set stores the story's id for StoryListView.UpdateView to
 * match against, shows the title with an optional subtitle on a second line, picks the status
 * sprite, and binds the detail and read buttons to callbacks that receive the story. UpdateStatus
 * swaps only the sprite, so a row can show a new status without being rebuilt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// ストーリーリストの要素.
    /// </summary>
    [RequireComponent(typeof(LayoutElement), typeof(MaskChecker))]
    public class StoryListViewItem : MonoBehaviour
    {
        /// <summary>
        /// 詳細ボタン.
        /// </summary>
        [SerializeField]
        private Button _detailButton;

        /// <summary>
        /// 読むボタン.
        /// </summary>
        [SerializeField]
        private Button _readButton;

        /// <summary>
        /// タイトル.
        /// </summary>
        [SerializeField]
        private Text _title;

        /// <summary>
        /// ステータス画像.
        /// </summary>
        [SerializeField]
        private Image _statusImage;

        /// <summary>
        /// 未解放の際の画像.
        /// </summary>
        [SerializeField]
        private Sprite _lockedSprite;

        /// <summary>
        /// 未読の際の画像.
        /// </summary>
        [SerializeField]
        private Sprite _unlockedAndUnreadSprite;

        /// <summary>
        /// 読了の際の画像.
        /// </summary>
        [SerializeField]
        private Sprite _readSprite;

        /// <summary>
        /// ストーリーId.
        /// </summary>
        public int StoryId { get; private set; }

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="story">ストーリー.</param>
        /// <param name="status">ストーリーのステータス.</param>
        /// <param name="onClickedDetailCallback">詳細ボタンをタップした際のコールバック.</param>
        /// <param name="onClickedCallback">読むボタンをタップした際のコールバック.</param>
        public void Set(Story story, Status status, Action<Story> onClickedDetailCallback, Action<Story> onClickedCallback)
        {
            StoryId = story.Id;
            gameObject.SetActive(true);
            // Title "A" with subtitle "B" becomes A, a line break, then B; a null or empty
            // subtitle leaves just the title.
            if (!string.IsNullOrEmpty(story.SubTitle))
            {
                var builder = new System.Text.StringBuilder();
                builder.Append(story.Title);
                builder.AppendLine();
                builder.Append(story.SubTitle);
                _title.text = builder.ToString();
            }
            else
            {
                _title.text = story.Title;
            }
            UpdateStatus(status);
            _detailButton.onClick.AddListener(() =>
            {
                onClickedDetailCallback(story);
            });
            // Clearing first means the read button fires only the latest story's callback when the
            // row is reused.
            _readButton.onClick.RemoveAllListeners();
            // The lambda captures story, so the callback gets this row's Story object directly
            // rather than looking it up by id.
            _readButton.onClick.AddListener(() =>
            {
                onClickedCallback(story);
            });
        }

        /// <summary>
        /// ステータスを更新する.
        /// </summary>
        /// <param name="status">ステータス.</param>
        public void UpdateStatus(Status status)
        {
            // Status values outside these three cases keep the previous sprite.
            switch (status)
            {
                case Status.Locked:
                    _statusImage.sprite = _lockedSprite;
                    break;
                case Status.UnlockedAndUnread:
                    _statusImage.sprite = _unlockedAndUnreadSprite;
                    break;
                case Status.Read:
                    _statusImage.sprite = _readSprite;
                    break;
            }
        }
    }
}
