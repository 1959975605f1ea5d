/*
 * Drives a Game instance through quest play and checks both what its views show and what its
 * server receives and stores. The cases cover actions at a location, the risky corridor event, an
 * item picked up mid quest, an animation event, a scripted choice and touch, retrying a lost
 * mission, event stages and ranking, the review prompt, the clear's second result view and the
 * event sample scene. Each fact runs inside Isolated.Run and builds its own Game in a using block,
 * and server rows are edited before or during play to set up a case. Navigation helpers come from
 * QuestsTests by static import, while the private helpers at the end cover the paths only this
 * file needs. Most steps pair a click or tap with a WaitFor on a condition before the next step
 * reads the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Quests;
using Lorderix.QuestResults;
using UnityEngine;
using Xunit;
using static Lorderix.Tests.QuestsTests;

namespace Lorderix.Tests
{
    /// <summary>Quest play's location events other than meeting characters (stage 1: the grounds and the corridor hold them).</summary>
    public class QuestEventsTests
    {
        /// <summary>
        /// Path of the character event's talk window under the quest's transform; the talk and
        /// touch steps check its activeInHierarchy so that text is only read while the window is
        /// visible.
        /// </summary>
        const string Event = "CharacterEventView/_talkWindow";

        [Fact]
        public void ASelectActionLocationListsTheActionsAndTheChosenOneChangesTheSession()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var quest = StartStage(game);
                    var actions = OpenActions(game, quest);
                    Assert.Equal("グラウンドで何をしよう？", Talk(quest, "SelectActionView/_talkText"));
                    // The three choices sit in windows named _selectionWindowViews0 to
                    // _selectionWindowViews2, so the index is appended to the name and the texts
                    // are compared in order.
                    Assert.Equal(new[] { "落とし物を探す", "ひと休みする", "走り込む" }, Enumerable.Range(0, 3).Select(i => Game.Text(actions, "_selectionWindowViews" + i + "/_text")));

                    // Clicking the window at index 1 must send action_id "2" in the next
                    // update_session request, as asserted below, so the action id sent is one more
                    // than the window index.
                    Click(actions, "_selectionWindowViews1");
                    TalkUntil(game, quest, "木陰でひと休みした。");
                    Assert.Equal("2", LastUpdate(game)["quest_parameters[action_id]"]);
                    // The stamina is read back from the server's session row after the rest, not
                    // from the view.
                    Assert.Equal(70, Convert.ToInt32(Session(game)["stamina"]));
                    TalkUntil(game, quest, "ガッツが20アップ！");
                    // The event ends once a tap on the screen brings the location selection back.
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>());
                }
            });
        }

        [Fact]
        public void ARiskyEventTakenWithTheTensionOfAMeetingSucceeds()
        {
            // The flag and the final line of talk are all that separate the two risky cases;
            // TakeTheRisk runs the rest of the flow.
            Isolated.Run(() => TakeTheRisk(true, "無事に運びきって、お礼を言われた！"));
        }

        [Fact]
        public void ARiskyEventTakenStraightAwayFails()
        {
            Isolated.Run(() => TakeTheRisk(false, "荷物をばらまいてしまった…。"));
        }

        /// <summary>Taking the risk in the corridor: with the tension of a meeting first it pays off, straight away it fails.</summary>
        static void TakeTheRisk(bool meetFirst, string told)
        {
                // With meetFirst true, a meeting at location 1 comes before the corridor and the
                // luck is preset; with false, the corridor at location 2 is the first visit.
                using (var game = new Game())
                {
                    var quest = StartStage(game);
                    if (meetFirst)
                    {
                        GoTo(game, quest, 1);
                        Click(quest, "SelectLocationView");
                        game.WaitFor(() => Shown<CharacterEventView>());
                        TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>());
                        // one step below the most luck: the success reaches it (chance time)
                        Session(game)["luck"] = 4;
                    }
                    // Location 2 is the corridor; its first visit offers the risky event, which is
                    // answered with a yes/no choice.
                    GoTo(game, quest, 2);
                    Click(quest, "SelectLocationView");
                    TalkUntil(game, quest, "手を貸す？");
                    // The choice windows fill only after enough taps, so the wait ends as soon as
                    // the first window's text is not empty.
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Text(quest, "CharacterEventView/_selectView/_selectionWindows0/_text") != "");
                    Assert.Equal("手を貸す", Game.Text(quest, "CharacterEventView/_selectView/_selectionWindows0/_text"));
                    Click(quest, "CharacterEventView/_selectView/_selectionWindows0");

                    // The risky animation is awaited first, then tapped on each poll until it is
                    // destroyed; without the first wait the second loop could end before the
                    // animation even exists.
                    game.WaitFor(() => Game.Find<QuestRiskyEventAnimationController>() != null);
                    game.WaitFor(() =>
                    {
                        var animation = Game.Find<QuestRiskyEventAnimationController>();
                        if (animation != null)
                        {
                            animation.OnClickedScreen();
                        }
                        return animation == null;
                    });
                    TalkUntil(game, quest, told);
                    var session = Session(game);
                    // Meeting first gives 55 tension, 5 luck and 50 stamina, against 20, 0 and 30
                    // when the corridor comes first, so the two paths differ by 35 tension and 20
                    // stamina.
                    Assert.Equal(meetFirst ? 55 : 20, Convert.ToInt32(session["tension"]));
                    Assert.Equal(meetFirst ? 5 : 0, Convert.ToInt32(session["luck"]));
                    Assert.Equal(meetFirst ? 50 : 30, Convert.ToInt32(session["stamina"]));
                    // the header shows the luck (0..5) and the quest goes on
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>() || Game.Find<MissionEncounterAnimationController>() != null);
                    // The first gauge icon and the chance time root are active only on the path
                    // that reached luck 5; at luck 0 both stay hidden.
                    Assert.Equal(meetFirst, quest.transform.Find("_header/_reputationGaugeIcon0").gameObject.activeSelf);
                    Assert.Equal(meetFirst, quest.transform.Find("_header/_chanceTimeAnimationRoot").gameObject.activeSelf);
                }
        }

        [Fact]
        public void AnItemPickedUpMidQuestIsShownAndGivenWithTheDropsAtTheClear()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The deck is filled before the quest starts, since this case has to win the
                    // mission.
                    FillDeck(game);
                    var quest = StartStage(game);
                    // The first action at the grounds, window 0, is the one that finds an item.
                    Click(OpenActions(game, quest), "_selectionWindowViews0");
                    TalkUntil(game, quest, "ベンチの下で何か見つけた！");
                    // The session holds the found item id 5 in item_ids before the clear gives it.
                    Assert.Equal(new object[] { 5 }, (List<object>)Session(game)["item_ids"]);
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>());

                    GoTo(game, quest, 1);
                    Click(quest, "SelectLocationView");
                    game.WaitFor(() => Shown<CharacterEventView>());
                    // The meeting at location 1 ends in the mission encounter instead of the
                    // location selection.
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Find<MissionEncounterAnimationController>() != null);
                    CloseEncounter(game);
                    Game.Find<BeforeMissionView>().OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    SkipBattle(game);
                    game.WaitFor(() => Game.Find<QuestResultController>() != null);

                    // The drop names are read from the result controller's _structure field, the
                    // reply the items view is given.
                    var items = ResultItems(game);
                    Assert.Contains("リトライチケット", items);
                    Assert.Contains("BPキャンディ", items);
                    // Item 5 ends at 2 in the player's user_items rows, while the retry case uses
                    // one and leaves 0, so the clear adds the picked item to one already held.
                    Assert.Equal(2, Convert.ToInt32(game.Server.State.PlayerRows("user_items").First(i => Convert.ToInt32(i["item_id"]) == 5)["amount"]));
                }
            });
        }

        [Fact]
        public void ASimpleAnimationEventPlaysClosesAndTheQuestGoesOn()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var quest = StartStage(game);
                    // the corridor's first event is the risky one: passed up, the second visit plays the animation
                    GoTo(game, quest, 2);
                    Click(quest, "SelectLocationView");
                    TalkUntil(game, quest, "手を貸す？");
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Text(quest, "CharacterEventView/_selectView/_selectionWindows1/_text") != "");
                    Click(quest, "CharacterEventView/_selectView/_selectionWindows1");
                    TalkUntil(game, quest, "今日はやめておいた。");
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>());

                    // On the second visit to the corridor the simple animation plays; its
                    // controller is awaited to appear and then to be destroyed before the talk
                    // goes on.
                    GoTo(game, quest, 2);
                    Click(quest, "SelectLocationView");
                    game.WaitFor(() => Game.Find<SimpleAnimationController>() != null);
                    game.WaitFor(() => Game.Find<SimpleAnimationController>() == null);
                    TalkUntil(game, quest, "チャンスタイム！テンションが上がった！");
                    // The animation event leaves the session tension at 30.
                    Assert.Equal(30, Convert.ToInt32(Session(game)["tension"]));
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Find<MissionEncounterAnimationController>() != null);
                }
            });
        }

        [Fact]
        public void AScriptEventSendsTheChoiceThenTheTouchAndTellsWhatEachGave()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var quest = StartStage(game);
                    // Window 2, the third action, spends turn 1 so that the next visit to the
                    // grounds gives its second event.
                    Click(OpenActions(game, quest), "_selectionWindowViews2");
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>());

                    // the grounds' second event: a script with a choice, then a touch
                    GoTo(game, quest, 0);
                    Click(quest, "SelectLocationView");
                    TalkUntil(game, quest, "ねえ、ちょっと相談があるんだけど…聞いてくれる？");
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Text(quest, "CharacterEventView/_selectView/_selectionWindows0/_text") != "");
                    Assert.Equal("もちろん！", Game.Text(quest, "CharacterEventView/_selectView/_selectionWindows0/_text"));
                    Click(quest, "CharacterEventView/_selectView/_selectionWindows0");
                    TalkUntil(game, quest, "ありがとう！じゃあ、手を出して？");
                    // Window 0 is sent as selection "1", so the selection value is one more than
                    // the window index, like the action ids.
                    Assert.Equal("1", LastUpdate(game)["quest_parameters[selection]"]);
                    // After the choice is sent, the choice window is no longer active in the
                    // hierarchy.
                    Assert.False(quest.transform.Find("CharacterEventView/_selectView/_selectionWindows0").gameObject.activeInHierarchy);
                    TalkUntil(game, quest, "星野 ミナの信頼度が10アップ！");
                    TalkUntil(game, quest, "はい、タッチ！");

                    // the touch: the marks of the parts appear on her, then a tap goes to the nearest one
                    var updates = game.Server.Requests.Count(r => r.Path == "quests/update_session");
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => !quest.transform.Find(Event).gameObject.activeInHierarchy);
                    var marks = Game.Find<PointHitArea>();
                    // The tap is only made once PointHitArea has built its _groupImageMap, which
                    // holds the marks a tap is matched against.
                    game.WaitFor(() => Field<object>(marks, "_groupImageMap") != null);
                    Click(quest, "CharacterEventView/_screenClickTarget");
                    game.WaitFor(() => game.Server.Requests.Count(r => r.Path == "quests/update_session") > updates);
                    // The touched part is read from the request and used as a key into the first
                    // quest_touch_events row's reactions, so the test holds for whichever part the
                    // tap reaches.
                    var part = (string)LastUpdate(game)["quest_parameters[touched_part]"];
                    var reaction = (Dictionary<string, object>)((Dictionary<string, object>)game.Server.State.MasterRows("quest_touch_events").First()["reactions"])[part];
                    TalkUntil(game, quest, (string)reaction["text"]);
                    // Character 1's score is 10 from the choice's earlier gain plus the reaction's
                    // score; for a reaction score of 5 the map would hold 15.
                    Assert.Equal(10 + Convert.ToInt32(reaction["score"]), Convert.ToInt32(((Dictionary<string, object>)Session(game)["character_score_map"])["1"]));
                }
            });
        }

        [Fact]
        public void ALostMissionIsRetriedWithARetryItemThenWithNoneHeldOnlyCreditIsOffered()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    // The first mission's hp is raised to 100000 in the master rows so the deck
                    // loses the battle.
                    state.MasterRows("quest_missions").First()["hp"] = 100000;
                    PlayToTheMission(game);
                    var rows = LoseAndRetry(game);
                    // With a retry item held, its row is listed before the credit row.
                    Assert.Equal(new[] { "リトライチケット", "キミサキダイヤ" }, rows.Select(r => Game.Text(r, "_name")));
                    // The use button's onClick is invoked directly, then the confirmation dialog
                    // is submitted.
                    rows[0].transform.Find("_useButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    // Both the item use controller and the result controller must be gone, which
                    // returns play to the mission.
                    game.WaitFor(() => Game.Find<ItemUseController>() == null && Game.Find<QuestResultController>() == null);
                    Assert.Equal(5, Convert.ToInt32(LastUpdate(game)["quest_parameters[item_id]"]));
                    // Using the retry item leaves 0 of item 5, and the session phase goes back to
                    // mission.
                    Assert.Equal(0, Convert.ToInt32(state.PlayerRows("user_items").First(i => Convert.ToInt32(i["item_id"]) == 5)["amount"]));
                    Assert.Equal("mission", Session(game)["phase"]);

                    // lost again with no retry item left: only the credit is offered
                    game.WaitFor(() => Game.Find<MissionEncounterAnimationController>() != null);
                    rows = LoseAndRetry(game);
                    Assert.Equal(new[] { "キミサキダイヤ" }, rows.Select(r => Game.Text(r, "_name")));
                }
            });
        }

        [Fact]
        public void TheEventTopsQuestButtonListsTheEventsStagesAndOneIsPlayed()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    // The first banner in the home page's scroll list opens the event top.
                    var banners = Game.Find<Mypages.MypageView>().transform.Find("_bannerList/_scrollRect").GetComponent<UnityEngine.UI.ScrollRect>().content;
                    banners.GetChild(0).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    // The wait needs both the event top and the mypage controller gone, so the
                    // next lookups see only the event screen.
                    game.WaitFor(() => Game.Find<EventTopController>() != null && Game.Find<MypageController>() == null);
                    Game.Find<EventTops.EventTopView>().OnClickedQuestStartButton();
                    var stages = EventStages(game);
                    Assert.Equal(new[] { "E-1 選挙戦の始まり" }, stages.Select(i => Game.Text(i, "_title")));
                    Assert.Equal("3位", Game.Text(Game.Find<QuestIndices.SelectEventStageView>(), "_eventRanking"));
                    Assert.Equal("1200pt", Game.Text(Game.Find<QuestIndices.SelectEventStageView>(), "_eventPoint"));

                    Game.Find<QuestIndices.SelectEventStageView>().OnClickedSubmitButton();
                    game.WaitFor(() => Shown<QuestIndices.SelectDeckView>());
                    // Submitting the event stage sends stage_id 4 in get_select_deck, and the
                    // session started on stage 4 as well.
                    Assert.Equal(4, Convert.ToInt32(game.Server.Requests.Last(r => r.Path == "quests/get_select_deck").Params["stage_id"]));
                    Game.Find<QuestIndices.SelectDeckView>().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<QuestController>() != null && Shown<SelectLocationView>());
                    Assert.Equal(4, Convert.ToInt32(Session(game)["stage_id"]));

                    // the clear adds the stage's 700pt: 1900pt passes the 1800pt of the second place
                    WinTheMission(game, Game.Find<QuestController>());
                    TapThroughTheResult(game);
                    // After the result the quest index is back, and its event button reopens the
                    // stage list so the updated rank and points are read.
                    Click(Game.Find<QuestIndexController>(), "_selectQuestView/_eventQuestButton");
                    EventStages(game);
                    Assert.Equal("2位", Game.Text(Game.Find<QuestIndices.SelectEventStageView>(), "_eventRanking"));
                    Assert.Equal("1900pt", Game.Text(Game.Find<QuestIndices.SelectEventStageView>(), "_eventPoint"));
                }
            });
        }

        [Fact]
        public void TheQuestIndexsEventButtonListsTheEventsStagesOnlyWhileTheEventRuns()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var index = QuestIndex(game);
                    Click(index, "_selectQuestView/_eventQuestButton");
                    Assert.Equal(new[] { "E-1 選挙戦の始まり" }, EventStages(game).Select(i => Game.Text(i, "_title")));

                    // once the event is over the quest list has no event quest
                    game.Server.State.MasterRows("events").First()["ended_at"] = "2025-01-02 00:00:00";
                    AppApplication.SwitchController<MypageController>();
                    game.WaitFor(() => Game.Find<QuestIndexController>() == null && Game.Find<Mypages.MypageView>() != null);
                    Game.Find<Mypages.MypageView>().OnClickedQuestButton();
                    // The quest list is read only after SelectQuestView reports Initialized, so
                    // the event object's state is final.
                    game.WaitFor(() => Game.Find<QuestIndexController>() != null && Game.Find<QuestIndices.SelectQuestView>() != null && Game.Find<QuestIndices.SelectQuestView>().Initialized);
                    Assert.False(Game.Find<QuestIndexController>().transform.Find("_selectQuestView/_eventQuestObject").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void ClearingStage7UnlocksTheReviewPromptAtHomeAndYesOpensTheStoreOnce()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    // Cleared rows for stages 1 to 3 are added to the player state, with empty
                    // completed task and defeated mission lists, so that the quest holding stage 7
                    // can be entered.
                    foreach (var stage in new[] { 1, 2, 3 })
                    {
                        ((List<object>)state.Player["user_cleared_quest_stages"]).Add(new Dictionary<string, object>
                        {
                            { "user_id", state.User["id"] }, { "quest_stage_id", stage }, { "completed_task_ids", new List<object>() },
                            { "defeated_mission_ids", new List<object>() }, { "created_at", "2026-01-01 00:00:00" }, { "updated_at", "2026-01-01 00:00:00" },
                        });
                    }
                    // The st field is set to 100 before the quest index loads.
                    state.User["st"] = 100;
                    FillDeck(game);
                    var index = QuestIndex(game);
                    // Single finds the one list item whose text contains that quest's title; it
                    // throws if there are none or more than one.
                    var quest3 = UnityEngine.Object.FindObjectsOfType<QuestIndices.QuestListWindowItem>().Single(i => i.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text.Contains("生徒会の試練")));
                    Click(quest3, "_button");
                    game.WaitFor(() => Game.Find<QuestIndices.SelectStageView>() != null && Game.Find<QuestIndices.SelectStageView>().Initialized);
                    Game.Find<QuestIndices.SelectStageView>().OnClickedSubmitButton();
                    game.WaitFor(() => Shown<QuestIndices.SelectDeckView>());
                    // The stage submitted first from this quest's stage view must be 7, as sent in
                    // get_select_deck.
                    Assert.Equal(7, Convert.ToInt32(game.Server.Requests.Last(r => r.Path == "quests/get_select_deck").Params["stage_id"]));
                    Game.Find<QuestIndices.SelectDeckView>().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<QuestController>() != null && Shown<SelectLocationView>());
                    var quest = Game.Find<QuestController>();
                    // Two meetings at location 1 take the two turns before the mission encounter.
                    for (var turn = 0; turn < 2; turn++)
                    {
                        GoTo(game, quest, 1);
                        Click(quest, "SelectLocationView");
                        game.WaitFor(() => Shown<CharacterEventView>());
                        TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>() || Game.Find<MissionEncounterAnimationController>() != null);
                    }
                    CloseEncounter(game);
                    Game.Find<BeforeMissionView>().OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    SkipBattle(game);
                    game.WaitFor(() => Game.Find<QuestResultController>() != null);
                    TapThroughTheResult(game);

                    Game.Find<QuestIndexController>().OnClickedBackButton();
                    // The review view must be active once the mypage controller is back after
                    // clearing stage 7.
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<MypageController>().transform.Find("_reviewView").gameObject.activeInHierarchy);
                    // OpenedUrl captures the URL the Yes button opens; only its store prefix is
                    // checked.
                    var url = game.OpenedUrl(() => Game.Find<MypageController>().OnClickedReviewYesButton());
                    Assert.StartsWith("https://play.google.com/store/apps/details?id=", url);
                    Assert.False(Game.Find<MypageController>().transform.Find("_reviewView").gameObject.activeSelf);

                    // A trip to the quest index and back checks that the prompt does not return
                    // once Yes was pressed.
                    Game.Find<Mypages.MypageView>().OnClickedQuestButton();
                    game.WaitFor(() => Game.Find<QuestIndexController>() != null && Game.Find<QuestIndices.SelectQuestView>() != null && Game.Find<QuestIndices.SelectQuestView>().Initialized);
                    Game.Find<QuestIndexController>().OnClickedBackButton();
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<Mypages.MypageView>() != null && Game.Find<Mypages.MypageView>().isActiveAndEnabled);
                    Assert.False(Game.Find<MypageController>().transform.Find("_reviewView").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void TheResultsSecondViewShowsTheTensionBonusWithTheCharactersChanges()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    WinTheMission(game);
                    var result = Game.Find<QuestResultController>();
                    var result1 = Field<QuestClearResult1View>(result, "_questClearResult1View");
                    // The first clear view is tapped until it deactivates, which brings up the
                    // second view.
                    game.WaitFor(() => result1.isActiveAndEnabled);
                    TapUntil(game, result1, "_touchScreenButton", () => !result1.isActiveAndEnabled);
                    var result2 = Field<QuestClearResult2View>(result, "_questClearResult2View");
                    // The bonus text is filled in asynchronously, so the wait is on it being
                    // non-empty.
                    game.WaitFor(() => Game.Text(result2, "_tensionBonus") != "");
                    // The text uses rich text color tags around the label and the 5% value.
                    Assert.Equal("<color=#FD62B9>TENSIONボーナス</color>   <color=#1EBA00>5%UP</color>", Game.Text(result2, "_tensionBonus"));

                    // each turn met one of them: her love points rose by an event's points, from the level she had
                    var diffs = Field<Structures.Quests.AfterLastMission>(result, "_structure").QuestResult.UserModification.CharacterDiffs.OrderBy(d => d.Character.Id).ToList();
                    Assert.Equal(new[] { "星野 ミナ", "水瀬 リコ" }, diffs.Select(d => d.Character.Name));
                    Assert.Equal(new[] { 120, 10 }, diffs.Select(d => d.PreviousTotalLovePt));
                    Assert.Equal(new[] { 125, 15 }, diffs.Select(d => d.UserCharacter.LovePt));
                    Assert.Equal(new[] { 3, 1 }, diffs.Select(d => d.PreviousLoveLevel));
                    Assert.Equal(50, diffs[0].LoveLevelPtMap[2]);

                    // the view draws a row for each of them in the reply's order, with her gain; the other slots are hidden
                    var rows = Field<List<CharacterLovePtItem>>(result2, "_characterLovePtItems");
                    var shown = rows.Where(r => r.gameObject.activeSelf).ToList();
                    // Here the diffs are left in the reply's order, which the shown rows must
                    // follow by first name.
                    Assert.Equal(Field<Structures.Quests.AfterLastMission>(result, "_structure").QuestResult.UserModification.CharacterDiffs.Select(d => d.Character.FirstName), shown.Select(r => Game.Text(r, "_name")));
                    Assert.Equal(2, shown.Count);
                    Assert.All(shown, r => Assert.Equal("+5UP", Game.Text(r, "_increasedLovePt")));
                    // her bar fills from where she was to her new points within her level
                    Func<string[]> drawn = () => shown.OrderBy(r => Game.Text(r, "_name"), StringComparer.Ordinal)
                        .Select(r => Game.Text(r, "_name") + " " + Game.Text(r, "_loveLevelValue") + " " + Game.Text(r, "_lovePtValue")).ToArray();
                    // The first row shows 25 rather than her total of 125, so the points label
                    // counts within the current level rather than the total; the second shows 15
                    // of 50 at level 1.
                    game.WaitFor(() => drawn().SequenceEqual(new[] { "ミナ Lv. 3 25/100", "リコ Lv. 1 15/50" }));
                }
            });
        }

        [Fact]
        public void TheQuestEventSampleListsTheEventsAndPlaysACharacterEventsChoiceAndATouchEvent()
        {
            Isolated.Run(() =>
            {
                // The Game is built with the QuestEventSample scene, whose list rows start single
                // events.
                using (var game = new Game("QuestEventSample"))
                {
                    StartSample(game, "ミナの相談");
                    var quest = Game.Find<QuestController>();
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Text(quest, "CharacterEventView/_selectView/_selectionWindows0/_text") != "");
                    Click(quest, "CharacterEventView/_selectView/_selectionWindows0");
                    TalkUntil(game, quest, "ありがとう！じゃあ、手を出して？");
                    // Here the choice goes to debug/quests/update_character_event rather than
                    // update_session, with event id 1 and selection key "1" for window 0.
                    var choice = game.Server.Requests.Single(r => r.Path == "debug/quests/update_character_event").Params;
                    Assert.Equal(1, Convert.ToInt32(choice["character_event_id"]));
                    Assert.Equal("1", choice["selection_key"]);
                    // When the event ends, the sample controller returns; the next wait also needs
                    // the quest controller gone and the list rebuilt.
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Find<QuestEventSampleController>() != null);

                    // the touch events' tab
                    game.WaitFor(() => Game.Find<QuestController>() == null && UnityEngine.Object.FindObjectsOfType<QuestEventSamples.QuestEventListItem>().Any(i => i.Text == "ミナの相談"));
                    // Turning on toggles1 switches the list to the touch events' tab.
                    Game.Find<QuestEventSampleController>().transform.Find("toggles1").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                    StartSample(game, "ミナとハイタッチ");
                    quest = Game.Find<QuestController>();
                    TalkUntil(game, quest, "はい、タッチ！");
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => !quest.transform.Find(Event).gameObject.activeInHierarchy);
                    var marks = Game.Find<PointHitArea>();
                    game.WaitFor(() => Field<object>(marks, "_groupImageMap") != null);
                    // a tap high on the screen, where her head is
                    Player.ConsoleCommands.Run("click QuestController/CharacterEventView/_screenClickTarget 540,1500");
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "debug/quests/update_touch_event"));
                    // Single throws unless exactly one touch update was sent.
                    var part = (string)game.Server.Requests.Single(r => r.Path == "debug/quests/update_touch_event").Params["touched_part"];
                    Assert.Equal("head", part);
                    var reaction = (Dictionary<string, object>)((Dictionary<string, object>)game.Server.State.MasterRows("quest_touch_events").First()["reactions"])[part];
                    TalkUntil(game, quest, (string)reaction["text"]);
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Game.Find<QuestEventSampleController>() != null);
                }
            });
        }

        // ---- the way there ----

        /// <summary>Turn 1 at the grounds: the actions offered there.</summary>
        static SelectActionView OpenActions(Game game, QuestController quest)
        {
            // Location 0 is chosen and the action view is awaited, so callers get a populated
            // SelectActionView.
            GoTo(game, quest, 0);
            Click(quest, "SelectLocationView");
            game.WaitFor(() => Shown<SelectActionView>());
            return Game.Find<SelectActionView>();
        }

        /// <summary>From the mission's encounter: the deck attacks, loses, and the player asks to retry; the rows offered.</summary>
        static List<ItemUses.ItemUseListItem> LoseAndRetry(Game game)
        {
            // It expects the mission encounter to be up; the execute button starts the battle, and
            // SkipBattle brings it to the result.
            CloseEncounter(game);
            Game.Find<BeforeMissionView>().OnClickedExecuteButton();
            game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
            SkipBattle(game);
            game.WaitFor(() => Game.Find<QuestResultController>() != null);
            var failed = Field<QuestFailedResult1View>(Game.Find<QuestResultController>(), "_questFailedResult1View");
            // The retry button on the failure view is tapped until the item use controller exists.
            TapUntil(game, failed, "_retryButton", () => Game.Find<ItemUseController>() != null);
            // The rows fill in after the controller appears; the credit row is offered in both
            // cases, so its presence marks the list as ready.
            game.WaitFor(() => UnityEngine.Object.FindObjectsOfType<ItemUses.ItemUseListItem>().Any(r => Game.Text(r, "_name") == "キミサキダイヤ"));
            // Rows with an empty name are dropped, so the result holds only the offered items.
            return UnityEngine.Object.FindObjectsOfType<ItemUses.ItemUseListItem>().Where(r => Game.Text(r, "_name") != "").ToList();
        }

        /// <summary>The event quest's stage list, as its rows show their titles.</summary>
        static List<QuestIndices.SelectStageViewItem> EventStages(Game game)
        {
            // Stage rows are read only after the view reports Initialized; rows with an empty
            // title are left out.
            game.WaitFor(() => Game.Find<QuestIndices.SelectEventStageView>() != null && Game.Find<QuestIndices.SelectEventStageView>().Initialized);
            return UnityEngine.Object.FindObjectsOfType<QuestIndices.SelectStageViewItem>().Where(i => Game.Text(i, "_title") != "").ToList();
        }

        /// <summary>Taps the clear's views, the front one each time (the one whose button listens), and closes what they open, until the quest index is back.</summary>
        static void TapThroughTheResult(Game game)
        {
            // The buttons are listed front first, from the items view's close button to the first
            // clear view's screen button, and FirstOrDefault picks the first one that is active
            // and has listeners.
            var result = Game.Find<QuestResultController>();
            var buttons = new[]
            {
                Field<QuestResultItemView>(result, "_questResultItemView").transform.Find("_closeButton"),
                Field<QuestTaskView>(result, "_questTaskView").transform.Find("_closeButton"),
                Field<QuestClearResult2View>(result, "_questClearResult2View").transform.Find("_touchScreenButton"),
                Field<QuestClearResult1View>(result, "_questClearResult1View").transform.Find("_touchScreenButton"),
            }.Select(t => t.GetComponent<UnityEngine.UI.Button>()).ToList();
            // UnityEventBase keeps its listeners in the private _calls field; reading its count
            // through reflection tells whether a button's onClick currently does anything.
            var calls = typeof(UnityEngine.Events.UnityEventBase).GetField("_calls", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // Taps are made at most every half second, which gives each view time to react before
            // the next button is chosen.
            var next = Time.realtimeSinceStartup + 0.5f;
            game.WaitFor(() =>
            {
                // Unity's bool conversion of result is false once the result controller is
                // destroyed, so no more taps follow after that.
                if (Time.realtimeSinceStartup >= next && result)
                {
                    next = Time.realtimeSinceStartup + 0.5f;
                    var front = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && ((System.Collections.IList)calls.GetValue(b.onClick)).Count > 0);
                    if (front != null)
                    {
                        front.onClick.Invoke();
                    }
                }
                // A card modification view may appear during the result; it is closed on any poll
                // where it is found.
                if (Game.Find<CardModificationView>() != null)
                {
                    Game.Find<CardModificationView>().OnClickedCloseButton();
                }
                // The loop ends only when the quest index and its quest selection view exist.
                return Game.Find<QuestIndexController>() != null && Game.Find<QuestIndices.SelectQuestView>() != null;
            });
        }

        /// <summary>The sample's list row of that name, pressed: the quest plays that one event.</summary>
        static void StartSample(Game game, string name)
        {
            // The lambda searches again on each call, so the row found after the wait is the one
            // clicked.
            Func<QuestEventSamples.QuestEventListItem> row = () => UnityEngine.Object.FindObjectsOfType<QuestEventSamples.QuestEventListItem>().FirstOrDefault(i => i.Text == name);
            game.WaitFor(() => row() != null);
            Click(row(), "_button");
            // The call returns once the quest controller shows the character event.
            game.WaitFor(() => Game.Find<QuestController>() != null && Shown<CharacterEventView>());
        }

        /// <summary>Taps the character event's screen until its talk window says the text.</summary>
        static void TalkUntil(Game game, QuestController quest, string text)
        {
            game.WaitFor(() => Shown<CharacterEventView>());
            // The talk window must be active and its text must equal the given line; taps go on
            // until both hold, so intermediate lines are passed over.
            TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => quest.transform.Find(Event).gameObject.activeInHierarchy && Talk(quest, Event) == text);
        }

        static Dictionary<string, object> LastUpdate(Game game)
        {
            // The last update_session request sent, whose Params carry the quest_parameters keys
            // checked above.
            return game.Server.Requests.Last(r => r.Path == "quests/update_session").Params;
        }

        /// <summary>The names of the drops the clear's items view is given.</summary>
        static List<string> ResultItems(Game game)
        {
            var result = Game.Find<QuestResultController>();
            var structure = Field<Structures.Quests.AfterLastMission>(result, "_structure");
            // The names come from the reply's DropItemContents, not from the drawn rows.
            return structure.QuestResult.DropItemContents.Select(c => c.DisplayName).ToList();
        }
    }
}
