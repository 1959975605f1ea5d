/*
 * Shows a quest-clear result panel with one love-point item per character and a tension bonus
 * line. Initialize loads two animation prefabs asynchronously. One is a level-up animation copied
 * under each item, and the other is a touch-screen prompt. Each load is counted on the observer so
 * the caller can wait for both. Show fills each item from the diff at the same index, and a
 * coroutine waits for the popup animator before it starts the item animations and connects the
 * screen button. Show depends on Initialize having finished, because it indexes
 * _loveLevelUpAnimations and the coroutine activates _touchScreenAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.UserModifications;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Lorderix.QuestResults
{
    public class QuestClearResult2View : MonoBehaviour
    {
        [SerializeField]
        private Text _tensionBonus = null;

        [SerializeField]
        private Button _touchScreenButton = null;

        [SerializeField]
        private List<CharacterLovePtItem> _characterLovePtItems = new List<CharacterLovePtItem>();

        [SerializeField]
        private Animator _popup = null;

        /// <summary>
        /// Filled in Initialize with one animator per love-point item, in the same order, so index
        /// i pairs with _characterLovePtItems[i].
        /// </summary>
        private readonly List<Animator> _loveLevelUpAnimations = new List<Animator>();

        private GameObject _touchScreenAnimation;

        public void Initialize(MultiProcessObserver observer)
        {
            // Each increase is matched by a decrease inside its load callback, so the observer's
            // count returns to where it started only after both prefabs are placed.
            observer.IncreaseProcessCount();
            LorderixAnimationUtil.LoadAsync("QuestLoveLevelUp", prefab =>
            {
                for (var i = 0; i < _characterLovePtItems.Count; ++i)
                {
                    var loveLevelUp = Instantiate(prefab);
                    loveLevelUp.transform.SetParent(_characterLovePtItems[i].transform, false);
                    loveLevelUp.transform.localPosition = new Vector3(-48f, 82f, 0f);
                    loveLevelUp.SetActive(false);
                    _loveLevelUpAnimations.Add(loveLevelUp.GetComponentInChildren<Animator>(true));
                }
                observer.DecreaseProcessCount();
            });

            observer.IncreaseProcessCount();
            LorderixAnimationUtil.LoadAsync("TouchScreen", prefab =>
            {
                _touchScreenAnimation = Instantiate(prefab);
                _touchScreenAnimation.transform.SetParent(transform, false);
                _touchScreenAnimation.transform.localPosition = new Vector3(0f, 15f, 0f);
                _touchScreenAnimation.SetActive(false);
                observer.DecreaseProcessCount();
            });
        }

        public void Show(List<CharacterDiff> characterDiffs, int tensionBonus, System.Action callback)
        {
            gameObject.SetActive(true);
            for (var i = 0; i < _characterLovePtItems.Count; ++i)
            {
                var characterLovePtItem = _characterLovePtItems[i];
                // Items without a matching diff are hidden, and extra diffs are ignored. For
                // example, 3 items and 2 diffs hide item index 2.
                if (i < characterDiffs.Count)
                {
                    var characterDiff = characterDiffs[i];
                    characterLovePtItem.Show(characterDiff, _loveLevelUpAnimations[i]);
                }
                else
                {
                    characterLovePtItem.gameObject.SetActive(false);
                }
            }
            
            _tensionBonus.text = "<color=#FD62B9>TENSIONボーナス</color>   <color=#1EBA00>" + tensionBonus + "%UP</color>";
            // Clearing listeners here means taps during the popup animation do nothing until the
            // coroutine adds the handler again.
            _touchScreenButton.onClick.RemoveAllListeners();

            StartCoroutine(WaitPopupAnimationFinish(callback));
        }

        private IEnumerator WaitPopupAnimationFinish(System.Action callback)
        {
            // normalizedTime reaches 1.0 when the current layer-0 state finishes its first
            // play-through. The check is polled once per frame.
            while (_popup.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            foreach (var item in _characterLovePtItems)
            {
                item.StartAnimation();
            }

            // Waits one more frame after the item animations start before the button accepts taps.
            yield return null;
            _touchScreenButton.onClick.RemoveAllListeners();
            _touchScreenButton.onClick.AddListener(() => OnClickedTouchScreenButton(callback));
            _touchScreenAnimation.SetActive(true);
        }

        private void OnClickedTouchScreenButton(System.Action callback)
        {
            // Tapping before every item is Completed only skips the running animations, and a
            // later tap runs the callback. All is true for an empty list, so then the first tap
            // runs the callback.
            if (_characterLovePtItems.All(a => a.Completed))
            {
                callback();
            }
            else
            {
                foreach (var item in _characterLovePtItems)
                {
                    item.SkipAnimation();
                }
            }
        }
    }
}
