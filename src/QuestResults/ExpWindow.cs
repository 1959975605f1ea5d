/*
 * Shows the player's own level and experience gain. Initialize must finish before StartAnimation,
 * since it loads and attaches the level-up animator that the coroutine plays, and Show then draws
 * the starting level and the gain text from the modification. The coroutine eases the total exp
 * over two seconds and raises the level each time LevelExpMap[level] is reached. SkipAnimation
 * jumps to the final state, taking the level from the user service rather than from the
 * modification.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameKit;
using Lorderix.UserModifications;

namespace Lorderix.QuestResults
{
    public class ExpWindow : MonoBehaviour
    {
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Text _increasedExp;
        [SerializeField]
        private Text _expValue;
        [SerializeField]
        private Slider _expSlider;
        TimeEasingValue _timeEasyingValue = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);

        UserModification _mod;
        IEnumerator _userLevelUpAnimationCoroutine;
        Animator _userLevelUpAnimation;

        public void Initialize(Action complete)
        {
            // The prefab loads asynchronously, and complete runs inside the load callback after
            // the animator has been attached and hidden; complete may be null.
            LorderixAnimationUtil.LoadAsync("UserLevelUP", prefab =>
            {
                var gameObject = Instantiate(prefab);
                gameObject.transform.SetParent(transform, false);
                gameObject.transform.localPosition = new Vector3(0, 24, 0);
                _userLevelUpAnimation = gameObject.GetComponentInChildren<Animator>(true);
                _userLevelUpAnimation.gameObject.SetActive(false);
                if (complete != null)
                    complete();
            });
        }

        public void Show(UserModification mod)
        {
            _mod = mod;
            _increasedExp.text = "+" + (mod.CurrentUserTotalExp - mod.PreviousUserTotalExp).ToString() + "UP";

            SetLevel(_mod.PreviousUserLevel);
            SetExp(_mod.PreviousUserLevel, _mod.PreviousUserTotalExp);
        }

        public void StartAnimation()
        {
            StartCoroutine(IncreaseExpAnimation());
        }

        public void SkipAnimation()
        {
            StopAllCoroutines();
            _timeEasyingValue.JumpTo(_timeEasyingValue.ToValue);
            var level = SingletonInstance<UserService>.SharedInstance.User.Level;
            SetLevel(level);
            SetExp(level, _mod.CurrentUserTotalExp);
        }

        public bool Completed {
            get { return _timeEasyingValue.Completed; }
        }

        private IEnumerator IncreaseExpAnimation()
        {
            _timeEasyingValue.Ease(_mod.PreviousUserTotalExp, _mod.CurrentUserTotalExp, 2.0f);
            
            var level = _mod.PreviousUserLevel;
            SetLevel(level);

            while (true)
            {
                // LevelExpMap[level] is the total that ends a level. Easing from 80 to 200 with
                // 1:100 and 2:250 lifts level 1 to level 2 at 100, then shows 50/150 at 150.
                if (_timeEasyingValue.Value >= _mod.LevelExpMap[level])
                {
                    _userLevelUpAnimation.gameObject.SetActive(true);
                    _userLevelUpAnimation.Play("LevelUP");
                    CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("level_up"));

                    level++;
                    SetLevel(level);
                    SetExp(level, (int)_timeEasyingValue.Value);
                }
                else
                {
                    SetExp(level, (int)_timeEasyingValue.Value);
                }

                // Breaks only once easing is done and no threshold remains crossed, so several
                // level-ups are processed one per frame even after completion.
                if (_timeEasyingValue.Completed && _timeEasyingValue.Value < _mod.LevelExpMap[level])
                {
                    break;
                }

                yield return null;
            }
        }

        private void SetLevel(int level)
        {
            _level.text = level.ToString();
            _expSlider.minValue = _mod.LevelExpMap[level - 1];
            _expSlider.maxValue = _mod.LevelExpMap[level];
        }

        private void SetExp(int level, int exp)
        {
            // Text is progress within the level over that level's span; the slider takes the raw
            // total because SetLevel already set its range.
            _expValue.text = (exp - _mod.LevelExpMap[level - 1]).ToString() + "/" + (_mod.LevelExpMap[level] - _mod.LevelExpMap[level - 1]).ToString();
            _expSlider.value = exp;
        }
    }
}
