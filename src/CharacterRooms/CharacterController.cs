/*
 * Drives one Live2D character model in the character room. Set records the character, dress and
 * position and discards any existing model; Play or Show then builds a new model on demand from
 * the dress asset. Play starts an initial motion, then plays the voice, shows the talk text and
 * schedules delayed motions, skipping those that a later Play or a replaced model has made stale.
 * Taps on enabled hit areas request a touch message from the server and play it. LateUpdate places
 * the model and the balloon each frame from one eased horizontal value.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

using Lorderix.Live2d;

using Lorderix.API.CharacterRooms;
using Lorderix.Tutorials;
using Lorderix.Mypages;

namespace Lorderix.CharacterRooms
{
    public class CharacterController : MonoBehaviour
    {
        [SerializeField] private TutorialRoot _tutorialRoot;
        [SerializeField] private Live2dLayer _live2dLayer;
        private Live2dController _live2d;

        [SerializeField] private TalkView _defaultTalkView;
        [SerializeField] private TalkView _wideTalkView;

        [SerializeField] private GameObject _balloonObject;
        [SerializeField] private GameObject _balloonLeftPivot;
        [SerializeField] private GameObject _balloonRightPivot;

        /// <summary>
        /// Counts accepted touches and is sent with each touch request; Set does not reset it.
        /// </summary>
        private int _touchCount;
        private Character _character;
        private CharacterRoomDress _dress;
        private TalkView _talkView;
        private float _verticalPosition;
        private float _lastTouchTime;
        /// <summary>
        /// Stamp of the most recent Play; delayed motions compare against it to see whether a newer
        /// message has started.
        /// </summary>
        private float _lastPlayedMessageTime;
        /// <summary>
        /// Eased normalized horizontal position that LateUpdate reads for both the model and the
        /// balloon.
        /// </summary>
        private TimeEasingValue _normalizePositionX = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);

        public void Set(Character character, CharacterRoomDress dress, float normalizedPosition, float verticalPositioin)
        {
            _normalizePositionX.EasingFunction = EasingUtil.easeInOutCirc;
            // JumpTo sets the value without easing, so a newly set character does not slide from
            // the old position.
            _normalizePositionX.JumpTo(normalizedPosition);

            // Destroying the old model makes the next Play or Show build a fresh one from the new
            // character and dress.
            if (_live2d != null)
            {
                Destroy(_live2d.gameObject);
                _live2d = null;
            }

            SetWideTalkView(false);

            _character = character;
            _dress = dress;
            _verticalPosition = verticalPositioin;
        }

        public void SetWideTalkView(bool wide)
        {
            _talkView = wide ? _wideTalkView : _defaultTalkView;
        }

        public bool IsVisible()
        {
            if (_live2d == null)
            {
                return false;
            }
            return _live2d.IsVisible;
        }

        public bool IsInitialized()
        {
            if (_live2d == null)
            {
                return false;
            }
            return _live2d.IsInitialized;
        }

        public void OnTappedLive2dPanel(Vector2 screenPos)
        {
            // A tap is ignored if the model is not initialized, if it comes within one second of
            // the last accepted touch, or if the user is in the tutorial. realtimeSinceStartup
            // keeps the cooldown independent of time scale.
            if (!IsInitialized()
                || _lastTouchTime + 1.0f > Time.realtimeSinceStartup
                || UserService.SharedInstance.User.GameStatus.IsTutorial())
            {
                return;
            }

            List<string> hitAreaNames = _live2d.FindHitAreas(screenPos);

            // 「頭」と「胸」の当たり判定のみ有効
            var enableAreas = new string[]
            {
                Live2dAsset.IdNameMap["D_REF.HEAD"],
                Live2dAsset.IdNameMap["D_REF.BREAST"],
            };

            // A null hit list counts as empty.
            List<string > enableTouchAreaNames = (hitAreaNames ?? new List<string>()).Where((string x) =>
                {
                    return enableAreas.Contains(x);
                }).ToList();

            // Shuffling before taking the first entry means that if both areas are hit, one is
            // picked at random.
            RandomUtil.Shuffle(ref enableTouchAreaNames);

            string touchHitArea = enableTouchAreaNames.FirstOrDefault();

            if (!string.IsNullOrEmpty(touchHitArea))
            {
                // The cooldown time and the touch count advance only on a hit in an enabled area.
                _lastTouchTime = Time.realtimeSinceStartup;
                ++_touchCount;
                var request = new GetTouchMessageRequest(_character.Id, touchHitArea, _touchCount);
                AppSceneController.CommunicateServer<GetTouchMessageResponse>(request, Loading.LoadingViewType.Invisible, (GetTouchMessageResponse response) =>
                {
                    Play(response.Message);
                });
            }
        }

        public void TryChangeDress(CharacterRoomDress dress)
        {
            // Choosing the dress already in use does nothing. Otherwise the model is rebuilt, and
            // the dress itself is played as a message.
            if (_dress != null && _dress.Id == dress.Id)
            {
                return;
            }
            _dress = dress;
            if (_live2d)
            {
                Destroy(_live2d.gameObject);
                _live2d = null;
            }
            Play(dress);
            Show();
        }

        public void Play(ICharacterMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Copied into a local so each scheduled motion can later check that it still belongs
            // to the latest Play.
            float playedMessageTime = _lastPlayedMessageTime = Time.realtimeSinceStartup;

            // When voice download is enabled in local settings, loading of the clip starts early
            // and is not awaited.
            if (message.VoiceAsset != null && GameKit.SingletonInstance<LocalUserSetting>.SharedInstance.DownloadVoice)
            {
                message.VoiceAsset.GetMainAssetAsync<AudioClip>(null);
            }

            Action callback = () =>
            {
                CommonAudioPlayer.PlayVoiceAsync(message.VoiceAsset, 1.0f, _live2d.SyncVoice);

                if (_talkView)
                {
                    _talkView.Show(message.Text);
                }

                // Delayed motions apply only to the model that played this message.
                var live2d = _live2d;
                // Each MotionMap key is the wait passed before its motion starts; entries keyed 0
                // are skipped.
                foreach (var motionAt in message.MotionMap)
                {
                    if (motionAt.Key == 0) { continue; }

                    var at = motionAt.Key;
                    var motionName = motionAt.Value;

                    ActionChainManager.Create().Wait(at).Add(() =>
                    {
                        if (playedMessageTime == _lastPlayedMessageTime && _live2d != null && _live2d == live2d)
                        {
                            _live2d.StartMotionAsync(motionName, MotionPriority.Force, null);
                        }
                    }).Execute();
                }
            };

            // With no model, one is created from the dress asset with the initial motion and
            // receives the callback. With a model, it is made visible and the callback goes to the
            // initial motion.
            if (_live2d == null)
            {
                var live2dAsset = _dress.GetAsset(_character.Id, message.InitialMotion);
                _live2d = _live2dLayer.CreateAsync(live2dAsset, callback);
            }
            else
            {
                _live2d.IsVisible = true;
                _live2d.StartMotionAsync(message.InitialMotion, MotionPriority.Force, callback);
            }
        }

        public void PlayMotion(string motionName)
        {
            // Does nothing unless a model exists and is visible.
            if (_live2d && _live2d.IsVisible)
            {
                _live2d.StartMotionAsync(motionName, MotionPriority.Force, null);
            }
        }

        public void Show()
        {
            // Reuses an existing model, or creates one from the dress with no initial motion and
            // no callback.
            if (_live2d)
            {
                _live2d.IsVisible = true;
            }
            else
            {
                Live2dAsset live2dAsset = _dress.GetAsset(_character.Id, null);
                _live2d = _live2dLayer.CreateAsync(live2dAsset, null);
            }
        }

        public void Hide()
        {
            // The model is only hidden and not destroyed, so a later Show just makes it visible
            // again.
            if (_live2d)
            {
                _live2d.IsVisible = false;
            }
            if (_talkView)
            {
                _talkView.Hide();
            }
        }

        public void DestroyLive2d()
        {
            if (_live2d)
            {
                Destroy(_live2d.gameObject);
                _live2d = null;
            }
        }

        public void MoveCharacter(float normalizedPosition, float duration = 0.2f)
        {
            _normalizePositionX.EaseTo(normalizedPosition, duration);
        }

        public void SetScale(float scale)
        {
            if (_live2d)
            {
                _live2d.transform.localScale = Vector3.one * scale;
            }
        }

        private void LateUpdate()
        {
            if (_live2d)
            {
                // Position comes from the layer, using the eased horizontal value and the vertical
                // value stored by Set.
                _live2d.gameObject.transform.position = _live2dLayer.GetPosition(_normalizePositionX.Value, _verticalPosition);
            }

            if (_balloonObject && _balloonLeftPivot && _balloonRightPivot)
            {
                // The balloon moves between the two pivots by the same eased value; at 0.5 it sits
                // midway.
                _balloonObject.transform.position = Vector3.Lerp(_balloonLeftPivot.transform.position, _balloonRightPivot.transform.position, _normalizePositionX.Value);
            }
        }

        public void StartTutorial(CharacterRoomView characterRoomView)
        {
            _talkView.Hide();
        }
    }
}
