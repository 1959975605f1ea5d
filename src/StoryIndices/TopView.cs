/*
 * Entry screen of the story index with main, sub and character category buttons. Show fills the
 * main and sub buttons' count texts and unread badges from the response map and rebinds all three
 * buttons, each reporting its TopCategory. Old listeners are cleared before binding, so repeated
 * Show calls leave one callback per button. The character button gets no counts.
 */
using System;
using Lorderix.API.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// 機能のはじまりとなるビュー. 初回に開くビュー.
    /// </summary>
    public class TopView : MonoBehaviour
    {
        /// <summary>
        /// メインストリーへのボタン.
        /// </summary>
        [SerializeField]
        private Button _mainStoryButton;

        [SerializeField]
        private Text _mainStoryCountTextArea;

        [SerializeField]
        private UnlockedUnreadIcon _mainUnlockedUnreadIcon;


        [SerializeField]
        private Button _subStoryButton;

        [SerializeField]
        private Text _subStoryCountTextArea;

        [SerializeField]
        private UnlockedUnreadIcon _subUnlockedUnreadIcon;


        [SerializeField]
        private Button _characterStoryButton;

        /// <summary>
        /// 一度ロードしているかフラグ.
        /// </summary>
        public bool Loaded { get; private set; }

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="response"> レスポンス.</param>
        /// <param name="onClickedCallback">各ストーリー分類をクリックした際のコールバック.</param>
        public void Show(TopResponse response, Action<TopCategory> onClickedCallback)
        {
            // Set on every Show and never cleared in this class.
            Loaded = true;
            // The map needs TopCategory.Main and TopCategory.Sub entries; TopCategory.Character is
            // not read from it.
            _mainUnlockedUnreadIcon.Show(response.StoryTypesStatusCountMap[TopCategory.Main].UnlockedAndUnreadCount);
            _mainStoryCountTextArea.text = response.StoryTypesStatusCountMap[TopCategory.Main].Text;
            _mainStoryButton.onClick.RemoveAllListeners();
            _mainStoryButton.onClick.AddListener(() =>{onClickedCallback(TopCategory.Main);});
            _subUnlockedUnreadIcon.Show(response.StoryTypesStatusCountMap[TopCategory.Sub].UnlockedAndUnreadCount);
            _subStoryCountTextArea.text = response.StoryTypesStatusCountMap[TopCategory.Sub].Text;
            _subStoryButton.onClick.RemoveAllListeners();
            _subStoryButton.onClick.AddListener(() =>{onClickedCallback(TopCategory.Sub);});
            _characterStoryButton.onClick.RemoveAllListeners();
            _characterStoryButton.onClick.AddListener(() =>{onClickedCallback(TopCategory.Character);});
        }
    }
}
