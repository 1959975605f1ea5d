/*
 * Story menu. Opening it stops auto play; the cancel, log and auto buttons each close the menu,
 * the latter two opening the log or toggling auto on the StoryView. Hide UI deactivates every hide
 * target and shows an unhide modal; clicking that modal reactivates them all.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    public class SettingView : MonoBehaviour
    {
        [SerializeField]
        private LogView _logView;

        [SerializeField]
        private StoryView _storyView;

        [SerializeField]
        private GameObject _mainView;

        [SerializeField]
        private GameObject _unhideModal;

        [SerializeField]
        private GameObject[] _hideTargets;

        public void OnClickedSettingButton()
        {
            _mainView.SetActive(true);
            // Auto play is stopped whenever the menu opens.
            _storyView.StopAuto();
        }

        public void OnClickedCancelButton()
        {
            _mainView.SetActive(false);
        }

        public void OnClickedLogButton()
        {
            _mainView.SetActive(false);
            // The log receives StoryView's current TalkLogs list.
            _logView.Show(_storyView.TalkLogs);
        }

        public void OnClickedPlayAutoButton()
        {
            _storyView.OnClickedAutoButton();
            _mainView.SetActive(false);
        }

        public void OnClickedHideUIButton()
        {
            foreach(var target in _hideTargets)
            {
                target.SetActive(false);
            }
            _unhideModal.gameObject.SetActive(true);
        }

        public void OnClickedUnhideModal()
        {
            foreach (var target in _hideTargets)
            {
                // Every target is set active, whatever its state before hiding.
                target.SetActive(true);
            }
            _unhideModal.gameObject.SetActive(false);
        }
    }
}
