/*
 * Shows one character's affection points and level, animating from the previous total to the
 * current one. The map is keyed by level start: level n spans LoveLevelPtMap[n] to
 * LoveLevelPtMap[n+1], and a level with no n+1 entry is the max, shown as MAX with a full bar.
 * Show chooses between the animated starting state and the final state, StartAnimation eases over
 * two seconds and plays the level-up animator at each crossing, and SkipAnimation jumps to the
 * final values.
 */
using System.Collections;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

using Lorderix.UserModifications;

namespace Lorderix.QuestResults
{
    public class CharacterLovePtItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _characterImage;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _lovePtValue;
        [SerializeField]
        private Text _loveLevelValue;
        [SerializeField]
        private Slider _lovePtSlider;
        [SerializeField]
        private Text _increasedLovePt;
        TimeEasingValue _timeEasyingValue = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);

        CharacterDiff _diff;
        Animator _loveLevelUpAnimation;

        public void Show(CharacterDiff characterDiff, Animator loveLevelUpAnimation)
        {
            gameObject.SetActive(true);
            _characterImage.RequestedAsset = characterDiff.Character.ThumbnailImageAsset;
            _name.text = characterDiff.Character.FirstName;
            _diff = characterDiff;
            _loveLevelUpAnimation = loveLevelUpAnimation;

            // Growth is animated only when there is a gain and the character wasn't already at
            // max; otherwise the current level and points are drawn at once.
            if (!IsMaxLevel(_diff.PreviousLoveLevel) && _diff.UserCharacter.LovePt > _diff.PreviousTotalLovePt)
            {
                _increasedLovePt.text = "+" + (_diff.UserCharacter.LovePt - _diff.PreviousTotalLovePt).ToString() + "UP";
                SetLevel(_diff.PreviousLoveLevel);
                SetPt(_diff.PreviousLoveLevel, _diff.PreviousTotalLovePt);
            }
            else
            {
                _increasedLovePt.text = string.Empty;
                SetLevel(_diff.UserCharacter.LoveLevel);
                SetPt(_diff.UserCharacter.LoveLevel, _diff.UserCharacter.LovePt);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void StartAnimation()
        {
            StartCoroutine(IncreaseLovePtAnimation());
        }

        public void SkipAnimation()
        {
            // Returns early for a hidden item, which has no diff to draw from if Show never ran.
            if (!gameObject.activeSelf)
                return;
            StopAllCoroutines();
            _timeEasyingValue.JumpTo(_timeEasyingValue.ToValue);
            SetLevel(_diff.UserCharacter.LoveLevel);
            SetPt(_diff.UserCharacter.LoveLevel, _diff.UserCharacter.LovePt);
        }

        public bool Completed {
            get { return _timeEasyingValue.Completed; }
        }

        private IEnumerator IncreaseLovePtAnimation()
        {
            _timeEasyingValue.Ease(_diff.PreviousTotalLovePt, _diff.UserCharacter.LovePt, 2.0f);

            var level = _diff.PreviousLoveLevel;
            SetLevel(level);

            while (true)
            {
                // The max-level check comes first so that LoveLevelPtMap[level+1] is only read
                // when that key exists. With map 1:0, 2:50, 3:120 and a value of 60 at level 1,
                // the level becomes 2 and the bar spans 50..120.
                if (!IsMaxLevel(level) && _timeEasyingValue.Value >= _diff.LoveLevelPtMap[level + 1])
                {
                    _loveLevelUpAnimation.gameObject.SetActive(true);
                    _loveLevelUpAnimation.Play("LevelUP");
                    CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("level_up_love"));

                    level++;
                    SetLevel(level);
                    SetPt(level, (int)_timeEasyingValue.Value);
                }
                else
                {
                    SetPt(level, (int)_timeEasyingValue.Value);
                }

                // Stops after easing finishes, once the level is max or the value is below the
                // next threshold, so any remaining crossings are processed first, one per frame.
                if (_timeEasyingValue.Completed && (IsMaxLevel(level) || _timeEasyingValue.Value < _diff.LoveLevelPtMap[level + 1]))
                {
                    break;
                }

                yield return null;
            }
        }

        private void SetLevel(int level)
        {
            _loveLevelValue.text = "Lv. " + level.ToString();

            // A max level has no next entry, so the bar falls back to the previous span,
            // map[level-1] to map[level].
            if (IsMaxLevel(level))
            {
                _lovePtSlider.minValue = _diff.LoveLevelPtMap[level - 1];
                _lovePtSlider.maxValue = _diff.LoveLevelPtMap[level];
            }
            else
            {
                _lovePtSlider.minValue = _diff.LoveLevelPtMap[level];
                _lovePtSlider.maxValue = _diff.LoveLevelPtMap[level + 1];
            }
        }

        private void SetPt(int level, int pt)
        {
            if (IsMaxLevel(level))
            {
                _lovePtValue.text = "MAX";
                _lovePtSlider.value = _lovePtSlider.maxValue;
            }
            else
            {
                // For example, 60 points at level 2 with map[2]=50 and map[3]=120 shows 10/70.
                _lovePtValue.text = (pt - _diff.LoveLevelPtMap[level]).ToString() + "/" + (_diff.LoveLevelPtMap[level + 1] - _diff.LoveLevelPtMap[level]).ToString();
                _lovePtSlider.value = pt;
            }
        }

        private bool IsMaxLevel(int level)
        {
            return !_diff.LoveLevelPtMap.ContainsKey(level + 1);
        }
    }
}
