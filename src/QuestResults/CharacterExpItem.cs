/*
 * Shows one card's experience gain and animates its bar from the old total to the new one. Level
 * and exp are turned into a running total through the level map, where map[n] is the total that
 * ends level n, so a level's bar spans map[level-1] to map[level]. Show draws either the gain text
 * or a static final state, StartAnimation eases the total over two seconds and plays the shared
 * level-up animator at each threshold, and SkipAnimation jumps to the final values.
 */
using System.Collections.Generic;
using System.Collections;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

using Lorderix.Structures;
using Lorderix.UserModifications;

namespace Lorderix.QuestResults
{
    public class CharacterExpItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _characterImage;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Text _increasedExpText;
        [SerializeField]
        private Text _expValue;
        [SerializeField]
        private Slider _expSlider;

        private TimeEasingValue _timeEasyingValue = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);

        private CardDiff _diff;
        private Dictionary<int, int> _levelExpMap;
        private Animator _cardLevelUpAnimation;

        private int PreviousTotalExp
        {
            get { return TotalExp(_diff.PreviousLevel, _diff.PreviousExp);}
        }
        private int NewTotalExp
        {
            get { return TotalExp(_diff.NewLevel, _diff.NewExp); }
        }
        private int IncreasedExp { get { return NewTotalExp - PreviousTotalExp; } }

        public void Show(ViewCardBattle card, CardDiff cardDiff, Dictionary<int, int> levelExpMap, Animator cardLevelUpAnimation)
        {
            _diff = cardDiff;
            _levelExpMap = levelExpMap;
            _characterImage.RequestedAsset = card.SquareFrameImageAsset;
            _cardLevelUpAnimation = cardLevelUpAnimation;

            // The animated path needs a diff with real growth; otherwise the card's current level
            // and exp are drawn directly and no gain text is shown.
            if (_diff != null && PreviousTotalExp < NewTotalExp)
            {
                _increasedExpText.text = "+" + IncreasedExp.ToString() + "UP";
            }
            else
            {
                var lv = card.UserCard.Level;
                SetLevel(lv);
                _increasedExpText.text = string.Empty;
                
                // At the card's current cap the bar is pinned full and labeled MAX instead of
                // showing a fraction.
                if (card.UserCard.Level == card.UserCard.CurrentMaxLevel)
                {
                    _expValue.text = "MAX";
                    _expSlider.normalizedValue = _expSlider.maxValue;
                }
                else
                {
                    SetExp(card.UserCard.Level, TotalExp(card.UserCard.Level, card.UserCard.Exp));
                }
            }

            gameObject.SetActive(true);
        }

        public void StartAnimation()
        {
            if(_diff != null)
                StartCoroutine(IncreaseExpAnimation());
        }

        public void SkipAnimation()
        {
            StopAllCoroutines();
            _timeEasyingValue.JumpTo(_timeEasyingValue.ToValue);

            if (_diff != null)
            {
                var lv = _diff.NewLevel;
                SetLevel(lv);
                SetExp(lv, TotalExp(lv, _diff.NewExp));
            }
        }

        public bool Completed {
            get { return _timeEasyingValue.Completed; }
        }

        private IEnumerator IncreaseExpAnimation()
        {
            _timeEasyingValue.Ease(PreviousTotalExp, NewTotalExp, 2.0f);

            var level = _diff.PreviousLevel;
            SetLevel(level);

            while (true)
            {
                // With map 0:0, 1:100, 2:250, easing from 80 to 200 at level 1 crosses 100, so the
                // level becomes 2 and the bar rebases to 100..250. Only one threshold is checked
                // per frame, so several crossings are handled over the following frames.
                if (_timeEasyingValue.Value >= _levelExpMap[level])
                {
                    _cardLevelUpAnimation.gameObject.SetActive(true);
                    _cardLevelUpAnimation.Play("LevelUP");
                    CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("level_up_card-1"));

                    level++;
                    SetLevel(level);
                    SetExp(level, (int)_timeEasyingValue.Value);
                }
                else
                {
                    SetExp(level, (int)_timeEasyingValue.Value);
                }

                // Exits only once easing has finished and the value sits below the current level's
                // threshold, so any pending level-ups are still processed after completion.
                if (_timeEasyingValue.Completed && _timeEasyingValue.Value < _levelExpMap[level])
                {
                    break;
                }
                
                yield return null;
            }
        }

        private void SetLevel(int level)
        {
            _level.text = "Lv." + level.ToString();
            _expSlider.minValue = _levelExpMap[level - 1];
            _expSlider.maxValue = _levelExpMap[level];
        }

        private void SetExp(int level, int totalExp)
        {
            // Text is progress within the level over that level's span, so total 150 at level 2
            // with map[1]=100 and map[2]=250 shows 50/150. The slider takes the raw total because
            // SetLevel already rebased its range.
            _expValue.text = (totalExp - _levelExpMap[level - 1]).ToString() + "/" + (_levelExpMap[level] - _levelExpMap[level - 1]).ToString();
            _expSlider.value = totalExp;
        }

        private int TotalExp(int level, int exp)
        {
            // Level 1 starts at map[0], so level 2 with 30 exp gives map[1]+30.
            return _levelExpMap[level - 1] + exp;
        }
    }
}
