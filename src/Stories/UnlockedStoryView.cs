/*
 * Shows one unlocked story's type name and title, rebinds the close button to the caller's
 * callback and activates the view. It plays the main release sound for Main stories and the sub
 * sound otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    public class UnlockedStoryView : MonoBehaviour
    {
        [SerializeField]
        private Text _storyTypeName = null;
        [SerializeField]
        private Text _storyName = null;
        [SerializeField]
        private Button _closeButton = null;

        public void Show(Story story, Action onComplete)
        {
            _storyTypeName.text = story.Type.ToName();
            _storyName.text = story.DisplayTitle;

            // Clearing first keeps a single callback per Show call.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() =>
            {
                onComplete();
            });
            gameObject.SetActive(true);
            var soundKey = story.Type == StoryType.Main ? "story_release_main" : "story_release_sub";
            GameKit.Asset se = AssetDictionary.GetSoundEffect(soundKey);
            CommonAudioPlayer.PlaySEAsync(se);
        }
    }
}
