/*
 * Dialog for a locked story. Show rebuilds one text row per unlock condition and sets the title.
 * When the story accepts the sub-story ticket, it also shows the item image, name and owned count.
 * In that case the use button is enabled only after the ticket's start time has passed and at
 * least one item is owned. The dialog is activated last, after all content is filled, and Hide
 * deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// 未解放ストーリーを読もうとした時に開くビュー. 解放条件（一定時間とアイテム）と、解放するかどうか聞いてくる表示になる.
    /// </summary>
    public class UnlockConditionView : MonoBehaviour
    {
        /// <summary>
        /// アイテム画像.
        /// </summary>
        [SerializeField]
        private AsyncTextureLoader _itemImage;

        /// <summary>
        /// タイトル.
        /// </summary>
        [SerializeField]
        private Text _title;

        /// <summary>
        /// アイテム名.
        /// </summary>
        [SerializeField]
        private Text _itemName;

        /// <summary>
        /// アイテムの数.
        /// </summary>
        [SerializeField]
        private Text _itemAmount;

        /// <summary>
        /// 解放条件の親.
        /// </summary>
        [SerializeField]
        private RectTransform _conditionsParent;

        /// <summary>
        /// プレハブ.
        /// </summary>
        [SerializeField]
        private GameObject _unlockConditionItemPrefab;

        /// <summary>
        /// 日付.
        /// </summary>
        [SerializeField]
        private Text _beganAt;

        /// <summary>
        /// 使用ボタン.
        /// </summary>
        [SerializeField]
        private Button _useButton;

        /// <summary>
        /// アイテムの視点.
        /// </summary>
        [SerializeField]
        private GameObject _unlockItemView;

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="unlockSubStoryItem">解放アイテム.</param>
        /// <param name="unlockSubStoryUserItem">ユーザーのアイテム.</param>
        /// <param name="story">ストーリー.</param>
        /// <param name="onClickedUseButton">使用したボタンが押された際のコールバック.</param>
        public void Show(Item unlockSubStoryItem, UserItem unlockSubStoryUserItem, Story story, Action onClickedUseButton)
        {
            // Previous condition rows are destroyed, taking effect at the end of the frame, before
            // the new rows are added.
            foreach (RectTransform n in _conditionsParent) {
                Destroy(n.gameObject);
            }
            foreach (var text in story.UnlockConditionTexts) {
                var obj = Instantiate(_unlockConditionItemPrefab);
                obj.transform.SetParent(_conditionsParent, false);
                // The condition prefab's root must carry a Text component; otherwise GetComponent
                // returns null and setting text throws.
                obj.GetComponent<Text>().text = text;
            }
            _title.text = story.DisplayTitle;
            if (story.UsableSubstoryTicket)
            {
                _unlockItemView.SetActive(true);
                _itemImage.RequestedAsset = unlockSubStoryItem.FrameImageAsset;
                _itemName.text = unlockSubStoryItem.Name;
                // The owned count is followed by a counter suffix, e.g. 3 becomes "3個".
                _itemAmount.text = unlockSubStoryUserItem.Amount + "個";
                // Compared against the device's local clock; a start time equal to now already
                // counts as available.
                var available = story.UsableSubstoryTicketBeganAt <= DateTime.Now;
                // Before the start time, the date is formatted as year, month and day with
                // Japanese unit characters, followed by an availability note; once available, the
                // text is empty.
                _beganAt.text = available ? string.Empty : story.UsableSubstoryTicketBeganAt.ToString("yyyy年M月d日") + "より開放可能";
                // Both conditions are needed: for example, an available ticket with 0 items owned
                // leaves the button disabled.
                _useButton.interactable = available && unlockSubStoryUserItem.Amount > 0;
                // Cleared first, so reopening the dialog for another story does not also run the
                // earlier callback.
                _useButton.onClick.RemoveAllListeners();
                _useButton.onClick.AddListener(() =>
                {
                    onClickedUseButton();
                });
            }
            else
            {
                // Stories without ticket support show only the title and condition rows.
                _unlockItemView.SetActive(false);
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// ビュー非表示.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
