/*
 * Shows the quest-failed panel. It displays the last mission's character image, name, HP text and
 * gauge, the session status window, and a retry confirmation message. Show disconnects both
 * buttons and stores the caller's actions in fields. A coroutine reconnects the buttons only after
 * the caller-supplied entry animator has played through, so taps during the slide-in are ignored.
 * The lambdas read the fields when clicked, so a later Show changes which actions run.
 */
using System;
using System.Collections;
using Lorderix.Structures.Quests;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Lorderix.QuestResults
{
    public class QuestFailedResult1View : MonoBehaviour
    {
        [SerializeField]
        private Button _retryButton = null;

        [SerializeField]
        private Button _giveupButton = null;

        [SerializeField]
        private StatusWindow _statusWindow = null;

        [SerializeField]
        private AsyncTextureLoader _lastMissionCharacterImage = null;

        [SerializeField]
        private Text _lastMissionCharacterName = null;

        [SerializeField]
        private Text _lastMissionCharacterValue = null;

        [SerializeField]
        private Slider _lastMissionCharacterGauge = null;

        [SerializeField]
        private Text _retryConfirmMessageLabel = null;

        private Animator _entryAnimator;

        private Action _onClickedRetryButton;
        private Action _onClickedGiveUpButton;

        public void Show(ViewSessionStatus status, string retryConfirmMessage, QuestMission mission, int currentHp, Animator entryAnimator, Action onClickedRetryButton, Action onClickedGiveUpButton)
        {
            gameObject.SetActive(true);
            _entryAnimator = entryAnimator;
            
            _lastMissionCharacterImage.RequestedAsset = Character.GetSmallImageAsset(mission.CharacterId);
            _lastMissionCharacterName.text = mission.Name;
            _lastMissionCharacterValue.text = currentHp + "/" + mission.Hp;
            // The float cast avoids integer division. For example, 30 of 120 HP gives 0.25 rather
            // than 0.
            _lastMissionCharacterGauge.normalizedValue = (float) currentHp / mission.Hp;
            // Luck is shown against a fixed maximum of 5, and tension against
            // ServerConsts.QuestTensionMax.
            _statusWindow.Show(status.Luck, 5, status.Tension, ServerConsts.QuestTensionMax, status.Stamina);
            _retryConfirmMessageLabel.text = retryConfirmMessage;
            
            _retryButton.onClick.RemoveAllListeners();
            _giveupButton.onClick.RemoveAllListeners();
            _onClickedRetryButton = onClickedRetryButton;
            _onClickedGiveUpButton = onClickedGiveUpButton;

            StartCoroutine(WaitSlideAnimationFinish());
        }

        IEnumerator WaitSlideAnimationFinish()
        {
            // Polls each frame until the entry animator's current layer-0 state has played once.
            while (_entryAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            yield return null;
            _retryButton.onClick.RemoveAllListeners();
            _retryButton.onClick.AddListener(() => { _onClickedRetryButton();});
            _giveupButton.onClick.RemoveAllListeners();
            _giveupButton.onClick.AddListener(() => { _onClickedGiveUpButton();});
        }
    }
}
