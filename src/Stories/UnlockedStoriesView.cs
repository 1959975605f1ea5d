/*
 * Rebuilds a popup that lists newly unlocked stories, hooks the close button to the caller's
 * callback and plays a release sound. It then reveals the inner window after a 0.2 second wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    public class UnlockedStoriesView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefab = null;
        [SerializeField]
        private RectTransform _content = null;
        [SerializeField]
        private Button _closeButton = null;
        [SerializeField]
        private GameObject _window = null;

        public void Show(List<Story> stories, Action onComplete)
        {
            // Destroys entries left from a previous call so that repeated Show calls do not pile
            // up items.
            foreach (RectTransform item in _content)
            {
                Destroy(item.gameObject);
            }

            foreach (var story in stories)
            {
                var item = Instantiate(_prefab);
                item.transform.SetParent(_content, false);
                item.GetComponent<UnlockedStoryItem>().Show(story);
            }

            // Removing old listeners keeps only this call's callback; otherwise each Show would
            // add another invocation to the close button.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() =>
            {
                onComplete();
            });
            // Any Main story in the list selects the main sound, even when the others are sub
            // stories; an empty list selects the sub sound.
            var soundKey = stories.Select(_ => _.Type).Contains(StoryType.Main) ? "story_release_main" : "story_release_sub";
            GameKit.Asset se = AssetDictionary.GetSoundEffect(soundKey);
            CommonAudioPlayer.PlaySEAsync(se);
            gameObject.SetActive(true);
            _window.SetActive(false);
            GameKit.ActionChainManager.Create()
            .Wait(0.2f)
            .Add(() =>
            {
                _window.SetActive(true);
            })
            .Execute();
        }
    }
}
