/*
 * Plays a story scene: talk lines, still images, backgrounds with a sliding name banner,
 * characters, emotion effects and screen shake. Talk logs the line, fills the talk window and
 * installs a click action plus a PointerClick trigger that calls it. The first click completes the
 * typing; once the text is finished, a click tears the trigger down and runs the caller's
 * callback. Update polls each frame, spawning a waiting-click effect after the text finishes and,
 * in auto mode, firing the click action about a second later. SetBackground only reserves the
 * banner animation, which the next Talk starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lorderix.Scripts;
using Lorderix.StoryEmotionAnimations;
using static Lorderix.Scripts.Commands.Talk;
using Lorderix.Animation;

namespace Lorderix.Stories
{
    public class StoryView : MonoBehaviour, IContext
    {
        /// <summary>
        /// Stepped through in declaration order by OnClickedAutoButton. none stops auto advance,
        /// and speed1 to speed3 set the talk window's wait rate to 1, 2 and 3.
        /// </summary>
        enum AutoPlay
        {
            none,
            speed1,
            speed2,
            speed3,
        }

        /// <summary>
        /// One entry is added per Talk call, in call order. Nothing in this class ever clears the
        /// list.
        /// </summary>
        public class TalkLog
        {
            public string spearker;
            public string message;
        }

        /// <summary>
        /// Position in the auto button cycle. StopAuto does not reset it, so after StopAuto from
        /// speed2 the next button press goes to speed3.
        /// </summary>
        private AutoPlay _autoplay = AutoPlay.none;

        List<TalkLog> _talkLogs = new List<TalkLog>();
        public List<TalkLog> TalkLogs
        {
            get { return _talkLogs; }
        }

        [SerializeField]
        private TalkWindow _talkWindow;

        [SerializeField]
        private RawImage _stillImage;

        [SerializeField]
        private Image _stillBackGroundImage;

        [SerializeField]
        private RawImage _background;

        [SerializeField]
        private GameObject _backgroundNameWindow;

        [SerializeField]
        private Text _backgroundName;

        [SerializeField]
        private CharacterView _characterView;

        [SerializeField]
        private Transform[] _shakeTargets;

        [SerializeField]
        private EventTrigger _screenClickTarget;

        /// <summary>
        /// Non-null exactly while a talk line is waiting for input. Update treats it as the waiting
        /// flag for both the click effect and auto advance.
        /// </summary>
        private Action _clickScreenAction;

        [SerializeField]
        private GameObject _stopAutoModal;

        [SerializeField]
        private SpriteStudioLayer _spriteStudioLayer;

        [SerializeField]
        private Transform _waitingClickEffectRoot;

        [SerializeField]
        private GameObject _playSpeed1Text;

        [SerializeField]
        private GameObject _playSpeed2Text;

        [SerializeField]
        private GameObject _playSpeed3Text;

        /// <summary>
        /// Exists only while a finished line waits for a click. The click action destroys it before
        /// running the callback.
        /// </summary>
        GameObject _waitingClickEffect;

        /// <summary>
        /// Stays null until the async load started by Show completes. Until then, Update spawns no
        /// waiting effect.
        /// </summary>
        GameObject _waitingClickEffectPrefab;

        /// <summary>
        /// Kept so that a restart can stop the running banner coroutine first.
        /// </summary>
        Coroutine _backgroundNameUpdateAnimation = null;

        /// <summary>
        /// Set by SetBackground when a display name is given, and consumed by the next Talk that
        /// runs while no still image is visible.
        /// </summary>
        bool _reservationBackgroundNameAnimation = false;

        public void Show()
        {
            gameObject.SetActive(true);

            // The prefab is loaded only once; later Show calls reuse it.
            if (!_waitingClickEffectPrefab)
            {
                LorderixAnimationUtil.LoadAsync(
                    "storywaitingclick",
                    (prefab) => _waitingClickEffectPrefab = prefab);
            }
        }

        public void Talk(string speaker, string text, BalloonType balloon, SlideAnimationType slide, Action callback)
        {
            var log = new TalkLog()
            {
                spearker = speaker,
                message = text,
            };
            TalkLogs.Add(log);

            // No completion callback is passed; completion is detected by polling
            // _talkWindow.Finished, both here in the click action and in Update.
            this._talkWindow.Set(speaker, text, balloon, slide, null);
            this._screenClickTarget.gameObject.SetActive(true);
            // While a still image is shown, the banner stays reserved rather than dropped, so a
            // later Talk after the still is removed still plays it.
            if (this._reservationBackgroundNameAnimation && !this._stillImage.gameObject.activeSelf)
            {
                this.StartBackgroundNameAnimation();
                this._reservationBackgroundNameAnimation = false;
            }

            this._clickScreenAction = () =>
            {
                // Cancels any pending auto deadline. Once the text reports Finished again, Update
                // sets a fresh one-second deadline.
                this._willProcessAutoTime = null;

                if (this._talkWindow.Finished)
                {
                    this._clickScreenAction = null;
                    // Triggers are cleared before the callback runs, because the callback may call
                    // Talk and add a fresh entry. A leftover entry would call the action a second
                    // time on the same click, finishing and advancing at once.
                    this._screenClickTarget.triggers.Clear();
                    this._screenClickTarget.gameObject.SetActive(false);

                    if (this._backgroundNameWindow.activeInHierarchy)
                    {
                        this._backgroundNameWindow.gameObject.SetActive(false);
                    }

                    if (this._waitingClickEffect)
                    {
                        UnityEngine.Object.Destroy(this._waitingClickEffect);
                        this._waitingClickEffect = null;
                    }
                    // Runs last, after all teardown, since it may start the next line and set a
                    // new _clickScreenAction.
                    callback();
                }
                else
                {
                    this._talkWindow.Finish();
                }
            };

            var trigger = new EventTrigger.Entry()
            {
                eventID = EventTriggerType.PointerClick
            };
            // The listener reads the field at click time, so it always runs the current action,
            // not the one captured when it was added.
            trigger.callback.AddListener(_ =>
            {
                this._clickScreenAction();
            });
            this._screenClickTarget.triggers.Add(trigger);
        }

        public void Select(Dictionary<string, object> selections, Action callback)
        {
        }

        public void Touch(Dictionary<string, object> touchableParts, Action callback)
        {
        }

        public void UpdateLive2d(string id, Live2dAsset asset, string motion, string expression, float? pos, float positionY, Action complete)
        {
        }

        public void DeleteLive2d(string id)
        {
        }

        public void PlayModifyStatusEffect(Dictionary<string, object> statusDiffMap, Action callback)
        {
        }

        public void LipSync(string live2dId)
        {
        }

        /// <summary>
        /// Passing null hides the still and its backdrop and shows the character view. Any non-null
        /// texture hides the characters and sizes the still to the texture's native size.
        /// </summary>
        public void SetStillImage(Texture texture)
        {
            var enable = texture != null;
            this._stillImage.gameObject.SetActive(enable);
            this._stillBackGroundImage.gameObject.SetActive(enable);
            this._characterView.gameObject.SetActive(!enable);

            this._stillImage.texture = texture;
            this._stillImage.SetNativeSize();
        }

        public void UpdateCharacter(
            string id,
            GameKit.Asset baseTexture,
            GameKit.Asset expressionTexture,
            float? position,
            bool active,
            Vector2? expressionPosition
            )
        {
            // A missing expression position is forwarded as Vector2.zero.
            this._characterView.UpdateCharacter(
                id,
                baseTexture,
                expressionTexture,
                position,
                active,
                expressionPosition.HasValue ? expressionPosition.Value : Vector2.zero
                );
        }

        public void PlayEmotionEffect(string id, string name, Vector2 position)
        {
            // The character view converts the character-relative offset to a screen position. The
            // effect is played on the SpriteStudio layer there, and its result is recorded as that
            // character's current emotion.
            var pos = this._characterView.GetCharacterScreenPosition(id, position);
            var result = Scene.Play(this._spriteStudioLayer, name, pos);

            this._characterView.SetCurrentEmotion(id, result);
        }

        void StartBackgroundNameAnimation()
        {
            // Stops any running banner run first, so two coroutines never move the window at the
            // same time.
            if (this._backgroundNameUpdateAnimation != null)
            {
                this.StopCoroutine(this._backgroundNameUpdateAnimation);
            }
            this._backgroundNameUpdateAnimation = this.StartCoroutine(this.BackgroundNameUpdateAnimation());
        }

        public void SetBackground(Texture texture, string displayName)
        {
            // An empty background means this is the first one set, so the loading overlay is
            // hidden only then.
            if (this._background.texture == null)
            {
                SingletonInstance<Loading>.SharedInstance.Hide();
            }

            // A null texture shows an OK dialog reporting a download error, but it is still
            // assigned below and clears the background.
            if (texture == null)
            {
                ModalDialog.ShowOK("確認", "ファイルダウンロード中にエラーが発生しました");
            }

            this._background.texture = texture;

            // The banner is hidden at once. An empty name leaves it hidden and reserves no
            // animation.
            this._backgroundNameWindow.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(displayName))
            {
                this._backgroundName.text = displayName;
                this._reservationBackgroundNameAnimation = true;
            }
        }

        /// <summary>
        /// Slides the banner in from x -1080 to -579.8 over 0.6 seconds with easeOutQuart, holds it
        /// for 2.5 seconds, then slides it back the same way.
        /// </summary>
        IEnumerator BackgroundNameUpdateAnimation()
        {
            this._backgroundNameWindow.gameObject.SetActive(true);
            {
                // The banner is moved off-screen before the wait below, so it never shows at its
                // old position while the opening animation plays.
                var pos = this._backgroundNameWindow.transform.localPosition;
                pos.x = -1080;
                this._backgroundNameWindow.transform.localPosition = pos;
            }

            // Holds the slide-in back while a StoryOpeningAnimationController is loaded.
            while (AppApplication.IsLoadedController<StoryOpeningAnimationController>())
            {
                yield return null;
            }

            const float speed = 0.6f;
            var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.easeOutQuart;
            easing.Ease(-1080, -579.8f, speed);

            while (true)
            {
                var pos = this._backgroundNameWindow.transform.localPosition;
                pos.x = easing.Value;
                this._backgroundNameWindow.transform.localPosition = pos;

                // The position is written before checking Completed, so the last frame lands
                // exactly on the target value.
                if (easing.Completed)
                {
                    break;
                }

                yield return null;
            }

            yield return new WaitForSeconds(2.5f);

            easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            easing.EasingFunction = EasingUtil.easeOutQuart;
            easing.Ease(-579.8f, -1080, speed);

            while (true)
            {
                var pos = this._backgroundNameWindow.transform.localPosition;
                pos.x = easing.Value;
                this._backgroundNameWindow.transform.localPosition = pos;

                if (easing.Completed)
                {
                    break;
                }

                yield return null;
            }
        }

        public void Quake()
        {
            foreach (var t in this._shakeTargets)
            {
                // Shakes every target by up to 16 units on each axis for one second.
                iTween.ShakePosition(t.gameObject, Vector3.one * 16, 1);
            }
        }

        public void PlayOneShotEffect(string effectName, Dictionary<string, object> _statement)
        {
            // Only the effect named "quake" does anything; every other name is ignored.
            if (effectName == "quake")
            {
                this.Quake();
            }
        }

        void Update()
        {

            // The check for an existing effect keeps it to one instance per wait. It only spawns
            // once the prefab has loaded and the text has finished.
            if (this._clickScreenAction != null && this._talkWindow.Finished && !this._waitingClickEffect && this._waitingClickEffectPrefab)
            {
                this._waitingClickEffect = UnityEngine.Object.Instantiate(this._waitingClickEffectPrefab);
                this._waitingClickEffect.transform.SetParent(this._waitingClickEffectRoot, false);
                this._waitingClickEffect.GetComponent<AnimationStarter>().Play(null, null);
            }

            // オート時の処理
            if (this._clickScreenAction != null && _playingAuto)
            {
                if (this._willProcessAutoTime != null)
                {
                    if (Time.time > this._willProcessAutoTime)
                    {
                        // The field is nulled before invoking, so the action cannot fire twice,
                        // and any new action set by the callback's next Talk survives.
                        var action = _clickScreenAction;
                        _clickScreenAction = null;
                        action();
                    }
                }
                else
                {
                    if (this._talkWindow.Finished)
                    {
                        // Example: text finishes when Time.time is 10.0; the action fires on the
                        // first frame after 11.0.
                        this._willProcessAutoTime = Time.time + 1;
                    }
                }
            }

        }

        bool _playingAuto = false;

        float? _willProcessAutoTime = null;

        /// <summary>
        /// Every change drops any pending auto deadline. none hides the stop-auto modal and all
        /// speed labels, and each speed shows the modal and exactly one label.
        /// </summary>
        void ChangePlaySpeed(AutoPlay autoPlay)
        {
            _willProcessAutoTime = null;

            switch (autoPlay)
            {
                case AutoPlay.none:
                    _playingAuto = false;
                    _stopAutoModal.gameObject.SetActive(false);

                    _playSpeed1Text.SetActive(false);
                    _playSpeed2Text.SetActive(false);
                    _playSpeed3Text.SetActive(false);

                    _talkWindow.SetSpeakWaitTimeRate(1f);
                    break;
                case AutoPlay.speed1:
                    _playingAuto = true;
                    _stopAutoModal.gameObject.SetActive(true);

                    _playSpeed1Text.SetActive(true);
                    _playSpeed2Text.SetActive(false);
                    _playSpeed3Text.SetActive(false);

                    _talkWindow.SetSpeakWaitTimeRate(1.0f);
                    break;
                case AutoPlay.speed2:
                    _playingAuto = true;
                    _stopAutoModal.gameObject.SetActive(true);

                    _playSpeed1Text.SetActive(false);
                    _playSpeed2Text.SetActive(true);
                    _playSpeed3Text.SetActive(false);

                    _talkWindow.SetSpeakWaitTimeRate(2.0f);
                    break;
                case AutoPlay.speed3:
                    _playingAuto = true;
                    _stopAutoModal.gameObject.SetActive(true);

                    _playSpeed1Text.SetActive(false);
                    _playSpeed2Text.SetActive(false);
                    _playSpeed3Text.SetActive(true);

                    _talkWindow.SetSpeakWaitTimeRate(3.0f);
                    break;
            }
        }

        public void StopAuto()
        {
            ChangePlaySpeed(AutoPlay.none);
        }

        public void OnClickedAutoButton()
        {
            switch (_autoplay)
            {
                case AutoPlay.none:
                    _autoplay = AutoPlay.speed1;
                    break;
                case AutoPlay.speed1:
                    _autoplay = AutoPlay.speed2;
                    break;
                case AutoPlay.speed2:
                    _autoplay = AutoPlay.speed3;
                    break;
                case AutoPlay.speed3:
                    _autoplay = AutoPlay.none;
                    break;
            }
            ChangePlaySpeed(_autoplay);
        }
    }
}
