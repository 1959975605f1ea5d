/*
 * Fills a story's detail panel with the display title, the writer name, a row of cast entries and
 * one action button. Show clears the previous cast entries and creates one entry per actress, up
 * to ShowActressMax. When there are more actresses, the last slot becomes a single entry showing
 * how many were left out. UpdateStatus then binds the button: locked stories get an unlock-style
 * label and the unlock callback, and all others get the read label and the read callback.
 * UpdateStatus can also be called alone to switch the button after a status change.
 */
using System;
using System.Linq;
using Lorderix.API.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    public class StoryDetailView : MonoBehaviour
    {
        /// <summary>
        /// Maximum number of cast slots; when there are more actresses, one slot becomes the
        /// overflow counter. For example, 10 actresses give 6 named entries plus a counter showing
        /// 4.
        /// </summary>
        private const int ShowActressMax = 7;

        [SerializeField]
        private Text _storyName;

        [SerializeField]
        private Text _writerName;

        [SerializeField]
        private GameObject _actressCharacterPrefab;

        [SerializeField]
        private RectTransform _actressCharacterParent;

        [SerializeField]
        private Button _readOrUnlockButton;

        [SerializeField]
        private Text _buttonText;

        public void Show(GetStoryDetailResponse response, Status storyStatus, Action onClickedUnlockButton, Action onClickedReadButton)
        {
            gameObject.SetActive(true);
            _storyName.text = response.Story.DisplayTitle;
            _writerName.text = response.WriterName;
            // Old cast entries are destroyed before new ones are created; the destruction
            // completes at the end of the frame.
            foreach (RectTransform n in _actressCharacterParent) {
                Destroy(n.gameObject);
            }

            // Exactly 7 actresses still fit without an overflow counter.
            if (response.Actresses.Count <= ShowActressMax)
            {
                foreach (var actress in response.Actresses)
                {
                    CreateActressObject(actress, response.Characters);
                }
            }
            else
            {
                for(var i = 0; i < ShowActressMax - 1; i++)
                {
                    CreateActressObject(response.Actresses[i], response.Characters);
                }

                var obj = Instantiate(_actressCharacterPrefab);
                obj.transform.SetParent(_actressCharacterParent, false);
                var actressCharacter = obj.GetComponent<ActressCharacter>();
                actressCharacter.ShowActresses(response.Actresses.Count - (ShowActressMax - 1));
            }

            UpdateStatus(response.Story, storyStatus, onClickedUnlockButton, onClickedReadButton);
        }

        public void UpdateStatus(Story story, Status storyStatus, Action onClickedUnlockButton, Action onClickedReadButton)
        {
            // Cleared first, so repeated calls leave exactly one handler on the button.
            _readOrUnlockButton.onClick.RemoveAllListeners();
            if (storyStatus == Status.Locked)
            {
                // For a locked story, the label depends on UsableSubstoryTicket, choosing between
                // an unlock label and an unlock-conditions label; both cases call
                // onClickedUnlockButton.
                _buttonText.text = story.UsableSubstoryTicket ? "解放する" : "解放条件";
                _readOrUnlockButton.onClick.AddListener(() =>
                {
                    onClickedUnlockButton();
                });
            }
            else
            {
                _buttonText.text = "読む";
                _readOrUnlockButton.onClick.AddListener(() =>
                {
                    onClickedReadButton();
                });
            }
        }

        private void CreateActressObject(StoryActress actress, System.Collections.Generic.List<Character> characters)
        {
            var obj = Instantiate(_actressCharacterPrefab);
            obj.transform.SetParent(_actressCharacterParent, false);
            var actressCharacter = obj.GetComponent<ActressCharacter>();
            // Single throws InvalidOperationException unless exactly one character has the
            // actress's CharacterId, so the character list must hold each cast member once.
            actressCharacter.ShowActress(actress.CharacterId, characters.Single(x => x.Id == actress.CharacterId).Name);
        }

        public void OnclickedCloseButton()
        {
            gameObject.SetActive(false);
        }

    }
}
