/*
 * Shows a character room menu: the name, a favorite mark, the love level with its progress, an
 * unread-story count and a countdown to the next greeting. Show stores the response data,
 * including the level threshold map, and loads the heart animation once. IncreaseLovePt eases the
 * displayed points from the old total to the new one over four seconds and recomputes level and
 * progress each frame, with the heart animation shown during that time. Update refreshes the
 * greeting countdown about once a second.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GameKit;
using Lorderix.StoryIndices;
using Lorderix.API.CharacterRooms;
using Lorderix.SpriteStudio;

namespace Lorderix.CharacterRooms
{
    public class CharacterRoomMenuView : MonoBehaviour
    {
        [SerializeField] private SpriteStudioLayer _spriteStudioLayer;
        [SerializeField] private Text _characterName;
        [SerializeField] private GameObject _favoriteMarkOn;
        [SerializeField] private GameObject _favoriteMarkOff;
        [SerializeField] private Text _loveLevel;
        [SerializeField] private Text _lovePt;
        [SerializeField] private Text _lovePtSlush;
        [SerializeField] private Text _maxLovePt;
        [SerializeField] private Slider _lovePtSlider;
        [SerializeField] private Text _nextGreetableTimeText;
        [SerializeField] private GameObject _greetableTime;

        [SerializeField] private UnlockedUnreadIcon _unlockedUnreadIcon;

        [SerializeField] private Transform _heartRoot;

        private DateTime _nextGreetableTime;
        private float _greetableTimeUpdate;
        private int _maxLoveLevel;
        private int _currentViewLoveLevel;
        private UserCharacter _userCharacter;
        /// <summary>
        /// Maps each love level to the total points needed to reach it; rebuilt at Show with keys
        /// from highest to lowest.
        /// </summary>
        private Dictionary<int, int> _loveLevelTotalRequiredPtMap;
        private Lorderix.SpriteStudio.Controller _favorabilityHeartAnimation;

        public void Show(IndexResponse response)
        {
            _userCharacter = response.UserCharacter;
            // Entries go in from the highest level down. UpdateLoveParameter relies on reading
            // them in that order so that First returns the highest level reached.
            _loveLevelTotalRequiredPtMap = response.LoveLevelTotalRequiredPtMap
                .OrderByDescending(x => x.Key)
                .ToDictionary(a=> a.Key, a => a.Value);
            _characterName.text = response.Character.Name;
            _maxLoveLevel = response.MaxLoveLevel;
            _nextGreetableTime = response.NextGreetableTime;

            _unlockedUnreadIcon.Show(response.UnlockedAndUnreadStoryCount);

            UpdateLoveParameter(response.UserCharacter.LovePt);
            SetFavorite(response.IsFavorite);

            LoadFavorabilityHeartAnimation();
        }

        public void IncreaseLovePt(UserCharacter userCharacter)
        {
            // The old total is read before _userCharacter is replaced, so the animation runs from
            // the previous points to the new ones.
            StartCoroutine(PlayIncreaseMultiLoveUpAnimation(_userCharacter.LovePt, userCharacter.LovePt));
            _userCharacter = userCharacter;
        }

        private IEnumerator  PlayIncreaseMultiLoveUpAnimation(int lastLovePt, int latestLovePt)
        {
            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            // Eases over 4.0 on the default clock. Each frame the floored value updates the
            // display, so going from 100 to 140 passes 120 and can cross a level threshold on the
            // way.
            easing.Ease((float)lastLovePt, (float)latestLovePt, 4.0f);

            // The heart is shown only if it has finished loading; the points animate either way.
            if (_favorabilityHeartAnimation != null)
            {
                _favorabilityHeartAnimation.gameObject.SetActive(true);
            }

            while (true)
            {
                UpdateLoveParameter(Mathf.FloorToInt(easing.Value));

                if (easing.Completed)
                {
                    break;
                }

                yield return null;
            }

            if (_favorabilityHeartAnimation != null)
            {
                _favorabilityHeartAnimation.gameObject.SetActive(false);
            }
        }

        public void OnClickedFavoriteMarkOff()
        {
            var request = new UpdateRoomCharacterRequest(_userCharacter.CharacterId);
            // The favorite mark switches on only after the server responds.
            AppSceneController.CommunicateServer<UpdateRoomCharacterResponse>(request, (UpdateRoomCharacterResponse response) =>
                {
                    SetFavorite(true);
                }
            );
        }

        private void UpdateLoveParameter(int totalLovePt)
        {
            // First throws if no threshold is at or below the total. With 1→0, 2→100, 3→250 and
            // 180 points, the level is 2, progress is 80 and the requirement is 150.
            _currentViewLoveLevel = _loveLevelTotalRequiredPtMap.First(x => x.Value <= totalLovePt).Key;

            _loveLevel.text = "Lv." + _currentViewLoveLevel.ToString();

            if (_maxLoveLevel == _currentViewLoveLevel)
            {
                _maxLovePt.text = "MAX";
                _lovePtSlider.value = _lovePtSlider.maxValue;

                _lovePt.gameObject.SetActive(false);
                _lovePtSlush.gameObject.SetActive(false);
            }
            else
            {
                int progress = totalLovePt - _loveLevelTotalRequiredPtMap[_currentViewLoveLevel];
                // Below max level, the map must contain the next level's key, because the indexer
                // throws on a missing key.
                int requireLovePt = _loveLevelTotalRequiredPtMap[_currentViewLoveLevel + 1] - _loveLevelTotalRequiredPtMap[_currentViewLoveLevel];

                _lovePtSlider.maxValue = (float)requireLovePt;
                _lovePtSlider.value = (float)progress;

                _maxLovePt.text = requireLovePt.ToString();
                _lovePt.text = progress.ToString();
            }
        }

        private void SetFavorite(bool isFavorite)
        {
            _favoriteMarkOn.SetActive(isFavorite);
            _favoriteMarkOff.SetActive(!isFavorite);
        }

        private void LoadFavorabilityHeartAnimation()
        {
            // Loaded only once per component; later Show calls reuse the same animation.
            if (_favorabilityHeartAnimation == null)
            {
                var loadingTasks = new List<AsyncTask>();

                loadingTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("favorability_heart_animation", "scene", (GameObject prefab) =>
                {
                    _favorabilityHeartAnimation = _spriteStudioLayer.Create(prefab);
                    _favorabilityHeartAnimation.transform.SetParent(_heartRoot.transform, false);

                    // The animation coroutine starts and the object is hidden at once, so it stays
                    // invisible until a love increase shows it.
                    StartCoroutine(new Lorderix.SpriteStudio.AnimationPlayer().PlayCoroutine(_favorabilityHeartAnimation, null));
                    _favorabilityHeartAnimation.gameObject.SetActive(false);
                }));
            
                AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(loadingTasks), null);
            }
        }

        private void Update()
        {
            // The counter starts at zero, so the first frame refreshes at once; after that it
            // refreshes about once per second.
            _greetableTimeUpdate -= Time.deltaTime;
            if (_greetableTimeUpdate < 0.0f)
            {
                _greetableTimeUpdate = 1.0f;

                if (_nextGreetableTime > DateTime.Now)
                {
                    _greetableTime.SetActive(true);

                    // Hours and minutes are padded to two digits, so 1 hour 5 minutes left shows
                    // as 01:05. Once the time has passed, the countdown is hidden.
                    TimeSpan span = _nextGreetableTime - DateTime.Now;
                    _nextGreetableTimeText.text = "あいさつまであと " + span.Hours.ToString("D2") + ":" + span.Minutes.ToString("D2");
                }
                else
                {
                    _greetableTime.SetActive(false);
                }
            }
        }
    }
}
