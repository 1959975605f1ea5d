// The host's part: what the saved scenes held beyond their fields' types (the engine stand-in fills the rest):
// views saved hidden that the code shows itself, one object that several components use, badges in a child of their
// own, a view built beside the view that hides itself for it, views inside another field's view, slot counts other
// than five, and the prefab contents that the code needs but never asks for by type (the header's menu, the Live2D
// sample's list button).
using Lorderix;
using UnityEngine;

namespace Player
{
    public static class SceneLayouts
    {
        public static void Register()
        {
            SceneLayout.Hidden(typeof(QuestIndexController), "_selectQuestView", "_selectStageView", "_selectEventStageView", "_selectDeckView", "_taskDetailsView");
            SceneLayout.Hidden(typeof(StoryIndexController), "_topView", "_periodTypeListView", "_chapterListView", "_storyListView", "_characterStoryListView",
                "_characterListView", "_storyTypeListView", "_storyDetailView", "_chapterTagListView", "_unlockConditionView");
            SceneLayout.Hidden(typeof(TalkController), "_friendListView", "_followCommunityListView", "_friendSearchView", "_communityListView", "_applyListView",
                "_communityView", "_friendChatView", "_newTalkPopup", "_stampListView");
            SceneLayout.Hidden(typeof(RaidMissionIndexController), "_activeMissionsView", "_finishedMissionsView");
            SceneLayout.Hidden(typeof(AlbumController), "_characterListView", "_characterCardListView");
            SceneLayout.Hidden(typeof(GachaController), "_cardsView");
            SceneLayout.Hidden(typeof(MixerGachaController), "_cardListView", "_bonusResultView", "_cardResultView");
            SceneLayout.Hidden(typeof(StoryController), "_storyView", "_unlockStoryView", "_rewardView", "_nextStoryView");
            SceneLayout.Hidden(typeof(Lorderix.Stories.StoryView), "_stopAutoModal");
            SceneLayout.Hidden(typeof(Lorderix.Stories.SettingView), "_mainView", "_logView", "_unhideModal");
            SceneLayout.Hidden(typeof(Lorderix.TakeOvers.TakeOverView), "_successPopupWindow");
            SceneLayout.Hidden(typeof(Lorderix.Infos.TimelinesWindow), "_closeWebviewButton", "_webViewBackground");
            SceneLayout.Hidden(typeof(QuestResultController), "_questClearResult2View", "_questTaskView", "_questResultItemView", "_questFailedResult1View", "_questFailedResult2View");
            SceneLayout.Under(typeof(Lorderix.Quests.CharacterEventView), "_selectionWindows", "_selectView");
            SceneLayout.Hidden(typeof(Lorderix.Decks.DeckView), "_cardListView");
            SceneLayout.Beside(typeof(Lorderix.Decks.DeckView), "_cardListView");
            SceneLayout.Shared(typeof(MypageController), "_characterController",
                typeof(Lorderix.Mypages.MypageView), typeof(Lorderix.Mypages.CharacterRoomView), typeof(Lorderix.CharacterRooms.VoiceListView));
            SceneLayout.Hidden(typeof(Lorderix.EventTops.EventTopView), "_nowRecordWindow", "_finalRecordWindow", "_rankingRewardView");
            SceneLayout.Badge(typeof(Lorderix.EventTops.EventTopView), "_achievedRewardCount", "_finalAchievedRewardCount", "_eventLimitedStoryCount");
            SceneLayout.Badge(typeof(Lorderix.Talks.RequestListView), "_requestorOffCountText");
            SceneLayout.Badge(typeof(Lorderix.Talks.FriendListItem), "_lastPostMessageText");
            SceneLayout.Badge(typeof(Lorderix.Talks.FollowCommunityListItem), "_lastPost");
            SceneLayout.Badge(typeof(Lorderix.EventRankings.RewardItem), "_borderScore");
            SceneLayout.Count(typeof(Lorderix.CardViews.CardDescriptionView), "_imageChangeOffButtons", 4);
            // One image per remaining turn count, 0 to the tutorial quest's 10 (SelectLocationView's tutorial steps).
            SceneLayout.Count(typeof(Lorderix.Quests.Header), "_remainingTurnCountTexture", 11);
            // The sound service makes its pool itself when it wakes: its saved list was empty.
            SceneLayout.Count(typeof(AudioPlayService), "_audioObjects", 0);
            SceneLayout.Hidden(typeof(CommonHeader), "_selectHealTypeWindow");
            SceneLayout.Hidden(typeof(SelectFavoriteCharacterController), "_profileView");
            SceneLayout.Hidden(typeof(Lorderix.Tutorials.ProfileView), "_confirmView");
            SceneLayout.Beside(typeof(Lorderix.Tutorials.ProfileView), "_confirmView");
            SceneLayout.Shared(typeof(SelectFavoriteCharacterController), "_tutorialRoot", typeof(Lorderix.Tutorials.ConfirmView));
            SceneLayout.Hidden(typeof(MypageController), "_beforeTouchView", "_afterTouchView", "_nicknameView", "_reviewView");

            // Prefab contents: the header's menu, whose root puts its parts in place when it starts.
            SceneLayout.Holds(typeof(CommonHeader), "_menuPrefab", () => SceneLayout.Prefab("Menu", typeof(Lorderix.CommonHeaders.CommonHeaderMenuObjects)));
            SceneLayout.Holds(typeof(Lorderix.CommonHeaders.CommonHeaderMenuObjects), "_Prefabs", () => new[]
            {
                SceneLayout.Prefab("Items", typeof(Lorderix.CommonHeaders.Menu)),
                SceneLayout.Prefab("Home", typeof(Lorderix.CommonHeaders.HomeButton)),
                SceneLayout.Prefab("Close", typeof(Lorderix.CommonHeaders.CloseButton))
            });
            // The Live2D sample's list button: a Button whose first child is its label.
            SceneLayout.Holds(typeof(Live2dSampleController), "_motionButtonPrefab", () =>
            {
                var button = SceneLayout.Prefab("ListButton", typeof(UnityEngine.UI.Button));
                SceneLayout.Prefab("Text", typeof(UnityEngine.UI.Text)).transform.SetParent(button.transform, false);
                return button;
            });
        }
    }
}
