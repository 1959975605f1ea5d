/*
 * Builds three button lists from asset bundle names, for motions, expressions and character
 * models. Pressing a button plays a motion or sets an expression on the current Live2D model, or
 * swaps the model. The first model path is chosen in onWillAppear, but the model is created only
 * in onAppear through ChangeModel, so _live2d is null until then. A tap on the panel starts a
 * one-second ramp of a body parameter that Update drives. Taps that miss every hit area also turn
 * the eyes toward the tap.
 */
using Lorderix.Live2d;
using System;
using System.Linq;
using Lorderix;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class Live2dSampleController : AppSceneController
    {
        public static string SceneName
        {
            get
            {
                return "Live2dSample";
            }
        }

        protected override BgmType BGM
        {
            get
            {
                return BgmType.None;
            }
        }

        [SerializeField]
        Live2dLayer _live2dLayer;

        [SerializeField]
        Transform _modelPivot;

        [SerializeField]
        GameObject _motionButtonPrefab;

        [SerializeField]
        ScrollRect _motionWindow;

        [SerializeField]
        ScrollRect _expressionWindow;

        [SerializeField]
        ScrollRect _characterWindow;

        Live2dController _live2d;
        float _startedTime;
        string _currentModelPath;

        public override void OnClickedBackButton()
        {
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // Takes the last path segment up to its first dot; for example
            // "live2d/motion/idle.mtn.unity3d" gives "idle".
            var motions = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith("live2d/motion/"))
                .Select(a => a.Split('/').Last().Split('.').First());
            foreach (var motion in motions)
            {
                var _motion = motion;
                var buttonGo = Instantiate(_motionButtonPrefab);
                buttonGo.transform.SetParent(_motionWindow.content, false);
                buttonGo.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // _live2d is read when the button is clicked, so the motion goes to whichever
                    // model is current then.
                    _live2d.StartMotionAsync(_motion, MotionPriority.Force, () =>
                    {
                        Debug.Log(_motion);
                    });
                });
                buttonGo.transform.GetChild(0).GetComponent<Text>().text = motion;
            }

            var expressions = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith("live2d/expression/"))
                .Select(a => a.Split('/').Last().Split('.').First());
            foreach (var expression in expressions)
            {
                var _expression = expression;
                var buttonGo = Instantiate(_motionButtonPrefab);
                buttonGo.transform.SetParent(_expressionWindow.content, false);
                buttonGo.GetComponent<Button>().onClick.AddListener(() =>
                {
                    _live2d.SetExpressionAsync(_expression, () =>
                    {
                        Debug.Log(_expression);
                    });
                });
                buttonGo.transform.GetChild(0).GetComponent<Text>().text = expression;
            }

            // This is a deferred query, enumerated once by the loop and again by First below.
            // First throws if no model bundle exists.
            var characters = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith("live2d/character/") && a.EndsWith("model.json.unity3d"));

            foreach (var character in characters)
            {
                var _character = character;
                var buttonGo = Instantiate(_motionButtonPrefab);
                buttonGo.transform.SetParent(_characterWindow.content, false);
                buttonGo.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ChangeModel(_character);
                });
                // The label is the folder between the prefix and "/model.json.unity3d"; for
                // example "live2d/character/foo/model.json.unity3d" gives "foo".
                buttonGo.transform.GetChild(0).GetComponent<Text>().text = character.Replace("/model.json.unity3d", string.Empty).Replace("live2d/character/", string.Empty);
            }
            _currentModelPath = characters.First();
            
            completion(ControllerTransitionStatus.Completed);
        }

        protected override void onAppear()
        {
            // _live2d is still null on the first call, so the same-path early return in
            // ChangeModel does not apply and the model is created.
            ChangeModel(_currentModelPath);
        }

        public void OnClicledMypageButton()
        {
            SingletonInstance<SceneControllerActivator>.SharedInstance.Replace<MypageController>(null);
        }

        public void OnClickedVoiceButton()
        {
			if (!_live2d.IsInitialized)
			{
				return;
			}

            var sounds = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith("sound/voice/")).ToArray();
            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be picked.
            var asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(sounds[UnityEngine.Random.Range(0, sounds.Length)]);
            CommonAudioPlayer.PlayVoiceAsync(asset, 1.0f, () =>
            {
                // Runs from the callback handed to PlayVoiceAsync, after the voice asset has been
                // given to the player.
                _live2d.SyncVoice();
            });
        }

        public void OnTappedLive2dPanel(Vector2 screenPos)
        {
			if (!_live2d.IsInitialized)
			{
				return;
			}

            // Only a tap that finds no named hit area moves the eye target, but every tap restarts
            // the ramp.
            var hitArea = _live2d.FindHitArea(screenPos);
            if (string.IsNullOrEmpty(hitArea))
            {
                _live2d.SetEyeTarget(screenPos);
            }

            _startedTime = Time.time;
        }

        public void OnChangedScaleSlider(float v)
        {
            _live2d.transform.localScale = Vector3.one * v;
        }

        void ChangeModel(string modelPath)
        {
            // Unity's object test is false for a null or destroyed controller. Choosing the model
            // already shown does nothing, and any other choice destroys the old model first.
            if (_live2d)
            {
                if (_currentModelPath == modelPath)
                {
                    return;
                }

                Destroy(_live2d.gameObject);
                _live2d = null;
            }

            _currentModelPath = modelPath;
            // The controller is returned at once and placed at the pivot while its assets load
            // asynchronously.
            _live2d = _live2dLayer.CreateAsync(Live2dAsset.CreateDefault(modelPath, "idle"), null);
            _live2d.transform.position = _modelPivot.transform.position;
        }

        void Update()
        {
            // The ramp lasts just over one second, and a start time of 0 means it is idle.
            // Example: tap at 10.0, Update at 10.4 sets 0.4, and after 11.0 the parameter is
            // removed and the timer cleared, which also skips the block below.
            if (_startedTime > 0.0f && Time.time - _startedTime > 1.0f)
            {
                _startedTime = 0;
                _live2d.RemoveParameterValue("PARAM_BUST_Y");
            }

            if (_startedTime > 0.0f)
            {
                var v = Time.time - _startedTime;
                _live2d.SetParameterValue("PARAM_BUST_Y", Mathf.Clamp01(v));
            }
        }
    }
}
