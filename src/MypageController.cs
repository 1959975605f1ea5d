/*
 * Runs the my-page scene, which switches between a main view and a character room view inside one
 * controller. onWillAppear reads the requested view from the transition parameter, loads that
 * view's data from the server and only then reports completion. onAppear activates the matching
 * view, plays a pending login bonus animation and starts tutorial steps. Later switches go through
 * ShowCharacterRoom and ShowMain, which refetch data and cross-animate the two views. _viewType
 * and _characterId are shared by all of these, and the touch-view click handlers form an ordered
 * tutorial sequence driven by _touchViewTouchCount.
 */
using Lorderix.API;
using Lorderix.API.MyPages;
using Lorderix.CharacterRooms;
using Lorderix.LoginBonuses;
using Lorderix.Mypages;
using Lorderix.Purchases;
using Lorderix.Settings;
using Lorderix.Tutorials;
using GameKit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class MypageController : AppSceneController
    {
        /// <summary>
        /// Values are cast to and from int under the "view_type_id" parameter key, so the numbers
        /// matter to callers; any other int makes onWillAppear cancel the transition.
        /// </summary>
        public enum ViewType
        {
            Main = 1,
            CharacterRoom = 2,
        }

        [SerializeField]
        private TutorialRoot _tutorialRoot = null;

        [SerializeField]
        private MypageView _mainView = null;

        [SerializeField]
        private CharacterRoomView _characterRoomView = null;

        [SerializeField]
        private GameObject _reviewView = null;

        /// <summary>
        /// Tutorial tap area used before the nickname step; it is destroyed rather than hidden once
        /// its taps run out.
        /// </summary>
        [SerializeField]
        private GameObject _beforeTouchView = null;

        /// <summary>
        /// Tutorial tap area used after the nickname step; it is destroyed either when its closing
        /// message is dismissed or when ShowCharacterRoom runs in the tutorial.
        /// </summary>
        [SerializeField]
        private GameObject _afterTouchView = null;

        [SerializeField]
        private GameObject _roomButton = null;

        [SerializeField]
        private UpdateNickNameView _nicknameView = null;

        [SerializeField]
        private CharacterRooms.CharacterController _characterController = null;

        [SerializeField]
        private GameObject _talkView = null;

        [SerializeField]
        private RawImage _backgroundImage = null;

        /// <summary>
        /// Set in onWillAppear only for the Main view; non-null means a login bonus animation is
        /// pending, which changes both onAppear and the last branch of ExecuteTutorialInOnAppear.
        /// </summary>
        private LoginBonuses.Result _loginBonusResult;

        private CharacterRoomBackground _currentBackground;

        private ViewType _viewType;
        /// <summary>
        /// Character shown by either view; it is sent with the next view-switch request and then
        /// replaced by the id the server returns.
        /// </summary>
        private int _characterId = 0;
        /// <summary>
        /// Index into BeforeMessages or AfterMessages for the next tutorial tap;
        /// OnClickedBeforeTouchViewButton traces the sequence.
        /// </summary>
        private int _touchViewTouchCount = 0;
        
        public static string SceneName { get { return "MypageScene"; } }
        /// <summary>
        /// Only background 1 follows the local clock: hours 6 to 15 pick the morning track, 16 to
        /// 18 evening, and 19 to 5 night, so at 19:30 the night track plays. Any other background,
        /// or none loaded yet, uses the evening track. _currentBackground is set from the server
        /// response in onWillAppear.
        /// </summary>
        protected override BgmType BGM
        {
            get
            {
                if (_currentBackground != null && _currentBackground.Id == 1) {
                    switch (DateTime.Now.Hour) {
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                            return BgmType.CharacterRoomMorning;
                        case 16:
                        case 17:
                        case 18:
                            return BgmType.CharacterRoomEvening;
                        default:
                            return BgmType.CharacterRoomNight;
                    }
                } else {
                    return BgmType.CharacterRoomEvening;
                }
            }
        }

		/// <summary>
		/// Builds the parameter onWillAppear reads; for example
		/// GenerateParameter(ViewType.CharacterRoom) holds view_type_id = 2.
		/// </summary>
		public static ControllerParameter GenerateParameter(ViewType viewType)
        {
            return new ControllerParameter()
            {
                { "view_type_id", (int)viewType }
            };
		}

        /// <summary>
        /// Adds character_id, which onWillAppear reads only for the CharacterRoom view; the Main
        /// view always requests with character id 0.
        /// </summary>
        public static ControllerParameter GenerateParameter(
            ViewType viewType,
            int characterId)
        {
            var parameter = GenerateParameter(viewType);
            parameter.Add("character_id", characterId);
            return parameter;
		}
        
        protected override void onWillAppear(
            ControllerParameter controllerParameter,
            Action<IControllerTransitionStatus> completion)
        {
            // A missing parameter or key falls back to Main. The int is cast without a range
            // check, so view_type_id 3 reaches the default branch and cancels the transition.
            if (controllerParameter != null &&
                controllerParameter.ContainsKey("view_type_id"))
            {
                _viewType = (ViewType)controllerParameter.GetValue<int>("view_type_id");
            }
            else
            {
                _viewType = ViewType.Main;
            }

            switch (_viewType)
            {
                case ViewType.Main:
                    {
                        // Main asks with character id 0 and login bonus checking on. The callback
                        // stores the returned character, background and login bonus result before
                        // completing, so onAppear and BGM see loaded data.
                        var request = new IndexRequest(characterId: 0, checkLoginBonus: true);
                        CommunicateServerOnWillAppear<IndexResponse>(request, response =>
                        {
                            _characterId = response.Character.Id;

                            _currentBackground = response.Background;

                            _mainView.Initialize(response, _characterId);

                            _loginBonusResult = response.LoginBonusResult;


                            completion(ControllerTransitionStatus.Completed);
                        }, completion);
                        break;
                    }

                case ViewType.CharacterRoom:
                    {
                        // Without a character_id the parameterless request is used, and the reply
                        // decides which character is shown because _characterId is taken from the
                        // response.
                        var request = controllerParameter != null && controllerParameter.ContainsKey("character_id")
                            ? new API.CharacterRooms.IndexRequest(controllerParameter.GetValue<int>("character_id"))
                            : new API.CharacterRooms.IndexRequest();
                        CommunicateServerOnWillAppear<API.CharacterRooms.IndexResponse>(request, response =>
                        {
                            _characterId = response.Character.Id;
                            _currentBackground = response.Background;
                            _characterRoomView.Initialize(response, _characterId);
                            completion(ControllerTransitionStatus.Completed);
                        }, completion);
                        break;
                    }

                // Reached only by a cast int that matches no enum member.
                default:
                    completion(ControllerTransitionStatus.Canceled);
                    break;
            }
        }

		protected override void onAppear()
		{
			switch (_viewType)
			{
				case ViewType.Main:
					{
                        // A pending login bonus hides this scene and plays its animation as a
                        // sub-controller; the character speaks only when that animation finishes.
                        // Once the sub-controller is added, the chain waits one second, shows the
                        // scene again and starts the quest tutorial when CurrentTutorialId is 18
                        // or more.
                        if (_loginBonusResult != null)
                        {
                            Hide();
                            var parameter = LoginBonusAnimationController.GenerateParameter(_loginBonusResult,
                                onComplete: () =>
                                {
                                    _mainView.SpeakMessage();
                                });
                            AppApplication.AddSubController<LoginBonusAnimationController>(parameter, _controller =>
                            {
                                ActionChainManager.Create()
                                          .Wait(1f)
                                          .Add(new Action(Show))
                                          .Add(new Action(() =>
                                          {
                                              if (SingletonInstance<UserService>.SharedInstance.User.CurrentTutorialId >= 18)
                                              {
                                                  QuestTutorialShow();
                                              }
                                          }))
                                          .Execute();
                            }, Loading.LoadingViewType.FullScreen);
                        }
                        else
                        {
                            // Without a login bonus the greeting plays at once, and unprocessed
                            // purchase receipts are checked only outside the tutorial.
                            _mainView.SpeakMessage();
                            if (!GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus))
                            {
                                Purchase.CheckUnprocessedReceipt();
                            }
                        }

                        // The review prompt appears only when AppReview is set and AppReviewLock
                        // is not; either review button clears AppReview.
                        if (!SingletonInstance<LocalUserSetting>.SharedInstance.AppReviewLock &&
                            SingletonInstance<LocalUserSetting>.SharedInstance.AppReview)
                        {
                            _reviewView.SetActive(true);
                        }

                        // Tutorial users get the step chosen by ExecuteTutorialInOnAppear, which
                        // sets the view visibility itself; others see the main view with the
                        // before-touch view hidden.
                        if (GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus))
                        {
                            ExecuteTutorialInOnAppear();
                        }
                        else
                        {
                            _beforeTouchView.SetActive(false);
                            _mainView.gameObject.SetActive(true);
                        }
						_characterRoomView.gameObject.SetActive(false);
					}
					break;

				// The room view needs no setup here because onWillAppear already initialized it
				// from the server response.
				case ViewType.CharacterRoom:
					{
						_mainView.gameObject.SetActive(false);
						_characterRoomView.gameObject.SetActive(true);
					}
					break;
			}

            // Runs for both views, keeping a full-screen loading overlay up until the background
            // and character are ready.
            StartCoroutine(WaitLoadedBackgroundLive2d());
		}

        /// <summary>
        /// Polls once per frame until _backgroundImage is assigned and the character controller
        /// reports it is initialized, then hides the overlay it showed at the start.
        /// </summary>
        IEnumerator WaitLoadedBackgroundLive2d()
        {
            SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.FullScreen);
            while (_backgroundImage == null)
            {
                yield return null;
            }

            while (!_characterController.IsInitialized())
            {
                yield return null;
            }
            SingletonInstance<Loading>.SharedInstance.Hide();
        }

        /// <summary>
        /// Switches from the main view to the character room after fetching room data for
        /// _characterId; every step, including the view-type change, happens inside the server
        /// callback.
        /// </summary>
        void ShowCharacterRoom()
        {
            var request = new API.CharacterRooms.IndexRequest(_characterId);
            CommunicateServer<API.CharacterRooms.IndexResponse>(request, response =>
            {
                _characterRoomView.Initialize(response, _characterId);
                _characterId = response.Character.Id;

                // An invisible loading overlay covers the cross-animation; it is hidden when the
                // main view's exit animation completes, not when the room's enter animation does.
                SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Invisible);

                // The talk view and greet button stay hidden until the room's enter animation
                // ends. In the tutorial, the finger and tutorial button for the love point button
                // are placed at that moment, after the overlays were cleared below.
                _characterRoomView.SetTalkViewVisible(false);
                _characterRoomView.GreetButtonVisible = false;
                _characterRoomView.EnterAnimation(completion: () =>
                {
                    _characterRoomView.SetTalkViewVisible(true);
                    _characterRoomView.GreetButtonVisible = true;
                    if (GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus))
                    {
                        _tutorialRoot.DisplayTutorialFinger(_characterRoomView.LovePointUpViewOpenButton.gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1f);
                        _tutorialRoot.CreateTutorialButton(_characterRoomView.LovePointUpViewOpenButton, true);
                    }
                });

                _mainView.ExitAnimation(SingletonInstance<Loading>.SharedInstance.Hide);

                // Tutorial only: the after-touch view and earlier tutorial overlays are removed,
                // and the character controller takes over the tutorial with the room view.
                if (GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus))
                {
                    Destroy(_afterTouchView);
                    _tutorialRoot.DestroyAll();
                    _characterController.StartTutorial(_characterRoomView);
                }

                // _viewType changes only when the response arrives, so the room and main button
                // guards compare against the view last shown.
                _viewType = ViewType.CharacterRoom;
            });
        }

        /// <summary>
        /// Ignored when the room is already showing.
        /// </summary>
        public void OnClickedRoomButton()
        {
            if (_viewType != ViewType.CharacterRoom)
            {
                ShowCharacterRoom();
            }
        }

        /// <summary>
        /// Mirror of ShowCharacterRoom: fetches my-page data, speaks the greeting, then exits the
        /// room and enters the main view under an invisible overlay that is hidden when the room's
        /// exit animation finishes.
        /// </summary>
        void ShowMain()
        {
            var request = new API.MyPages.IndexRequest(_characterId);
            CommunicateServer<API.MyPages.IndexResponse>(request, response =>
            {
                _mainView.Initialize(response, _characterId);
                _characterId = response.Character.Id;
                _mainView.SpeakMessage();

                SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Invisible);

                _characterRoomView.ExitAnimation(SingletonInstance<Loading>.SharedInstance.Hide);
                _characterRoomView.SetTalkViewVisible(false);
                _mainView.EnterAnimation(completion: () =>
                {
                    _characterRoomView.SetTalkViewVisible(true);
                });

                _viewType = ViewType.Main;
            });
        }

        public void OnClickedMainButton()
        {
            // Ignored when the main view is already showing.
            if (_viewType != ViewType.Main)
            {
                ShowMain();
            }
        }

        /// <summary>
        /// Back does nothing during the tutorial. From the main view it leaves for the title scene;
        /// from the character room it returns to the main view without a scene change.
        /// </summary>
        public override void OnClickedBackButton()
        {
            if (GameStatusExtentions.IsTutorial(SingletonInstance<UserService>.SharedInstance.User.GameStatus))
            {
                return;
            }

            switch (_viewType)
            {
                case ViewType.Main:
                    AppApplication.SwitchController<TitleController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
                    break;

                case ViewType.CharacterRoom:
                    ShowMain();
                    break;
            }
        }

        public void OnClickedReviewYesButton()
        {
            // Clearing AppReview stops onAppear from showing the prompt again; the store page
            // opens before the prompt closes.
            SingletonInstance<LocalUserSetting>.SharedInstance.AppReview = false;
            Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.beltedor.lorderix2");
            _reviewView.SetActive(false);
        }

        /// <summary>
        /// Dismisses the prompt the same way as the yes button but without opening the store.
        /// </summary>
        public void OnClickedReviewNoButton()
        {
            SingletonInstance<LocalUserSetting>.SharedInstance.AppReview = false;
            _reviewView.SetActive(false);
        }

        /// <summary>
        /// When ExecuteTutorialInOnAppear opened this view it already raised the count to 1, so
        /// taps play BeforeMessages[1] and [2]. The tap at count 3 destroys the view and opens
        /// nickname entry with an empty default and the argument 10. After the nickname is entered
        /// the count restarts at 0, the after-touch view appears and AfterMessages[0] plays,
        /// leaving the count at 1 for OnClickedAfterTouchViewButton.
        /// </summary>
        public void OnClickedBeforeTouchViewButton()
        {
            if (_touchViewTouchCount <= 2)
            {
                _characterController.Play(_mainView.BeforeMessages[_touchViewTouchCount]);
                ++_touchViewTouchCount;
            }
            else
            {
                Destroy(_beforeTouchView);
                _nicknameView.Show(string.Empty, 10, () =>
                {
                    _touchViewTouchCount = 0;
                    _afterTouchView.gameObject.SetActive(true);
                    _characterController.Play(_mainView.AfterMessages[_touchViewTouchCount]);
                    ++_touchViewTouchCount;
                });
            }
        }

        /// <summary>
        /// Continues from count 1: taps play AfterMessages[1] and [2], and the tap at count 3 shows
        /// a tutorial message over the after-touch view. Dismissing it removes that view, restores
        /// the main view and narrow talk view, and points the tutorial finger at the room button,
        /// which leads into ShowCharacterRoom.
        /// </summary>
        public void OnClickedAfterTouchViewButton()
        {
            if (_touchViewTouchCount <= 2)
            {
                _characterController.Play(_mainView.AfterMessages[_touchViewTouchCount]);
                ++_touchViewTouchCount;
            }
            else
            {
                var onClick = new Action(() =>
                {
                    Destroy(_afterTouchView);
                    _mainView.gameObject.SetActive(true);
                    _talkView.SetActive(false);
                    _characterController.SetWideTalkView(false);
                    _tutorialRoot.DisplayTutorialFinger(_roomButton, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1f);
                    _tutorialRoot.CreateTutorialButton(_roomButton.GetComponent<Button>(), true);
                });
                var message = new StringBuilder();
                message.Append("クエストで手に入れた<color=#fe4e46>印象値</color>があるよね？");
                message.AppendLine();
                message.Append("それを振り分けて<color=#fe4e46>好感度</color>を上げられるよ♪");
                _tutorialRoot.DisplayTutorialMessage(_afterTouchView.gameObject, message.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, onClick, false);
            }
        }

        /// <summary>
        /// Chains two tutorial messages: clicking the first opens the second, and clicking the
        /// second places the finger and tutorial button on the quest button. The main view is
        /// activated first so the messages attach to an active object.
        /// </summary>
        protected void QuestTutorialShow()
        {
            var call = new Action(() =>
            {
                _tutorialRoot.DisplayTutorialFinger(_mainView.QuestButton, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1f);
                _tutorialRoot.CreateTutorialButton(_mainView.QuestButton.GetComponent<Button>(), true);
            });
            var onClick = new Action(()=>
            {
                var message2 = new StringBuilder();
                message2.Append("これから君咲学院での生活を");
                message2.AppendLine();
                message2.Append("楽しんでもらうために、");
                message2.AppendLine();
                message2.Append("<color=#fe4e46>クエスト</color>の説明をしないとね♪");
                _tutorialRoot.DisplayTutorialMessage(_mainView.gameObject, message2.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, call, false);
            });
            _mainView.gameObject.SetActive(true);
            _tutorialRoot.DisplayTutorialMessage(_mainView.gameObject, "あっ、そうそう忘れてた！", TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.SURPRISE, onClick, false);
        }

        /// <summary>
        /// Picks one tutorial step by CurrentTutorialId: below 15 starts the before-touch sequence,
        /// 15 to 17 points at the gacha button, and 18 or more shows the quest tutorial. For
        /// example, id 16 gives the gacha message followed by the finger on the gacha button.
        /// </summary>
        private void ExecuteTutorialInOnAppear()
        {
            if (SingletonInstance<UserService>.SharedInstance.User.CurrentTutorialId < 15)
            {
                // Raising the count here makes the first before-touch tap play BeforeMessages[1].
                // The main view is hidden and the talk view widened for this sequence.
                ++_touchViewTouchCount;
                _beforeTouchView.SetActive(true);
                _mainView.gameObject.SetActive(false);
                _characterController.SetWideTalkView(true);
            }
            else if (SingletonInstance<UserService>.SharedInstance.User.CurrentTutorialId < 18)
            {
                var onClick = new Action(() =>
                {
                    _tutorialRoot.DisplayTutorialFinger(_mainView.GachaButton, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1f);
                    _tutorialRoot.CreateTutorialButton(_mainView.GachaButton.GetComponent<Button>(), true);
                });
                var message = new StringBuilder();
                message.Append("さあ、次は<color=#fe4e46>ガチャ</color>を引いてみよう☆");
                message.AppendLine();
                message.Append("<color=#fe4e46>メニュー</color>にある、<color=#fe4e46>ガチャ</color>のボタンを押してみて");

                _mainView.gameObject.SetActive(true);
                _tutorialRoot.DisplayTutorialMessage(_mainView.gameObject, message.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.VERY_JOY, onClick, false);
            }
            else if (_loginBonusResult == null)
            {
                QuestTutorialShow();
            }
        }

    }
}
