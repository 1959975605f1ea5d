/*
 * Shows a character's story categories as four buttons for main, sub, love and other stories. Each
 * button has a count text and an unread badge taken from the response map, and the view also shows
 * the character's name and a body image requested by character id. Show adds one click listener
 * per button that reports its StoryType, and OnclickedBackButton removes those listeners and
 * clears Loaded. Because Show only adds listeners, OnclickedBackButton has to run before the next
 * Show for each click to fire its callback once.
 */
using System;
using Lorderix.API.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// ストーリーの分類の一覧ビュー。
    /// </summary>
    public class StoryTypeListView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Button _mainStoryButton;

        [SerializeField]
        private Text _mainCountsText;

        [SerializeField]
        private UnlockedUnreadIcon _mainUnlockedUnreadIcon;

        [SerializeField]
        private Button _subStoryButton;

        [SerializeField]
        private Text _subCountsText;

        [SerializeField]
        private UnlockedUnreadIcon _subUnlockedUnreadIcon;

        [SerializeField]
        private Button _loveStoryButton;

        [SerializeField]
        private Text _loveCountsText;

        [SerializeField]
        private UnlockedUnreadIcon _loveUnlockedUnreadIcon;

        [SerializeField]
        private Button _otherStoryButton;

        [SerializeField]
        private Text _otherCountsText;

        [SerializeField]
        private UnlockedUnreadIcon _otherUnlockedUnreadIcon;

        [SerializeField]
        private AsyncTextureLoader _characterImage;

        /// <summary>
        /// 一度ロードしているかフラグ.
        /// </summary>
        public bool Loaded { get; private set; }

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="response">サーバからのレスポンス.</param>
        /// <param name="characterId">キャラクターId.</param>
        /// <param name="characterName">キャラクター名.</param>
        /// <param name="onClickedCallback">各リストを選択した際のコールバック.</param>
        public void Show(GetCharacterStoryTypesResponse response, int characterId, string characterName, Action<StoryType> onClickedCallback)
        {
            // Stays true until OnclickedBackButton clears it.
            Loaded = true;
            _title.text = characterName;
            _mainStoryButton.onClick.AddListener(() => {  onClickedCallback(StoryType.Main); } );
            // The map is indexed directly, so it must hold an entry for each of the four StoryType
            // keys read here.
            _mainCountsText.text = response.StoryTypesStatusCountMap[StoryType.Main].Text;
            _mainUnlockedUnreadIcon.Show(response.StoryTypesStatusCountMap[StoryType.Main].UnlockedAndUnreadCount);
            _subStoryButton.onClick.AddListener(() => {  onClickedCallback(StoryType.Sub); } );
            _subCountsText.text = response.StoryTypesStatusCountMap[StoryType.Sub].Text;
            _subUnlockedUnreadIcon.Show(response.StoryTypesStatusCountMap[StoryType.Sub].UnlockedAndUnreadCount);
            _loveStoryButton.onClick.AddListener(() => {  onClickedCallback(StoryType.Love); } );
            _loveCountsText.text = response.StoryTypesStatusCountMap[StoryType.Love].Text;
            _loveUnlockedUnreadIcon.Show(response.StoryTypesStatusCountMap[StoryType.Love].UnlockedAndUnreadCount);
            _otherStoryButton.onClick.AddListener(() => {  onClickedCallback(StoryType.Other); } );
            _otherCountsText.text = response.StoryTypesStatusCountMap[StoryType.Other].Text;
            _otherUnlockedUnreadIcon.Show(response.StoryTypesStatusCountMap[StoryType.Other].UnlockedAndUnreadCount);
            // The asset name comes from Character.GetDefaultTalkBodyAsset given the id's decimal
            // text; setting RequestedAsset hands it to the texture loader.
            _characterImage.RequestedAsset = Character.GetDefaultTalkBodyAsset(characterId.ToString());
        }

        /// <summary>
        /// Removes the listeners Show added; texts, badges and the image keep their last values.
        /// </summary>
        public void OnclickedBackButton()
        {
            _mainStoryButton.onClick.RemoveAllListeners();
            _subStoryButton.onClick.RemoveAllListeners();
            _loveStoryButton.onClick.RemoveAllListeners();
            _otherStoryButton.onClick.RemoveAllListeners();
            Loaded = false;
        }
    }
}
