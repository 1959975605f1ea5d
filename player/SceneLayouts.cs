// The host's part: what the saved scenes held beyond their fields' types (the engine stand-in fills the rest):
// views saved hidden that the code shows itself, one object that several components use, badges in a child of their
// own, a view built beside the view that hides itself for it, views inside another field's view, slot counts other
// than five, the subclass an abstract field type gets, and the prefab contents that the code needs but never asks for
// by type (the header's menu, the mission's BP toggles, the Live2D sample's list button).
using System.Reflection;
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
            SceneLayout.Shared(typeof(TalkController), "_friendChatView", typeof(Lorderix.Talks.FriendListView));
            SceneLayout.Shared(typeof(TalkController), "_communityView", typeof(Lorderix.Talks.FollowCommunityListView), typeof(Lorderix.Talks.CommunityListView));
            SceneLayout.Shared(typeof(TalkController), "_stampListView", typeof(Lorderix.Talks.FriendChatView), typeof(Lorderix.Talks.CommunityView));
            SceneLayout.Hidden(typeof(RaidMissionIndexController), "_activeMissionsView", "_finishedMissionsView");
            SceneLayout.Hidden(typeof(AlbumController), "_characterListView", "_characterCardListView");
            SceneLayout.Hidden(typeof(GachaController), "_cardsView");
            SceneLayout.Hidden(typeof(MixerGachaController), "_cardListView", "_bonusResultView", "_cardResultView");
            SceneLayout.Hidden(typeof(StoryController), "_storyView", "_unlockStoryView", "_rewardView", "_nextStoryView");
            SceneLayout.Hidden(typeof(Lorderix.Stories.StoryView), "_stopAutoModal");
            SceneLayout.Hidden(typeof(Lorderix.Stories.SettingView), "_mainView", "_logView", "_unhideModal");
            SceneLayout.Shared(typeof(StoryController), "_storyView", typeof(Lorderix.Stories.SettingView));
            // One quest header, and one tutorial root in each scene, that the scene's views use.
            SceneLayout.Shared(typeof(QuestController), "_header", typeof(Lorderix.Quests.SelectLocationView), typeof(Lorderix.Quests.BeforeMissionView));
            SceneLayout.Shared(typeof(QuestController), "_tutorialRoot",
                typeof(Lorderix.Quests.SelectLocationView), typeof(Lorderix.Quests.BeforeMissionView), typeof(Lorderix.Quests.CharacterEventView));
            SceneLayout.Shared(typeof(CardViewSceneController), "_tutorialRoot", typeof(Lorderix.CardViews.CardView), typeof(Lorderix.CardViews.CardTrainingView));
            SceneLayout.Shared(typeof(MypageController), "_tutorialRoot",
                typeof(Lorderix.Mypages.CharacterRoomView), typeof(Lorderix.CharacterRooms.CharacterController), typeof(Lorderix.CharacterRooms.LovePointUpView));
            SceneLayout.Shared(typeof(DeckController), "_tutorialRoot", typeof(Lorderix.Decks.DeckView), typeof(Lorderix.Decks.RecommendDeckView));
            SceneLayout.Hidden(typeof(Lorderix.TakeOvers.TakeOverView), "_successPopupWindow");
            SceneLayout.Hidden(typeof(Lorderix.Infos.TimelinesWindow), "_closeWebviewButton", "_webViewBackground");
            SceneLayout.Hidden(typeof(QuestResultController), "_questClearResult2View", "_questTaskView", "_questResultItemView", "_questFailedResult1View", "_questFailedResult2View");
            SceneLayout.Under(typeof(Lorderix.Quests.CharacterEventView), "_selectionWindows", "_selectView");
            SceneLayout.Hidden(typeof(Lorderix.Decks.DeckView), "_cardListView");
            SceneLayout.Beside(typeof(Lorderix.Decks.DeckView), "_cardListView");
            SceneLayout.Hidden(typeof(Lorderix.ItemUses.ItemUseListView), "_itemUseCountSelectView", "_emptyTextObject");
            SceneLayout.Beside(typeof(Lorderix.ItemUses.ItemUseListView), "_itemUseCountSelectView");
            // A picker row's amount on each of its two backgrounds, one shown at a time.
            SceneLayout.Under(typeof(Lorderix.ItemUses.ItemUseCountSelectItem), "_count", "_background");
            SceneLayout.Under(typeof(Lorderix.ItemUses.ItemUseCountSelectItem), "_selectedCount", "_selectedBackground");
            // Likewise a ticket gacha row's title and a dress row's name.
            SceneLayout.Under(typeof(Lorderix.Gachas.TicketGachaItem), "_title", "_backGround");
            SceneLayout.Under(typeof(Lorderix.Gachas.TicketGachaItem), "_selectedTitle", "_selectedBackGround");
            SceneLayout.Under(typeof(Lorderix.CharacterRooms.DressListItem), "_dressName", "_background");
            SceneLayout.Under(typeof(Lorderix.CharacterRooms.DressListItem), "_dressNameSelected", "_selectedBackground");
            SceneLayout.Shared(typeof(MypageController), "_characterController",
                typeof(Lorderix.Mypages.MypageView), typeof(Lorderix.Mypages.CharacterRoomView), typeof(Lorderix.CharacterRooms.VoiceListView));
            SceneLayout.Hidden(typeof(Lorderix.EventTops.EventTopView), "_nowRecordWindow", "_finalRecordWindow", "_rankingRewardView");
            SceneLayout.Badge(typeof(Lorderix.EventTops.EventTopView), "_achievedRewardCount", "_finalAchievedRewardCount", "_eventLimitedStoryCount");
            // The running event's record and the final one, each in its window.
            foreach (var field in new[] { "_eventEndedTime", "_firstHalfEndedTime", "_currentRank", "_currentScore", "_nextRewardScore",
                "_nextAchievedScoreRewardImage", "_nextAchievedScoreRewardScore", "_nextAchievedScoreRewardName", "_achievedRewardCount" })
            {
                SceneLayout.Under(typeof(Lorderix.EventTops.EventTopView), field, "_nowRecordWindow");
            }
            SceneLayout.Under(typeof(Lorderix.EventTops.EventTopView), "_finalRank", "_finalRecordWindow");
            SceneLayout.Under(typeof(Lorderix.EventTops.EventTopView), "_finalScore", "_finalRecordWindow");
            SceneLayout.Under(typeof(Lorderix.EventTops.EventTopView), "_finalAchievedRewardCount", "_finalRecordWindow");
            SceneLayout.Badge(typeof(Lorderix.Talks.RequestListView), "_requestorOffCountText");
            SceneLayout.Badge(typeof(Lorderix.Talks.FriendListItem), "_lastPostMessageText");
            SceneLayout.Badge(typeof(Lorderix.Talks.FollowCommunityListItem), "_lastPost");
            SceneLayout.Badge(typeof(Lorderix.EventRankings.RewardItem), "_borderScore");
            SceneLayout.Count(typeof(Lorderix.CardViews.CardDescriptionView), "_imageChangeOffButtons", 4);
            // One image per remaining turn count, 0 to the tutorial quest's 10 (SelectLocationView's tutorial steps).
            SceneLayout.Count(typeof(Lorderix.Quests.Header), "_remainingTurnCountTexture", 11);
            // Slots indexed by a fixed range: the year tabs, luck 0 to 5, the achievement filters, the sample's two views, the animation's three layers.
            SceneLayout.Count(typeof(Lorderix.StoryIndices.CharacterListView), "_onTabObjects", 4);
            SceneLayout.Count(typeof(Lorderix.Quests.Header), "_reputationValueTexture", 6);
            SceneLayout.Count(typeof(Lorderix.Achievements.AchievementListView), "_tabToggles", 3);
            SceneLayout.Count(typeof(QuestEventSampleController), "toggles", 2);
            SceneLayout.Count(typeof(MissionAnimationSubController), "_spriteStudioLayers", 3);
            // The sound service makes its pool itself when it wakes: its saved list was empty.
            SceneLayout.Count(typeof(AudioPlayService), "_audioObjects", 0);
            SceneLayout.Hidden(typeof(CommonHeader), "_selectHealTypeWindow");
            SceneLayout.Hidden(typeof(SelectFavoriteCharacterController), "_profileView");
            SceneLayout.Hidden(typeof(Lorderix.Tutorials.ProfileView), "_confirmView");
            SceneLayout.Beside(typeof(Lorderix.Tutorials.ProfileView), "_confirmView");
            SceneLayout.Shared(typeof(SelectFavoriteCharacterController), "_tutorialRoot", typeof(Lorderix.Tutorials.ConfirmView));
            SceneLayout.Hidden(typeof(MypageController), "_beforeTouchView", "_afterTouchView", "_nicknameView", "_reviewView");
            // Home and room: the pop-ups each button opens, the heal pop-up, the subtitle shown with a line.
            SceneLayout.Hidden(typeof(Lorderix.Mypages.CharacterRoomView), "_profileView", "_lovePointUpView", "_useItemsView", "_voiceListView", "_dressListView");
            SceneLayout.Hidden(typeof(Lorderix.CharacterRooms.ProfileView), "_detailView");
            SceneLayout.Hidden(typeof(Lorderix.CharacterRooms.CharacterController), "_defaultTalkView", "_wideTalkView");
            SceneLayout.Hidden(typeof(Lorderix.Mypages.MypageView), "_healPopup");
            // Title and settings: the download window (with its bar and percent), the password and nickname pop-ups.
            SceneLayout.Hidden(typeof(Lorderix.Titles.TopView), "_assetBundleLoadWindow");
            SceneLayout.Under(typeof(Lorderix.Titles.TopView), "_downloadSlider", "_assetBundleLoadWindow");
            SceneLayout.Under(typeof(Lorderix.Titles.TopView), "_percent", "_assetBundleLoadWindow");
            SceneLayout.Hidden(typeof(Lorderix.Settings.UserSettingView), "_takeOverPasswordView", "_updateNickNameView");
            // Cards, decks, exchange and gacha result: the views their buttons open.
            SceneLayout.Hidden(typeof(Lorderix.CardViews.CardView), "_cardDescriptionView", "_cardTrainingView");
            SceneLayout.Hidden(typeof(Lorderix.CardViews.AlbumView), "_cardDescriptionView");
            SceneLayout.Hidden(typeof(Lorderix.CardViews.CardDescriptionView), "_cardZoomView");
            SceneLayout.Hidden(typeof(Lorderix.Decks.DeckView), "_deckListView", "_synchronizeSkillView", "_recommendDeckView");
            SceneLayout.Hidden(typeof(Lorderix.Decks.DeckListView), "_editNameView");
            SceneLayout.Hidden(typeof(Lorderix.MixerGachas.CardListView), "_mixerGachaListView", "_confirmExchangeView");
            SceneLayout.Hidden(typeof(GachaResultController), "_bonusResultView", "_tutorialCardButton");
            // Stories: one unlocked-story view at a time; the talk window, tap target, place name, auto speed and still shown by the script.
            SceneLayout.Hidden(typeof(UnlockedStoryController), "_unlockedStoryView", "_unlockedStoriesView", "_unlockedStorySelectReadView");
            SceneLayout.Hidden(typeof(Lorderix.Stories.StoryView), "_talkWindow", "_screenClickTarget", "_backgroundNameWindow", "_playSpeed1Text", "_playSpeed2Text", "_playSpeed3Text",
                "_stillImage", "_stillBackGroundImage");
            SceneLayout.Under(typeof(Lorderix.Stories.StoryView), "_backgroundName", "_backgroundNameWindow");
            // The unlock view's ticket part: what the code fills only when a ticket can unlock the story.
            SceneLayout.Under(typeof(Lorderix.StoryIndices.UnlockConditionView), "_itemImage", "_unlockItemView");
            SceneLayout.Under(typeof(Lorderix.StoryIndices.UnlockConditionView), "_itemName", "_unlockItemView");
            SceneLayout.Under(typeof(Lorderix.StoryIndices.UnlockConditionView), "_itemAmount", "_unlockItemView");
            SceneLayout.Under(typeof(Lorderix.StoryIndices.UnlockConditionView), "_beganAt", "_unlockItemView");
            SceneLayout.Under(typeof(Lorderix.StoryIndices.UnlockConditionView), "_useButton", "_unlockItemView");
            // Quests: the pause view, the mission's panel, the event's talk window and tap target, the tension rewards.
            SceneLayout.Hidden(typeof(QuestController), "_suspensionView");
            SceneLayout.Hidden(typeof(Lorderix.Quests.MissionView), "_beforeMissionView");
            SceneLayout.Hidden(typeof(Lorderix.Quests.CharacterEventView), "_talkWindow", "_screenClickTarget");
            SceneLayout.Hidden(typeof(Lorderix.QuestIndices.SelectDeckView), "_tensionRewardView");
            // Events and raids: the ranking's reward tab, a limited card's detail, the raid's supporters.
            SceneLayout.Hidden(typeof(Lorderix.EventRankings.EventRankingView), "_rewardScrollRect");
            SceneLayout.Hidden(typeof(Lorderix.EventLimitedCardLists.EventLimitedCardListView), "_cardDetailView");
            SceneLayout.Hidden(typeof(RaidMissionController), "_supportedFriendsView");
            // Samples and items: the chat sample's stamp pop-up, a post's photo.
            SceneLayout.Hidden(typeof(UserChatSampleController), "_stampModal");
            SceneLayout.Under(typeof(UserChatSampleController), "_stampWindow", "_stampModal");
            SceneLayout.Hidden(typeof(TweetView), "_photo");
            // Image loaders: web images load only as a texture, and bundle images load as either.
            SceneLayout.Subclass(typeof(AsyncImageLoader), typeof(AsyncTextureLoader));

            // Prefab contents: the header's menu, whose root puts its parts in place when it starts.
            SceneLayout.Holds(typeof(CommonHeader), "_menuPrefab", _ => SceneLayout.Prefab("Menu", typeof(Lorderix.CommonHeaders.CommonHeaderMenuObjects)));
            SceneLayout.Holds(typeof(Lorderix.CommonHeaders.CommonHeaderMenuObjects), "_Prefabs", _ => new[]
            {
                SceneLayout.Prefab("Items", typeof(Lorderix.CommonHeaders.Menu)),
                SceneLayout.Prefab("Home", typeof(Lorderix.CommonHeaders.HomeButton)),
                SceneLayout.Prefab("Close", typeof(Lorderix.CommonHeaders.CloseButton))
            });
            // The mission's BP choice: four toggles in the group, costing 0 to 3 BP, each with its "Use" label, wired to the view.
            SceneLayout.Holds(typeof(Lorderix.Quests.BeforeMissionView), "_bpToggleGroup", view =>
            {
                var group = SceneLayout.Prefab("_bpToggleGroup", typeof(UnityEngine.UI.ToggleGroup));
                group.transform.SetParent(view.transform, false);
                for (var cost = 0; cost < 4; cost++)
                {
                    var toggle = SceneLayout.Prefab("BpToggle" + cost, typeof(Lorderix.Quests.BpToggle));
                    toggle.transform.SetParent(group.transform, false);
                    toggle.GetComponent<UnityEngine.UI.Toggle>().group = group.GetComponent<UnityEngine.UI.ToggleGroup>();
                    typeof(Lorderix.Quests.BpToggle).GetField("_bpCost", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(toggle.GetComponent<Lorderix.Quests.BpToggle>(), cost);
                    SceneLayout.Prefab("Use", typeof(UnityEngine.UI.Text)).transform.SetParent(toggle.transform, false);
                    toggle.GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(view.GetComponent<Lorderix.Quests.BeforeMissionView>().OnChangedBpToggle);
                }
                return group.GetComponent<UnityEngine.UI.ToggleGroup>();
            });
            // A gacha's draw button is the Button it sits on (the panel hands that one to the tutorial's hook).
            SceneLayout.Holds(typeof(Lorderix.Gachas.ExecuteGachaButton), "_button", button => button.GetComponent<UnityEngine.UI.Button>());
            // The Live2D sample's list button: a Button whose first child is its label.
            SceneLayout.Holds(typeof(Live2dSampleController), "_motionButtonPrefab", _ =>
            {
                var button = SceneLayout.Prefab("ListButton", typeof(UnityEngine.UI.Button));
                SceneLayout.Prefab("Text", typeof(UnityEngine.UI.Text)).transform.SetParent(button.transform, false);
                return button;
            });
        }
    }
}
