/*
 * Runs a quest session as a loop of server updates and queued event structures. onWillAppear
 * chooses one of five requests: debug, tutorial create, tutorial resume, stage create or plain
 * resume. It sends that request, and for a new session it also loads the opening animation,
 * completing the transition after both finish. onAppear shows the first response, waits for
 * location and character images to load, then plays the opening. OnFinishedStructure hands one
 * queued structure at a time to the child event views, and those views call it again when they are
 * done. When the queue is empty, it either requests the next update or leaves once the session is
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using GameKit;
using Lorderix.Animation;
using Lorderix.API;
using Lorderix.API.Quests;
using Lorderix.API.Tutorials;
using Lorderix.Quests;
using Lorderix.Structures.Quests;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class QuestController : AppSceneController
    {
        public static string SceneName
        {
            get { return "Quest"; }
        }

        protected override BgmType BGM
        {
            get { return BgmType.None; }
        }

        /// <summary>
        /// Filled on first access, including inactive children. Each view is given this controller
        /// before the array is cached, and later calls reuse the same array.
        /// </summary>
        private Lorderix.Quests.QuestEventView[] _eventViews;
        private Lorderix.Quests.QuestEventView[] EventViews
        {
            get
            {
                if (_eventViews == null)
                {
                    var eventViews = GetComponentsInChildren<Lorderix.Quests.QuestEventView>(true);
                    foreach (var eventView in eventViews)
                    {
                        eventView.Initialize(this);
                    }
                    _eventViews = eventViews;
                }
                return _eventViews;
            }
        }

        [SerializeField]
        private TutorialRoot _tutorialRoot;

        [SerializeField]
        private Lorderix.Quests.Header _header;

        [SerializeField]
        private AsyncTextureLoader _background;

        [SerializeField]
        private CameraCanvasLayer _frontendLayer;

        [SerializeField]
        private Lorderix.Quests.SuspensionView _suspensionView;
        public CameraCanvasLayer FrontendLayer { get { return _frontendLayer; } }

        /// <summary>
        /// クエスト終了フラグ
        /// </summary>
        public bool Finished { get; private set; }

        /// <summary>
        /// クエスト
        /// </summary>
        public Quest Quest { get; private set; }

        /// <summary>
        /// クエスト詳細
        /// </summary>
        public QuestStage QuestStage { get; private set; }

        /// <summary>
        /// ターン数
        /// </summary>
        public int TurnCount { get; private set; }

        /// <summary>
        /// クエストタスク
        /// </summary>
        public List<ViewQuestTask> QuestTasks { get; private set; }

        /// <summary>
        /// Holds the first response only between onWillAppear and onAppear, which clears it.
        /// </summary>
        private UpdateSessionResponse _response;
        /// <summary>
        /// Session from the most recent response, passed to every event view along with each
        /// structure.
        /// </summary>
        private UserQuestSession _lastSession;
        /// <summary>
        /// Structures not yet shown, in server order. Each response appends to this queue, and each
        /// OnFinishedStructure call dequeues one.
        /// </summary>
        private Queue<Structure> _structures = new Queue<Structure>();
        private GameObject _startAnimationObj;

        /// <summary>
        /// Reset on every onWillAppear. A value above zero turns on sample debug mode, which sends
        /// a finished quest to QuestEventSampleController instead of QuestIndexController.
        /// </summary>
        public static int _debugEventId = 0;

        /// <summary>
        /// デバッグ用イベント
        /// </summary>
        public static int DebugEventId { get { return _debugEventId; } }

        /// <summary>
        /// デバッグ用サンプルイベント
        /// </summary>
        public static bool IsSampleDebug { get { return _debugEventId > 0; } }

        /// <summary>
        /// デバッグ用イベント生成
        /// </summary>
        public static ControllerParameter GenerateDebugParameter(int eventId, ServerRequest debugRequest)
        {
            var parameter = new ControllerParameter() {
                {"debug_event_id", eventId},
                {"debug_request", debugRequest}
            };
            return parameter;
        }

        /// <summary>
        /// Both ids are read back in onWillAppear only when the user is not in the tutorial. The
        /// presence of stage_id is what selects a new session.
        /// </summary>
        public static ControllerParameter GenerateParameter(int stageId, int deckId)
        {
            var parameter = new ControllerParameter() {
                { "stage_id", stageId },
                { "deck_id", deckId }
            };
            return parameter;
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            // Each async step raises the observer's count and lowers it when done. The listener
            // added below finishes the transition after these counted steps, which are the server
            // response and, when requested, the animation prefab.
            var observer = new MultiProcessObserver();
            GameObject startAnimationPrefab = null;

            AsyncTask startAnimationLoadProcess = null;

            // Reset so that a normal entry does not keep debug mode from an earlier entry.
            _debugEventId = 0;

            ServerRequest request = null;
            // The checks run in priority order: a debug parameter first, then tutorial state, then
            // stage_id, and otherwise a resume. In the tutorial, ids up to 3 create a new session
            // with the opening animation, and later ids resume without it. For example,
            // CurrentTutorialId 3 creates a session, while 4 resumes one.
            if (controllerParameter != null && controllerParameter.ContainsKey("debug_event_id"))
            {
                _debugEventId = controllerParameter.GetValue<int>("debug_event_id");
                request = controllerParameter.GetValue<ServerRequest>("debug_request");
            }
            else if(UserService.SharedInstance.User.GameStatus.IsTutorial())
            {
                if(UserService.SharedInstance.User.CurrentTutorialId <= 3)
                {
                    request = new Lorderix.API.Tutorials.CreateSessionRequest();
                    observer.IncreaseProcessCount();
                    startAnimationLoadProcess = LorderixAnimationUtil.LoadAsync("queststart", (prefab) => {
                        startAnimationPrefab = prefab;
                        observer.DecreaseProcessCount();
                    });
                }
                else
                {
                    request = new Lorderix.API.Tutorials.ResumeSessionRequest();
                }
            }
            else if (controllerParameter != null && controllerParameter.ContainsKey("stage_id"))
            {
                request = new Lorderix.API.Quests.CreateSessionRequest(controllerParameter.GetValue<int>("stage_id"), controllerParameter.GetValue<int>("deck_id"));
                observer.IncreaseProcessCount();
                startAnimationLoadProcess = LorderixAnimationUtil.LoadAsync("queststart", (prefab) => {
                    startAnimationPrefab = prefab;
                    observer.DecreaseProcessCount();
                });
            }
            else
            {
                request = new Lorderix.API.Quests.ResumeSessionRequest();
            }

            observer.IncreaseProcessCount();
            CommunicateServerOnWillAppear<UpdateSessionResponse>(request, (response) => {
                _response = response;
                QuestStage = _response.QuestStage;
                Quest = _response.Quest;
                QuestTasks = _response.Tasks;

                observer.DecreaseProcessCount();
            },(IControllerTransitionStatus a)=>{
                if(startAnimationLoadProcess != null) startAnimationLoadProcess.Stop();
                completion(a);
            });

            // completion is nulled after use, so the transition is reported at most once from
            // here. The prefab stays null when no opening was requested. When it exists, the
            // instance keeps its world position under this controller.
            observer.AddListener(() => {
                if(completion != null)
                {
                    completion(ControllerTransitionStatus.Completed);
                    completion = null;
                }
                if(startAnimationPrefab)
                {
                    _startAnimationObj = Instantiate(startAnimationPrefab) as GameObject;
                    _startAnimationObj.transform.SetParent(transform, true);
                }
            });
        }

        /// <summary>
        /// Order matters here. OnFinishedStructure reads _response and shows its first structure
        /// before the field is cleared. The asset wait then starts, and the opening plays only
        /// after it.
        /// </summary>
        protected override void onAppear()
        {
            PlayBGM();
            OnFinishedStructure(_response);
            StartCoroutine(WaitAssetsLoading(_response.Locations, _response.Characters, PlayOpeningAnimation));
            _response = null;
        }

        /// <summary>
        /// Starts texture loads for each non-null location and for each character's talk image,
        /// skipping null lists and null entries. It then polls the tasks in turn, once per frame,
        /// until each is disposed, which counts as finished. The full-screen loader covers the
        /// whole wait, and complete runs after the loader hides.
        /// </summary>
        private IEnumerator WaitAssetsLoading(List<QuestLocation> locations, List<Character> characters, System.Action complete)
        {
            Loading.SharedInstance.Show(Loading.LoadingViewType.FullScreen);
            var loadingTasks = new List<AsyncTask>();
            if (locations != null)
            {
                foreach (var location in locations)
                {
                    if(location == null) continue;
                    loadingTasks.Add(location.Asset.GetMainAssetAsync<Texture>(null));
                }
            }

            if (characters != null)
            {
                foreach (var character in characters)
                {
                    if(character == null) continue;
                    loadingTasks.Add(QuestStage.GetCharacterTalkImage(character.Id).GetMainAssetAsync<Texture>(null));
                }
            }

            foreach (var loadingTask in loadingTasks)
            {
                while (loadingTask != null && !loadingTask.Disposed)
                {
                    yield return null;
                }
            }

            Loading.SharedInstance.Hide();
            if (complete != null)
            {
                complete();
            }
        }

        private void PlayOpeningAnimation()
        {
            // Only an entry that loaded and instantiated an opening prefab has this object. The
            // object is destroyed once its animation finishes.
            if (_startAnimationObj == null) return;

            QuestStart.Manipulate(_startAnimationObj, Quest.Name, QuestStage.Name);
            _startAnimationObj.GetComponent<AnimationStarter>().Play(() => {
                Destroy(_startAnimationObj);
            });
        }

        /// <summary>
        /// Serves both as the first display step and as the callback event views invoke when a
        /// structure ends, optionally passing an updated status. The header and suspension values
        /// come from viewSessionStatus when it is given. Otherwise they come from the response's
        /// session and the first structure's item images, which requires at least one structure.
        /// </summary>
        private void OnFinishedStructure(UpdateSessionResponse response, ViewSessionStatus viewSessionStatus = null)
        {
            _tutorialRoot.DestroyAll();
            if (viewSessionStatus != null)
            {
                _header.Set(viewSessionStatus);
                _suspensionView.SetParameter(viewSessionStatus.Luck, viewSessionStatus.Stamina, viewSessionStatus.Tension);
            }
            else if (response != null)
            {
                _header.Set(response.UserQuestSession, response.Structures[0].ViewSessionStatus.ItemImageAssets);
                _suspensionView.SetParameter(response.UserQuestSession.Luck, response.UserQuestSession.Stamina, response.UserQuestSession.Tension);
            }

            // A new response refreshes the turn count, session, background and finished flag, and
            // appends its structures behind any still queued.
            if (response != null)
            {
                TurnCount = response.DisplayRemainigTurnCount;
                _header.SetRemainingTurnCount(response.DisplayRemainigTurnCount);
                _lastSession = response.UserQuestSession;
                foreach (var structure in response.Structures)
                {
                    _structures.Enqueue(structure);
                }
                SetBackground(EntityCache.SharedInstance.Get<QuestLocation>(response.UserQuestSession.CurrentLocationId));
                Finished = response.Finished;
            }

            // Every event view is offered the structure. Views whose TryShow returns false are
            // deactivated, and an accepting view later calls back into this method.
            if (this._structures.Count > 0)
            {
                var structure = _structures.Dequeue();
                foreach (var eventView in EventViews)
                {
                    if (!eventView.TryShow(_lastSession, structure, OnFinishedStructure))
                    {
                        eventView.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Empty queue: a finished session leaves the screen. Otherwise an
                // UpdateSessionRequest fetches the next batch, and its response re-enters this
                // method, so the loop continues until Finished is true.
                if (Finished)
                {
                    if (IsSampleDebug)
                    {
                        AppApplication.SwitchController<QuestEventSampleController>();
                    }
                    else
                    {
                        AppApplication.SwitchController<QuestIndexController>();
                    }
                }
                else
                {
                    var request = new UpdateSessionRequest();
                    CommunicateServer<UpdateSessionResponse>(request, (a) => {
                        OnFinishedStructure(a);
                    });
                }
            }
        }

        public void SetBackground(QuestLocation location)
        {
            // A location without an asset keeps the current background.
            var asset = location.Asset;
            if (asset != null)
            {
                _background.RequestedAsset = asset;
            }
        }

        public void StartBackgroundAnimation()
        {
            StartCoroutine(BackgroundAnimation());
        }

        /// <summary>
        /// Eases the background scale from 1.1 down to 1.0, updating it once per frame. It then
        /// sets the scale to exactly one, so the last eased value cannot leave it slightly off.
        /// </summary>
        private IEnumerator BackgroundAnimation()
        {
            var easing = new TimeEasingValue(GameKit.TimeEasingValue.TimeType.DefaultTime);
            easing.Ease(1.1f, 1.0f, 0.2f);
            while (!easing.Completed)
            {
                _background.transform.localScale = Vector3.one * easing.Value;
                yield return null;
            }
            _background.transform.localScale = Vector3.one;
        }

        public void OnClickedStopButton()
        {
            _suspensionView.Show(QuestTasks);
        }

        /// <summary>
        /// Back opens the suspension view with the current tasks instead of leaving the quest.
        /// </summary>
        public override void OnClickedBackButton()
        {
            OnClickedStopButton();
        }
    }
}
