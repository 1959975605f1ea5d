/*
 * Manages a multi-level story index in which several list views share one controller: top, period
 * types, chapters, chapter tags, stories, characters, a character's story types and a character's
 * stories. Each selection is written into _viewParameters and supplies the arguments for the next
 * server request. Most Show methods reuse an already loaded view or fetch its data, then run a
 * complete callback that hides the previous view just before activating the new one. Reading a
 * story records the current position with GenerateParameter, so onWillAppear can later restore a
 * list view. Back navigation checks which view is active and steps one level up or switches
 * controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameKit;
using Lorderix.API.Stories;
using Lorderix.StoryIndices;

namespace Lorderix
{
    /// <summary>
    /// ストーリ目次を管理するコントローラ
    /// </summary>
    public class StoryIndexController : AppSceneController
    {
        [SerializeField]
        TopView _topView;
        [SerializeField]
        PeriodTypeListView _periodTypeListView;
        [SerializeField]
        ChapterListView _chapterListView;
        [SerializeField]
        StoryListView _storyListView;
        [SerializeField]
        CharacterStoryListView _characterStoryListView;
        [SerializeField]
        CharacterListView _characterListView;
        [SerializeField]
        StoryTypeListView _storyTypeListView;
        [SerializeField]
        StoryDetailView _storyDetailView;
        [SerializeField]
        ChapterTagListView _chapterTagListView;
        [SerializeField]
        UnlockConditionView _unlockConditionView;
        [SerializeField]
        AsyncTextureLoader _backgroundImage;

        /// <summary>シーン名</summary>
        public static string SceneName { get { return "StoryIndex"; } }

        /// <summary>背景音</summary>
        protected override BgmType BGM
        {
            get { return BgmType.MyPage2; }
        }

        /// <summary>
        /// The current selection path, built empty or from the incoming parameter; it feeds later
        /// requests and the parameter recorded when leaving to read a story.
        /// </summary>
        ViewParameters _viewParameters;
        /// <summary>遷移先のコントローラのタイプ</summary>
        Type _nextControllerType;
        /// <summary>遷移先のコントローラのパラメータ</summary>
        ControllerParameter _nextControllerParameter;
        /// <summary>
        /// These two fields are overwritten by whichever response last carried unlock item data
        /// (top, story types, character stories or chapter stories), and they feed the list views
        /// and the unlock dialog.
        /// </summary>
        Item _unlockSubStoryItem;
        UserItem _unlockSubStoryUserItem;

        /// <summary>
        /// Stores the view type as an int and the target controller's full type name, then copies
        /// only those listed keys that exist. A chapter-based story list, for example, contributes
        /// only the keys its selections filled.
        /// </summary>
        public static ControllerParameter GenerateParameter(ViewType viewType, Dictionary<string, object> viewParameters, Type nextControlType)
        {
            var parameter = new ControllerParameter();
            parameter.Add("view_type_id", (int)viewType);
            parameter.Add("next_controller_type", nextControlType.FullName);
            
            // copy only the keys that are present
            var paramList = new List<string>() 
                { "top_category_id",
                    "story_type_id", 
                    "story_period_type_id", 
                    "character_id", 
                    "chapter_id",
                    "character_name",
                    "chapter_name"
                };
            foreach (var param in paramList)
            {
                // A missing key is skipped rather than stored as an empty entry; later reads of it
                // depend on the defaults of ControllerParameter.GetValue.
                if (viewParameters.ContainsKey(param))
                {
                    parameter.Add(param, viewParameters[param]);
                }
            }
            return parameter;
        }

        #region AppSceneSubController

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // A null parameter means entry from My Page: the selection starts empty and the top
            // view is shown.
            if (controllerParameter == null)
            { //from_mypage
                _viewParameters = new ViewParameters();
                ShowTopView();
            }
            else
            {
                _viewParameters = new ViewParameters(controllerParameter);
                // The type recorded by GenerateParameter is restored here; OnClickedBackButton
                // compares it with EventTopController and MypageController.
                _nextControllerType = Type.GetType(controllerParameter.GetValue<string>("next_controller_type"));
                _nextControllerParameter = new ControllerParameter();
                // Only character_id is carried into _nextControllerParameter, and it is later
                // forwarded when back leaves for EventTop or My Page.
                _nextControllerParameter.Add("character_id", controllerParameter.GetValue<int>("character_id"));

                // Only these three view types are restored; any other value shows no list view.
                switch ((ViewType)controllerParameter.GetValue<int>("view_type_id"))
                {
                    case ViewType.StoryList:
                        // The top view is hidden by the complete callback, which runs after the
                        // story list response arrives.
                        ShowStoryListView(() => {_topView.gameObject.SetActive(false);});
                        break;
                    case ViewType.CharacterStoryList:
                        ShowCharacterStoryListView(() => {_topView.gameObject.SetActive(false);});                        
                        break;
                    case ViewType.StoryTypeList:
                        ShowStoryTypeListView(() => {_topView.gameObject.SetActive(false);});
                        break;
                }
            }
            // The background request and the completion report happen right away and do not wait
            // for any view's server response.
            _backgroundImage.RequestedAsset = AssetDictionary.GetFunctionBackgroundImage("story_index");
            completion(ControllerTransitionStatus.Completed);
        }

        void ShowTopView()
        {
            // A loaded top view is reactivated without a new request, so the unlock item fields
            // keep whatever an earlier response set.
            if (_topView.Loaded)
            {
                _topView.gameObject.SetActive(true);
            }
            else {
                var request = new TopRequest();
                CommunicateServer<TopResponse>(request, (TopResponse response) =>
                {
                    // The top response sets the unlock item used by the later period, chapter and
                    // character lists.
                    _unlockSubStoryItem = response.UnlockSubStoryItem;
                    _unlockSubStoryUserItem = response.UnlockSubStoryUserItem;
                    _topView.Show(response, OnClickedTopButtonItem);
                    _topView.gameObject.SetActive(true);
                });
            }
        }

        void OnClickedTopButtonItem(TopCategory topCategory)
        {
            _viewParameters.TopCategory = topCategory;

            switch (topCategory)
            {
                case TopCategory.Main:
                case TopCategory.Sub:
                    // Main and Sub are cast directly to StoryType, which relies on matching
                    // numeric values in the two enums.
                    _viewParameters.StoryType = (StoryType)topCategory;
                    ShowPeriodTypeListView(() => {_topView.gameObject.SetActive(false);});
                    break;
                case TopCategory.Character:
                    ShowCharacterListView(YearType.All, () => {_topView.gameObject.SetActive(false);});
                    break;
                // Any other category only hides the top view and shows nothing in its place.
                default:
                    _topView.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// キャラクター一覧画面で『すべて』ボタンが押されたとき
        /// </summary>
        public void OnClickedCharacterListAllButton()
        {
            ShowCharacterListView(YearType.All, null);
        }

        /// <summary>
        /// キャラクター一覧画面で『1回生』ボタンが押されたとき
        /// </summary>
        public void OnClickedCharacterListYearType1Button()
        {
            ShowCharacterListView(YearType.First, null);
        }

        /// <summary>
        /// キャラクター一覧画面で『2回生』ボタンが押されたとき
        /// </summary>
        public void OnClickedCharacterListYearType2Button()
        {
            ShowCharacterListView(YearType.Second, null);
        }

        /// <summary>
        /// キャラクター一覧画面で『3回生』ボタンが押されたとき
        /// </summary>
        public void OnClickedCharacterListYearType3Button()
        {
            ShowCharacterListView(YearType.Third, null);
        }

        void ShowPeriodTypeListView(Action complete)
        {
            // A loaded view runs complete and is reactivated without a request, so it keeps its
            // earlier data even if the category changed since then.
            if (_periodTypeListView.Loaded)
            {
                if(complete != null)
                    complete();
                _periodTypeListView.gameObject.SetActive(true);
            }
            else
            {
                // The request casts TopCategory to StoryType rather than reading
                // _viewParameters.StoryType; for Main and Sub the two hold the same value.
                var request = new GetPeriodTypesRequest((StoryType)_viewParameters.TopCategory);
                CommunicateServer<GetPeriodTypesResponse>(request, (GetPeriodTypesResponse response) =>
                {
                    // complete runs before the new view is activated, so the previous view is
                    // hidden first.
                    if (complete != null)
                        complete();
                    _periodTypeListView.Show(response, _unlockSubStoryUserItem, OnClickedPeriodTypeListViewItem);
                    _periodTypeListView.gameObject.SetActive(true);
                });
            }
        }

        void ShowCharacterListView(YearType yearType, Action complete)
        {
            // The year button state is updated before any loading, so it reflects the tap even
            // while the request is still pending.
            _characterListView.ChangeYearTypeButton(yearType);

            if (_characterListView.Loaded)
            {
                if(complete != null)
                    complete();
                _characterListView.Show(yearType);
                _characterListView.gameObject.SetActive(true);
            }
            else
            {
                // The first call loads the character list once with argument 0; later year changes
                // reuse it through Show(yearType) with no new request.
                var request = new GetCharactersRequest(0);
                CommunicateServer<GetCharactersResponse>(request, (GetCharactersResponse response) =>
                {
                    if(complete != null)
                        complete();
                    _characterListView.initialize(response, _unlockSubStoryUserItem, OnClickedCharacterListViewItem);
                    _characterListView.Show(yearType);
                    _characterListView.gameObject.SetActive(true);
                });
            }
        }

        void OnClickedPeriodTypeListViewItem(StoryPeriodType storyPeriodType)
        {
            // The chosen period id is later combined with StoryType in the chapter request.
            _viewParameters.StoryPeriodTypeId = storyPeriodType.Id;
            ShowChapterListView(() => { _periodTypeListView.gameObject.SetActive(false); });
        }

        void ShowChapterListView(Action complete)
        {
            if (_chapterListView.Loaded)
            {
                if(complete != null)
                    complete();
                _chapterListView.gameObject.SetActive(true);
            }
            else
            {
                // Both arguments come from earlier selections: StoryType from the top category and
                // StoryPeriodTypeId from the period list.
                var request = new GetChaptersRequest(_viewParameters.StoryType, _viewParameters.StoryPeriodTypeId);
                CommunicateServer<GetChaptersResponse>(request, (GetChaptersResponse response) =>
                {
                    if(complete != null)
                        complete();
                    _chapterListView.Show(response, _unlockSubStoryUserItem, OnClickedChapterListViewItem);
                    _chapterListView.gameObject.SetActive(true);
                });
            }
        }

        void OnClickedCharacterListViewItem(Character character)
        {
            // The id drives the story type request, and the name is passed to the story type and
            // character story views for display.
            _viewParameters.CharacterId = character.Id;
            _viewParameters.CharacterName = character.Name;
            ShowStoryTypeListView(() => { _characterListView.gameObject.SetActive(false); });
        }

        void ShowStoryTypeListView(Action complete)
        {
            if (_storyTypeListView.Loaded)
            {
                if(complete != null)
                    complete();
                _storyTypeListView.gameObject.SetActive(true);
            }
            else
            {
                // A loaded story type view is reused even when a different character was chosen,
                // because only Loaded is checked.
                var request = new GetCharacterStoryTypesRequest(_viewParameters.CharacterId);
                CommunicateServer<GetCharacterStoryTypesResponse>(request, (GetCharacterStoryTypesResponse response) =>
                {
                    if(complete != null)
                        complete();
                    // The unlock item fields are replaced with the values from this character's
                    // response.
                    _unlockSubStoryItem = response.UnlockSubStoryItem;
                    _unlockSubStoryUserItem = response.UnlockSubStoryUserItem;
                    _storyTypeListView.Show(response, _viewParameters.CharacterId, _viewParameters.CharacterName, OnClickedStoryTypeListViewItem);
                    _storyTypeListView.gameObject.SetActive(true);
                });
            }
        }

        void OnClickedStoryTypeListViewItem(StoryType storyType)
        {
            _viewParameters.StoryType = storyType;
            ShowCharacterStoryListView(() => { _storyTypeListView.gameObject.SetActive(false); });
        }

        void OnClickedChapterListViewItem(Chapter chapter)
        {
            _viewParameters.ChapterId = chapter.Id;
            _viewParameters.ChapterName = chapter.Name;
            // The tag list is also hidden because OnClickedStoryListViewTagButton sends chapter
            // picks from the tag list through this same handler.
            ShowStoryListView(() => { 
                _chapterListView.gameObject.SetActive(false);
                _chapterTagListView.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Unlike most Show methods this one always sends a request, so story statuses are fetched
        /// fresh, and it does not call SetActive itself.
        /// </summary>
        void ShowCharacterStoryListView(Action complete)
        {
            var request = new GetCharacterStoriesRequest(_viewParameters.CharacterId, _viewParameters.StoryType);
            CommunicateServer<GetCharacterStoriesResponse>(request, (GetCharacterStoriesResponse response) =>
            {
                if(complete != null)
                    complete();
                _unlockSubStoryItem = response.UnlockSubStoryItem;
                _unlockSubStoryUserItem = response.UnlockSubStoryUserItem;
                _characterStoryListView.Show(response.StoryStatusMap, _viewParameters.CharacterId, _viewParameters.CharacterName,
                    _viewParameters.StoryType, _unlockSubStoryUserItem, OnClickedStoryDetailButton, OnClickedReadStoryButton);
            });
        }

        void ShowStoryListView(Action complete)
        {
            // The chapter story list is requested with the ChapterId stored by the last chapter
            // selection.
            var request = new GetChapterStoriesRequest(_viewParameters.ChapterId);
            CommunicateServer<GetChapterStoriesResponse>(request, (GetChapterStoriesResponse response) =>
            {
                if(complete != null)
                    complete();
                _unlockSubStoryItem = response.UnlockSubStoryItem;
                _unlockSubStoryUserItem = response.UnlockSubStoryUserItem;
                _storyListView.Show(response.StoryStatusMap, _viewParameters.ChapterName, _unlockSubStoryUserItem, OnClickedStoryDetailButton, OnClickedReadStoryButton);
            });
        }


        void OnClickedReadStoryButton(Story story, Dictionary<Story, Status> storyStatusMap, ViewType viewType)
        {
            // A locked story opens its detail view instead of starting playback.
            if (storyStatusMap[story] == Status.Locked)
            {
                OnClickedStoryDetailButton(story, storyStatusMap, viewType);
                return;
            }
            
            // The current view type and selections are recorded so that StoryController can return
            // here and onWillAppear can restore this list.
            var parameter = GenerateParameter(viewType, _viewParameters, typeof(StoryController));
            // Story lists from the character path pass a null map, and the other lists pass the
            // whole status map.
            var storyMap = viewType != ViewType.CharacterStoryList ? storyStatusMap : null;//連続でストーリーを再生する
            var nextParameter = StoryController.GenerateParameter(story, storyMap, typeof(StoryIndexController), parameter);
            AppApplication.SwitchController<StoryController>(nextParameter);
        }

        /// <summary>
        /// ストーリー詳細を表示する
        /// </summary>
        /// <param name="story"></param>
        void OnClickedStoryDetailButton(Story story, Dictionary<Story, Status> storyStatusMap, ViewType viewType)
        {
            var request = new GetStoryDetailRequest(story.Id);
            CommunicateServer<GetStoryDetailResponse>(request, (GetStoryDetailResponse response) =>
            {
                // The detail view receives the story's status plus two actions: opening the unlock
                // dialog and reading the story.
                _storyDetailView.Show(response, storyStatusMap[story], () => {OnClickedDetailViewUnlockButton(story, storyStatusMap, viewType);}, () => {OnClickedReadStoryButton(story, storyStatusMap, viewType);});
            });
        }

        void OnClickedDetailViewUnlockButton(Story story, Dictionary<Story, Status> storyStatusMap, ViewType viewType)
        {
            // The unlock dialog uses the unlock item from the last response that carried one.
            _unlockConditionView.Show(_unlockSubStoryItem, _unlockSubStoryUserItem, story, () => {OnClickedUseUnlockItem(story, storyStatusMap, _unlockSubStoryItem, viewType);});
        }

        void OnClickedUseUnlockItem(Story story, Dictionary<Story, Status> storyStatusMap, Item unlockSubStoryItem, ViewType viewType)
        {
            // The user must confirm before one unlock item is spent; declining does nothing.
            ModalDialog.ShowYesNo("確認", unlockSubStoryItem.Name + "を1つ使用しますか？", (bool submitted) =>
            {
                if (submitted)
                {
                    var request = new UnlockSubStoryByItemRequest(story.Id, unlockSubStoryItem.Id);
                    CommunicateServer<UnlockSubStoryByItemResponse>(request, (response) =>
                    {
                        // The story is treated as unlocked only when the server's modification
                        // lists its id; otherwise nothing changes on screen.
                        var unlockedStory = response.UserModification.UnlockedStories.SingleOrDefault(a => a.Id == story.Id);
                        if(unlockedStory != null)
                        {
                            // Setting the status in the shared map lets the read call that follows
                            // pass its Locked check.
                            storyStatusMap[story] = Status.UnlockedAndUnread;
                            OnClickedReadStoryButton(story, storyStatusMap, viewType);
                            _unlockConditionView.Hide();
                        }
                    });
                }
            }, ModalDialog.SizeType.S);
        }

        /// <summary>
        /// ストーリー一覧のタグボタンが押されたときのアクション
        /// </summary>
        public void OnClickedStoryListViewTagButton()
        {
            // The tag list is requested for the chapter that is currently selected.
            var specifiedChapterId = _viewParameters.ChapterId;
            var request = new GetChapterTagsRequest(specifiedChapterId);
            CommunicateServer<GetChapterTagsResponse>(request, (GetChapterTagsResponse response) =>
            {
                _storyListView.gameObject.SetActive(false);
                // A chapter picked in the tag list goes through OnClickedChapterListViewItem,
                // which hides the tag list again.
                _chapterTagListView.Show(response, _unlockSubStoryUserItem, OnClickedChapterListViewItem);
            });
        }

        /// <summary>
        /// ルームボタンが押されたとき
        /// </summary>
        public void OnClickedRoomButton()
        {
            // The story list is hidden before switching to the character room in My Page.
            _storyListView.gameObject.SetActive(false);
            var parameter = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom);
            AppApplication.SwitchController<MypageController>(parameter);
        }

        public override void OnClickedBackButton()
        {
            // The first active view in this order decides where back goes; if none is active, back
            // leaves for My Page.
            if(_periodTypeListView.isActiveAndEnabled)
            { // PeriodTypeListView
                _periodTypeListView.OnclickedBackButton();
                _periodTypeListView.gameObject.SetActive(false);

                ShowTopView();
            }
            else if ( _chapterListView.isActiveAndEnabled)
            { // ChapterListView
                ShowPeriodTypeListView(() => { 
                    _chapterListView.OnClickedBackButton();
                    _chapterListView.gameObject.SetActive(false);
                });
            }
            else if (_storyListView.isActiveAndEnabled)
            { // StoryListView
                // When the index was entered on the way to EventTopController, back leaves for it
                // with the forwarded character_id instead of the chapter list.
                if (_nextControllerType == typeof(EventTopController))
                {
                    // TOPからイベントチャレンジＴＯＰへ戻る
                    AppApplication.SwitchController<EventTopController>(_nextControllerParameter);
                }
                else
                {
                    ShowChapterListView(() => { _storyListView.OnClickedBackButton(); _storyListView.gameObject.SetActive(false); });
                }
            }
            else if (_characterListView.isActiveAndEnabled)
            {
                _characterListView.gameObject.SetActive(false);
                ShowTopView();
            }
            else if (_storyTypeListView.isActiveAndEnabled)
            {
                // When the next controller type is MypageController, back returns to the character
                // room with character_id added to its parameter.
                if (_nextControllerType == typeof(MypageController))
                { // 個別ストーリー一覧を表示していない場合は、"mypage_controller"へ遷移する
                    var mypageHomeParameter = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom);
                    foreach (var item in _nextControllerParameter)
                    {
                        mypageHomeParameter.Add(item.Key, item.Value);
                    }
                    AppApplication.SwitchController<MypageController>(mypageHomeParameter);
                }
                else
                {
                    // Otherwise the story type view is reset and the full character list is shown
                    // before the story type view is hidden.
                    _storyTypeListView.OnclickedBackButton();
                    ShowCharacterListView(YearType.All, () => { _storyTypeListView.gameObject.SetActive(false); });
                }
            }
            else if (_characterStoryListView.isActiveAndEnabled)
            {
                ShowStoryTypeListView(() => { _characterStoryListView.OnclickedBackButton(); _characterStoryListView.gameObject.SetActive(false); });
            }
            else if (_chapterTagListView.isActiveAndEnabled)
            {
                _chapterTagListView.OnclickedBackButton();
                _chapterTagListView.gameObject.SetActive(false);
                // The tag list returns to the character story list or the chapter story list,
                // depending on the stored top category.
                if (_viewParameters.TopCategory == TopCategory.Character)
                {
                    _characterStoryListView.gameObject.SetActive(true); ;
                }
                else
                {
                    _storyListView.gameObject.SetActive(true);
                }
            }
            else
            {//from_mypage
                // No list view is active, so only the top view is left, and back goes to My Page
                // with no parameter.
                AppApplication.SwitchController<MypageController>(null);
            }
        }

        #endregion
    }
}
