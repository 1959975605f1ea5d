/*
 * Drives a quest result page showing per-card experience, the player's experience window and a
 * status window. Initialize starts two asynchronous loads tracked by the observer: one attaches a
 * level-up animator above each card item and then initializes the exp window, and the other
 * creates the touch-screen prompt. Show draws the starting state, waits for the entry animator to
 * finish, starts every animation and only then enables the tap handler. That handler skips
 * unfinished animations or, once all are completed, runs the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using UnityEngine.UI;

using Lorderix.Structures;
using Lorderix.Structures.Quests;
using Lorderix.UserModifications;

namespace Lorderix.QuestResults
{
    public class QuestClearResult1View : MonoBehaviour
    {
        [SerializeField]
        private List<CharacterExpItem> _characterExpItems = new List<CharacterExpItem>();
        [SerializeField]
        private ExpWindow _expWindow;
        [SerializeField]
        private StatusWindow _statusWindow;
        [SerializeField]
        private Button _touchScreenButton;


        List<Animator> _questCardLevelUpAnimations = new List<Animator>();
        Animator _entryAnimator;
        GameObject _touchScreenAnimation;

        public void Initialize(MultiProcessObserver observer)
        {
            // The count is raised before each load and lowered in its callback, so the observer
            // sees completion only after both loads and the exp window's own load are done.
            observer.IncreaseProcessCount();
            LorderixAnimationUtil.LoadAsync("questcardlevelup", prefab =>
            {
                for (var i = 0; i < _characterExpItems.Count; i++)
                {
                    var item = Instantiate(prefab);
                    item.transform.SetParent(_characterExpItems[i].transform, false);
                    item.transform.localPosition = new Vector3(0, 60, 0);
                    var animation = item.GetComponentInChildren<Animator>(true);
                    animation.gameObject.SetActive(false);
                    _questCardLevelUpAnimations.Add(animation);
                }
                _expWindow.Initialize(()=> { observer.DecreaseProcessCount(); });
            });
            observer.IncreaseProcessCount();
            LorderixAnimationUtil.LoadAsync("TouchScreen", prefab =>
            {
                _touchScreenAnimation = Instantiate(prefab);
                _touchScreenAnimation.transform.SetParent(transform, false);
                _touchScreenAnimation.transform.localPosition = new Vector3(0, 15, 0);
                _touchScreenAnimation.SetActive(false);
                observer.DecreaseProcessCount();
            });
        }

        public void Show(UserModification mod, ViewSessionStatus status, List<ViewCardBattle> cards, List<CardDiff> cardDiffs, Dictionary<int, int> cardLevelExpMap, Animator entryAnimator, Action callback)
        {
            gameObject.SetActive(true);
            _entryAnimator = entryAnimator;
            _expWindow.Show(mod);
            _statusWindow.Show(status.Luck, 5, status.Tension, ServerConsts.QuestTensionMax, status.Stamina);
            // Items and cards are paired by index, so cards needs at least as many entries as
            // there are items, and Initialize must already have loaded the level-up animators.
            for (var i = 0; i < _characterExpItems.Count; i++)
            {
                var card = cards[i];
                // A card with no diff gets null, which makes its item show the static state; more
                // than one diff for the same card id throws.
                var diff = cardDiffs.SingleOrDefault(x => x.Card.Id == card.Card.Id);
                var characterExpItem = _characterExpItems[i];
                characterExpItem.Show(card, diff, cardLevelExpMap, _questCardLevelUpAnimations[i]);
            }
            CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("card_grow_up"));
            // Clearing the listeners here leaves the button inert until the entry slide ends.
            _touchScreenButton.onClick.RemoveAllListeners();

            StartCoroutine(WaitSlideAnimationFinish(callback));
        }

        private IEnumerator WaitSlideAnimationFinish(Action callback)
        {
            // Polls layer 0 of the entry animator each frame until its current state has played
            // through once.
            while (_entryAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }
            foreach (var item in _characterExpItems)
            {
                item.StartAnimation();
            }
            _expWindow.StartAnimation();
            // One frame passes after the animations start before the tap handler is bound.
            yield return null;

            _touchScreenButton.onClick.RemoveAllListeners();
            _touchScreenButton.onClick.AddListener(() =>
            {
                OnClickedTouchScreenButton(callback);
            });
            _touchScreenAnimation.SetActive(true);
        }

        private void OnClickedTouchScreenButton(Action callback)
        {
            if (_characterExpItems.All(a => a.Completed) && _expWindow.Completed)
            {
                callback();
            }
            else
            {
                foreach (var item in _characterExpItems)
                    item.SkipAnimation();
                _expWindow.SkipAnimation();
            }
        }
    }
}
