/*
 * Shows a popup for the first story a modification unlocked and plays a main or sub sound chosen
 * by its type. The stored callback runs once when the popup is closed. With no unlocked stories,
 * the callback runs at once and the popup stays hidden.
 */
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardModificationAnimationScenes
{
    public class UnlockStoryResultView : MonoBehaviour
    {
        [SerializeField]
        private Text _storyTypeName;
        [SerializeField]
        private Text _storyName;

        public void Show(UserModification modification, System.Action callback)
        {
            if (modification.UnlockedStories.Count == 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            // Only the first unlocked story is shown; any others are not displayed.
            var story = modification.UnlockedStories[0];

            _callback = callback;
            _storyTypeName.text = story.Type.ToName();
            _storyName.text = story.DisplayTitle;
            gameObject.SetActive(true);

            string sfxKey = modification.UnlockedStories[0].Type == StoryType.Main ? "story_release_main" : "story_release_sub";
            var asset = AssetDictionary.GetSoundEffect(sfxKey);
            CommonAudioPlayer.PlaySEAsync(asset, 1f);

        }

        public void OnClickedCloseButton()
        {
            gameObject.SetActive(false);
            if (_callback != null)
            {
                _callback();
                // Cleared so a repeated close does not run the callback twice.
                _callback = null;
            }
        }

        private System.Action _callback;
    }
}
