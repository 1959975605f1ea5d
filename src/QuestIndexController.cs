/*
 * Runs the quest selection scene, which leads the user from the quest list to a stage list and
 * then to deck selection before switching to the quest scene. On appear it fetches index data from
 * the server, then opens the view named by the "view_type_id" parameter, so the scene can be
 * entered at any of the three steps. Picking a quest fetches stage data, picking a stage fetches
 * deck data, and picking a deck checks the user's St against the stage cost. The back button
 * reverses these steps and rebuilds any earlier view that was skipped on entry. All handlers rely
 * on _response from onWillAppear, and the deck view also needs _selectStageResponse to be set
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameKit;
using Lorderix.API;
using Lorderix.API.Quests;
using Lorderix.QuestIndices;
using UnityEngine;

namespace Lorderix
{
    public class QuestIndexController : AppSceneController
    {
        [SerializeField] private CommonHeader _commonHeader;

        [SerializeField] private SelectQuestView _selectQuestView;

        [SerializeField] private SelectStageView _selectStageView;

        [SerializeField] private SelectEventStageView _selectEventStageView;

        [SerializeField] private SelectDeckView _selectDeckView;

        [SerializeField] private TaskDetailsView _taskDetailsView;

        /// <summary>
        /// Index data stored once the request in onWillAppear succeeds; the quest list, stage
        /// filtering and back navigation all read it.
        /// </summary>
        private IndexResponse _response;

        /// <summary>
        /// The most recent stage response. ShowSelectDeckView and the task details button read its
        /// UserClearedQuestStage, so it must be set before the deck view opens.
        /// </summary>
        private GetSelectStageResponse _selectStageResponse;

        /// <summary>
        /// The stage whose deck view is showing. It is set only when the deck response arrives, and
        /// the deck, organize and task details handlers read it.
        /// </summary>
        private QuestStage _selectedQuestStage;

        /// <summary>
        /// Kept for the back button, which reads "quest_id" when the stage view was never built.
        /// </summary>
        private ControllerParameter _parameter;

        public static string SceneName
        {
            get { return "QuestIndex"; }
        }

        protected override BgmType BGM
        {
            get { return BgmType.MyPage1; }
        }

        /// <summary>
        /// Builds the keys that onWillAppear reads. The view type is stored as an int and cast back
        /// to ViewType there.
        /// </summary>
        public static ControllerParameter GenerateParameter(ViewType viewType, int questId, int stageId, int deckId)
        {
            return new ControllerParameter
                {
                    { "view_type_id", (int) viewType },
                    { "quest_id", questId },
                    { "stage_id", stageId },
                    { "deck_id", deckId }
                };
        }

        /// <summary>
        /// Copies every entry and adds "saved_deck_id". When the DeckList view opens, onWillAppear
        /// prefers that key over "deck_id".
        /// </summary>
        public static ControllerParameter GenerateParameterFromDeck(Dictionary<string, object> originalParameter, int savedDeckId)
        {
            var result = new ControllerParameter();
            foreach (var item in originalParameter)
            {
                result.Add(item.Key, item.Value);
            }
            result.Add("saved_deck_id", savedDeckId);
            return result;
        }

        /// <summary>
        /// Carries no "quest_id". Because of "from_event", onWillAppear uses the event quest from
        /// the index response instead.
        /// </summary>
        public static ControllerParameter GenerateParameterToEventQuest()
        {
            return new ControllerParameter
                {
                    { "view_type_id", (int) ViewType.StageList }, 
                    { "from_event", true }
                };
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            // A null parameter is replaced by an empty one, so the GetValue calls below always
            // have a parameter to read.
            _parameter = controllerParameter;
            if (_parameter == null)
            {
                _parameter = new ControllerParameter();
            }

            var request = new IndexRequest();
            // All view setup waits for the index response. completion is also passed to the
            // request call itself.
            CommunicateServerOnWillAppear<IndexResponse>(request, (IndexResponse response) =>
            {
                _response = response;
                if (_parameter != null)
                {
                    ViewType viewType = (ViewType) _parameter.GetValue<int>("view_type_id");
                    switch (viewType)
                    {
                        case ViewType.QuestList:
                            // The quest list gets OnSelectedQuest as its selection callback, so a
                            // tap there leads to the stage request.
                            _selectQuestView.Show(response.MainQuests, response.EventQuest, response.CurrentEvent, response.Stages, OnSelectedQuest);
                            if (completion != null)
                            {
                                completion(ControllerTransitionStatus.Completed);
                            }
                            break;
                        case ViewType.StageList:
                            // An event entry uses response.EventQuest; otherwise "quest_id" is
                            // looked up among MainQuests, where First throws if no quest has that
                            // id.
                            if (_parameter.GetValue<bool>("from_event", false))
                            {
                                OnSelectedQuest(response.EventQuest, null);
                            }
                            else
                            {
                                int questId = _parameter.GetValue<int>("quest_id");
                                var quest = response.MainQuests.Where(a => a.Id == questId).First();
                                OnSelectedQuest(quest, null);
                            }
                            // Completion is reported as soon as the stage request has been
                            // started, before its response shows the stage view.
                            if (completion != null)
                            {
                                completion(ControllerTransitionStatus.Completed);
                            }
                            break;
                        case ViewType.DeckList:
                            int stageId = _parameter.GetValue<int>("stage_id");
                            // A saved deck wins over the original one. With "deck_id" 3 and
                            // "saved_deck_id" 7, deck 7 is preselected; without a saved id, deck 3
                            // is.
                            int deckId = _parameter.GetValue<int>("saved_deck_id", _parameter.GetValue<int>("deck_id"));
                            var stage = _response.Stages.Where(a => a.Id == stageId).First();
                            // On a fresh scene no stage data exists yet. It is fetched for the
                            // stage's quest first, because ShowSelectDeckView reads its
                            // cleared-stage list.
                            if (_selectStageResponse == null)
                            {
                                var request2 = new GetSelectStageRequest(stage.QuestId);
                                CommunicateServer<GetSelectStageResponse>(request2, delegate(GetSelectStageResponse stageResponse) 
                                    {
                                        _selectStageResponse = stageResponse;
                                        ShowSelectDeckView(stage, deckId, null);
                                        if (completion != null)
                                        {
                                            completion(ControllerTransitionStatus.Completed);
                                        }
                                    });
                            }
                            else
                            {
                                ShowSelectDeckView(stage, deckId, null);
                                if (completion != null)
                                {
                                    completion(ControllerTransitionStatus.Completed);
                                }
                            }

                            break;
                    }
                }
                else
                {
                    _selectQuestView.Show(response.MainQuests, response.EventQuest, response.CurrentEvent, response.Stages, OnSelectedQuest);
                    if (completion != null)
                    {
                        completion(ControllerTransitionStatus.Completed);
                    }
                }
            }, completion);
        }

        /// <summary>
        /// Requests the quest's stages and opens the matching stage view. callback runs only once
        /// that view is about to show, which lets the back button hide the deck view without
        /// leaving a blank screen.
        /// </summary>
        private void OnSelectedQuest(Quest quest, System.Action callback)
        {
            var request = new GetSelectStageRequest(quest.Id);
            CommunicateServer<GetSelectStageResponse>(request, delegate(GetSelectStageResponse response) 
                { 
                    // When an event quest cannot be joined yet, a notice is shown and the method
                    // returns early. In that case callback never runs and _selectStageResponse
                    // keeps its earlier value.
                    if (quest.IsEvent && !response.EventJoinable) 
                    {
                        ModalDialog.ShowOK("確認"
                            , new StringBuilder()
                                .AppendLine("イベント参加にはチュートリアルと")
                                .AppendLine("クエスト「生徒会長再任選挙①発端」の")
                                .Append("クリアが必要です").ToString()
                            , null
                            , ModalDialog.SizeType.S);
                        return;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                    // Stages come from the index response, not the stage response. They are
                    // filtered by quest and ordered by QuestStage.GenerateSortedList.
                    var stages = _response.Stages.Where(a => a.QuestId == quest.Id);              
                    var orderList = QuestStage.GenerateSortedList(stages);
                    // These ids limit the task list handed to the view to tasks on this quest's
                    // stages.
                    var orderedStageIds = orderList.Select(a => a.Id).ToArray();
                    _selectStageResponse = response;
                    // The first sorted stage decides which view is used for the whole list. First
                    // throws if the quest has no stages in the index data.
                    if (orderList.First().IsEventStage)
                    {    
                        _selectEventStageView.Show(quest, orderList, response.Characters, response.UserClearedQuestStage, response.StageIdClearedStatusMap, response.Tasks.Where(a => orderedStageIds.Contains(a.StageId)).ToList(), response.FavoriteCharacterId, response.StagesProgress, response.TasksProgress, response.EventRanking, response.EventPt, OnSelectedStage);
                    }
                    else
                    {
                        _selectStageView.Show(quest, orderList, response.Characters, response.UserClearedQuestStage, response.StageIdClearedStatusMap, response.Tasks.Where(a => orderedStageIds.Contains(a.StageId)).ToList(), response.FavoriteCharacterId, response.StagesProgress, response.TasksProgress, response.EventRanking, response.EventPt, OnSelectedStage);
                    }
                });
        }

        private void OnSelectedStage(QuestStage stage, System.Action callback)
        {
            // When a stage is picked from a list, the user's favorite deck is preselected.
            ShowSelectDeckView(stage, GameKit.SingletonInstance<UserService>.SharedInstance.User.FavoriteDeckId, callback);
        }

        /// <summary>
        /// Requests deck data for the stage and shows the deck view. callback runs once the
        /// response arrives, before the view is shown.
        /// </summary>
        private void ShowSelectDeckView(QuestStage stage, int? selectedDeckId, System.Action callback)
        {
            var request = new GetSelectDeckRequest(stage.Id);
            CommunicateServer<GetSelectDeckResponse>(request, delegate(GetSelectDeckResponse response) 
                { 
                    if (callback != null)
                    {
                        callback();
                    }
                    _selectedQuestStage = stage;
                    // The cleared record comes from List.Find and is null when the user has no
                    // entry for this stage.
                    _selectDeckView.Show(
                        response.ViewDecks,
                        selectedDeckId, 
                        response.LastMission, 
                        response.RandomMissions,
                        _selectStageResponse.UserClearedQuestStage.Find(a => a.QuestStageId == stage.Id),
                        response.Tasks,
                        _selectedQuestStage,
                        OnSelectedDeck,
                        OnClickedTaskDetailsOpenButton);
                });
        }

        private void OnSelectedDeck()
        {
            // A stage costing more St than the user has left stops here. For example, St 8 against
            // cost 10 shows a yes/no dialog; "yes" opens the item-use subcontroller for St
            // recovery, and the user stays on this scene.
            if (GameKit.SingletonInstance<UserService>.SharedInstance.User.St < _selectedQuestStage.Cost)
            {
                StringBuilder str = new StringBuilder();
                str.Append("APが不足しています");
                str.AppendLine();
                str.Append("アイテムを消費してAPを回復しますか？");
                ModalDialog.ShowYesNo("確認", str.ToString(), delegate(bool yes) 
                    { 
                        if (yes) 
                        {
                            AppApplication.AddSubController<ItemUseController>(
                                ItemUseController.GenerateParameter(ItemUseType.HealSt, null, null), null);
                        }
                    }, ModalDialog.SizeType.S );
                return;
            }

            // With enough St, control switches to the quest scene with the selected stage and the
            // deck currently shown.
            var controllerParameter = QuestController.GenerateParameter(_selectedQuestStage.Id, _selectDeckView.CurrentDeck.DeckId);
            AppApplication.SwitchController<QuestController>(controllerParameter);
        }

        /// <summary>
        /// Checks which view is active in a fixed order: stage list, event stage list, deck list,
        /// otherwise back to the my page scene. A previous view can be uninitialized when the scene
        /// was entered directly at a later step, so it is built on demand.
        /// </summary>
        public override void OnClickedBackButton()
        {
            if (_selectStageView.isActiveAndEnabled)
            {
                _selectStageView.gameObject.SetActive(false);
                if (!_selectQuestView.Initialized)
                {
                    _selectQuestView.Show(_response.MainQuests, _response.EventQuest, _response.CurrentEvent, _response.Stages, OnSelectedQuest);
                }
                else
                {
                    _selectQuestView.gameObject.SetActive(true);
                }
            }
            else if (_selectEventStageView.isActiveAndEnabled)
            {
                _selectEventStageView.gameObject.SetActive(false);
                if (!_selectQuestView.Initialized)
                {
                    _selectQuestView.Show(_response.MainQuests, _response.EventQuest, _response.CurrentEvent, _response.Stages, OnSelectedQuest);
                }
                else
                {
                    _selectQuestView.gameObject.SetActive(true);
                }
            }
            else if (_selectDeckView.isActiveAndEnabled)
            {
                // An event-stage deck view returns to the event stage list. If that list was never
                // built, it is rebuilt from the event quest, and the deck view is hidden only
                // inside the callback.
                if (_selectDeckView.EventStage)
                {
                    if (!_selectEventStageView.Initialized)
                    {
                        OnSelectedQuest(_response.EventQuest, delegate()
                            {
                                _selectDeckView.gameObject.SetActive(false);
                            });
                    }
                    else
                    {
                        _selectDeckView.gameObject.SetActive(false);
                        _selectEventStageView.gameObject.SetActive(true);
                    }
                }
                else if (!_selectStageView.Initialized)
                {
                    // Reached when the scene was entered at DeckList, so the quest comes from the
                    // "quest_id" parameter; First throws if it is absent from MainQuests.
                    int questId = _parameter.GetValue<int>("quest_id");
                    var quest = _response.MainQuests.Where(a => a.Id == questId).First();
                    OnSelectedQuest(quest, delegate()
                        {
                            _selectDeckView.gameObject.SetActive(false);
                        });
                }
                else
                {
                    _selectDeckView.gameObject.SetActive(false);
                    _selectStageView.gameObject.SetActive(true);
                }
            }
            else
            {
                AppApplication.SwitchController<MypageController>(null);
            }
        }

        public void OnClickedOrganizeDeckButton()
        {
            // Packs the current quest, stage and deck under the DeckList view type, together with
            // this controller's type, so the deck scene can be given a way back to this step.
            var subParameter = GenerateParameter(ViewType.DeckList, _selectedQuestStage.QuestId, _selectedQuestStage.Id, _selectDeckView.CurrentDeck.DeckId);
            var parameter = DeckController.GenerateParameter(_selectDeckView.CurrentDeck.DeckId, typeof(QuestIndexController), subParameter);
            AppApplication.SwitchController<DeckController>(parameter);
        }

        public void OnClickedTaskDetailsOpenButton(List<Structures.ViewQuestTask> tasks)
        {
            // SingleOrDefault gives null when the stage has no cleared record and throws if it has
            // more than one.
            var stageClearedInfo = _selectStageResponse.UserClearedQuestStage.SingleOrDefault(x => x.QuestStageId == _selectedQuestStage.Id);
            _taskDetailsView.Show(tasks, stageClearedInfo);
        }

        public void OnClickedTaskDetailsCloseButton()
        {
            // Hides only the task details panel, so the deck view underneath stays as it was.
            _taskDetailsView.gameObject.SetActive(false);
        }
    }
}
