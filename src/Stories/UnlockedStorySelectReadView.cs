/*
 * Shows one unlocked story's type and title and binds a close button and a read-next button to the
 * caller's callbacks. It then activates the view and plays the main release sound for Main stories
 * and the sub sound otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    public class UnlockedStorySelectReadView : MonoBehaviour
    {
        [SerializeField]
        private Text _storyTypeName = null;
        [SerializeField]
        private Text _storyName = null;
        [SerializeField]
        private Button _closeButton = null;
        [SerializeField]
        private Button _readNextStoryButton = null;

        public void Show(Story story, Action readNextStory, Action onComplete)
        {
            _storyTypeName.text = story.Type.ToName();
            _storyName.text = story.DisplayTitle;
            // Each button drops its earlier listeners first, so a reused view fires only the
            // callbacks passed to the latest Show.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() =>
            {
                onComplete();
            });
            _readNextStoryButton.onClick.RemoveAllListeners();
            _readNextStoryButton.onClick.AddListener(() =>
            {
                readNextStory();
            });
            gameObject.SetActive(true);
            var soundKey = story.Type == StoryType.Main ? "story_release_main" : "story_release_sub";
            GameKit.Asset se = AssetDictionary.GetSoundEffect(soundKey);
            CommonAudioPlayer.PlaySEAsync(se);
        }
    }
}
