/*
 * Drives the tutorial end to end through a Game and its server state, one test per stretch of the
 * chain, checking both what is on screen and what the server recorded. Every test runs its body
 * inside Isolated.Run with a fresh Game that the using block disposes at the end. The tests after
 * the first skip the earlier stretches through StartAt, which resets the tutorial at the title,
 * writes the step into the server's user row and can seed the state an earlier stretch would have
 * left. The helpers find message windows and finger hooks by scanning live objects. TapUntil paces
 * taps half a second apart inside game.WaitFor until a condition holds.
 */
using System;
using System.Linq;
using Lorderix.Quests;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The tutorial chain, driven by the server's replies: reset, opening, tutorial quest, favourite, home, gacha, deck.</summary>
    public class TutorialTests
    {
        /// <summary>
        /// Covers the chain from the title's reset to the result of the tutorial quest, ending with
        /// the server at step 4 and stage 90 among the cleared stages.
        /// </summary>
        [Fact]
        public void ResetThenStartPlaysTheOpeningAndTheTutorialQuestToItsResult()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var title = game.Title();
                    // The reset goes through the TitleController found in the scene, not the
                    // returned title, and it answers with a dialog whose message is checked before
                    // it is dismissed.
                    Game.Find<TitleController>().OnClickedTutorialResetButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("リセットしました", Game.Text(Game.Dialog(), "_message"));
                    Game.Dialog().OnClickedSubmitButton();
                    // The server state holds untyped objects, hence Convert.ToInt32; after the
                    // reset the user row stands at step 1.
                    Assert.Equal(1, Convert.ToInt32(game.Server.State.User["current_tutorial_id"]));

                    title.OnClickedStartButton();
                    game.WaitFor(() => Game.Find<QuestController>() != null && Shown<SelectLocationView>());
                    // Only request paths beginning with "tutorials" are compared, and Assert.Equal
                    // on sequences requires exactly these four, in this order, before the location
                    // view shows.
                    Assert.Equal(new[] { "tutorials/reset", "tutorials", "tutorials/set_param_for_end_movie", "tutorials/create_session" },
                        game.Server.Requests.Select(r => r.Path).Where(p => p.StartsWith("tutorials")));
                    var quest = Game.Find<QuestController>();

                    // the first of ten turns: the guide's hints lead to the classroom, where the tutorial's item is found (the hint at id 2)
                    Func<int[]> visited = () => game.Server.Requests.Where(r => r.Path == "tutorials/update_session" && r.Params.ContainsKey("quest_parameters[location_id]"))
                        .Select(r => Convert.ToInt32(r.Params["quest_parameters[location_id]"])).ToArray();
                    // visited, declared just above, rebuilds from the request log on every call:
                    // each update_session request that carries a location id adds one entry, so
                    // its length counts the turns that have sent a location.
                    game.WaitFor(() => Says("やっほ、なつみだよ。"));
                    // Messages are tapped until exactly one hook exists, and the two hook taps
                    // after that must together send the first turn's location, which the wait for
                    // one visited entry confirms.
                    TapUntil(game, () => Hooks() == 1, TapMessage);
                    TapHook();
                    TapHook();
                    game.WaitFor(() => visited().Length == 1);
                    TapUntil(game, () => Says("たまに<color=#fe4e46>アイテム</color>を手に入れることができるよ"),
                        () => Click(quest, "SelectLocationView"));

                    // the other turns: each one's hints (turns 3 and 2 are the player's choice), the events, up to the last turn's hint
                    var said = new System.Collections.Generic.List<string>();
                    // Each pass records the top message and taps it, then either follows a hook
                    // or, with no message shown, picks a location by hand. The hand choice needs
                    // TurnCount at most 3 and visited length plus TurnCount equal to 10: with 7
                    // visits and TurnCount 3 the sum is 10, so it chooses. The choice sends an
                    // eighth visit, the sum becomes 11, and no second choice is made until
                    // TurnCount changes.
                    TapUntil(game, () => Shown<SelectLocationView>() && Says("3ターン経ったから"), () =>
                    {
                        // The message is recorded before the tap, null included, so the two
                        // dialogue checks after the loop can search every message seen.
                        said.Add(Message());
                        TapMessage();
                        // Message is read again after the tap, so a hook or the location choice is
                        // acted on only once no message is showing.
                        if (Message() == null && Hooks() > 0)
                        {
                            TapHook();
                        }
                        else if (Message() == null && quest.TurnCount <= 3 && visited().Length + quest.TurnCount == 10
                            && QuestsTests.Talk(quest, "SelectLocationView/_talkWindow") == "どこに行こうかな？")
                        {
                            // The first location button and then submit are clicked directly;
                            // Click throws if either path is missing.
                            Click(quest, "SelectLocationView/_locationButtons1");
                            Click(quest, "SelectLocationView/_submitButton");
                        }
                        // Tap, unlike Click, skips missing or inactive buttons, so both taps can
                        // run on every pass whichever view is up.
                        Tap(quest, "SelectLocationView");
                        Tap(quest, "CharacterEventView/_screenClickTarget");
                    });
                    // Both lines must have shown at some point during the turns; Contains over the
                    // list does not depend on their order.
                    Assert.Contains(said, m => m != null && m.StartsWith("う～ん……今回も雑談で終わっちゃったね"));
                    Assert.Contains(said, m => m != null && m.StartsWith("怪しかったけど、効き目はばっちりだったね"));

                    // the last turn's finger: home, the fourth location
                    TapUntil(game, () => Message() == null, TapMessage);
                    // Two hook taps again send the last turn's location.
                    TapHook();
                    TapHook();
                    game.WaitFor(() => visited().Length == 10);
                    // The whole sequence of ten location ids must match, which pins down both the
                    // finger-led turns and the hand choices made in the loop.
                    Assert.Equal(new[] { 2, 2, 3, 3, 4, 1, 2, 2, 2, 4 }, visited());
                    // Taps on the location view and the event screen go on until the mission
                    // encounter animation exists; the next step then taps that animation until it
                    // is gone.
                    TapUntil(game, () => Game.Find<MissionEncounterAnimationController>() != null, () =>
                    {
                        Tap(quest, "SelectLocationView");
                        Tap(quest, "CharacterEventView/_screenClickTarget");
                    });
                    // The null-conditional call keeps the tap harmless if the animation disappears
                    // between the check and the tap.
                    TapUntil(game, () => Game.Find<MissionEncounterAnimationController>() == null, () => Game.Find<MissionEncounterAnimationController>()?.OnClickedScreen());
                    // the mission's BP choice: the finger leads to the toggle that spends 3 BP
                    TapUntil(game, () => Says("よ～し、<color=#fe4e46>BP</color>も３つ"), TapMessage);
                    // Messages are tapped until any hook exists; the hook tap then picks the cost
                    // that the update_session request checked below must carry as 3.
                    TapUntil(game, () => UnityEngine.Object.FindObjectsOfType<TutorialHookButton>().Any(), TapMessage);
                    TapHook();
                    Game.Find<BeforeMissionView>().OnClickedExecuteButton();
                    // Only the newest update_session request is examined, since earlier ones carry
                    // no cost; Last throws if the log holds no update_session request at all.
                    game.WaitFor(() => game.Server.Requests.Last(r => r.Path == "tutorials/update_session").Params.ContainsKey("quest_parameters[cost]"));
                    Assert.Equal(3, Convert.ToInt32(game.Server.Requests.Last(r => r.Path == "tutorials/update_session").Params["quest_parameters[cost]"]));
                    // The skip button is pressed, when the mission animation is present, until the
                    // result controller appears.
                    TapUntil(game, () => Game.Find<QuestResultController>() != null, () => Game.Find<MissionAnimationSubController>()?.OnClickedSkipButton());
                    var result = Game.Find<QuestResultController>();
                    // Three taps go to the first result window and three to the second, each after
                    // EngineHost.RunFor(1), so the window's touch button has time to become
                    // active; Tap skips any that is not active yet.
                    foreach (var button in new[] { "1View/_touchScreenButton", "1View/_touchScreenButton", "1View/_touchScreenButton", "2View/_touchScreenButton", "2View/_touchScreenButton", "2View/_touchScreenButton" })
                    {
                        EngineHost.RunFor(1);
                        Tap(result, "_animationRoot/prefab(Clone)/window-sample1/_questClearResult" + button);
                    }
                    // More engine time lets each closing view appear before its close button is
                    // tapped; a missing button is skipped silently, so a stalled flow shows up as
                    // the wait below failing.
                    EngineHost.RunFor(2);
                    Tap(result, "_questTaskView/_closeButton");
                    EngineHost.RunFor(2);
                    Tap(result, "_questResultItemView/_closeButton");
                    game.WaitFor(() => Says("お疲れさま、かっこよかったよ♪"));
                    Assert.Equal(4, Convert.ToInt32(game.Server.State.User["current_tutorial_id"]));
                    Assert.Contains(game.Server.State.PlayerRows("user_cleared_quest_stages"), s => Convert.ToInt32(s["quest_stage_id"]) == 90);
                }
            });
        }

        /// <summary>
        /// Starts at step 4 and checks the favourite choice: the list, the profile, a declined and
        /// then accepted confirmation, and the move home at step 10.
        /// </summary>
        [Fact]
        public void TheFavouriteIsChosenFromTheListAndItsProfileThenHome()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // With no setup action, StartAt leaves the rest of the server state as the
                    // reset left it.
                    StartAt(game, 4);
                    game.WaitFor(() => Game.Find<SelectFavoriteCharacterController>() != null && Says("じゃ～ん♪"));
                    var select = Game.Find<SelectFavoriteCharacterController>();
                    // The introduction messages are all tapped away before the list is touched.
                    TapUntil(game, () => Message() == null, TapMessage);

                    var items = select.transform.Find("_characterListView/_scrollRect/Viewport/Content");
                    // The second child of the list content is the one checked and chosen.
                    Assert.Equal("水瀬 リコ", Game.Text(items.GetChild(1), "_name"));
                    items.GetChild(1).GetComponent<Button>().onClick.Invoke();
                    var profile = select.transform.Find("_profileView").GetComponent<ProfileView>();
                    game.WaitFor(() => profile.isActiveAndEnabled);
                    Assert.Equal("水瀬 リコ", Game.Text(profile, "_characterName"));
                    Assert.Equal("陸上部", Game.Text(profile, "_clubName"));
                    // The voice button is pressed only to exercise it; nothing is asserted about
                    // it.
                    profile.OnClickedVoiceButton();

                    profile.OnClickedSelectButton();
                    var confirm = Game.Find<ConfirmView>();
                    Assert.True(confirm.isActiveAndEnabled);
                    // "No" goes back to the profile, whose Select asks again
                    confirm.OnClickedNoButton();
                    // After No the confirmation must be hidden and the profile still active, so
                    // the second Select reopens the same ConfirmView, now carrying the chosen name
                    // in its text.
                    Assert.True(profile.isActiveAndEnabled && !confirm.isActiveAndEnabled);
                    profile.OnClickedSelectButton();
                    Assert.Equal("「水瀬 リコ」を選択するの？", Game.Text(confirm, "_text"));
                    confirm.OnClickedYesButton();
                    game.WaitFor(() => Says("オッケー♪それじゃあ"));
                    // Accepting stores favourite id 2 and moves the server to step 10; the
                    // Favourite helper seeds the same id for the later tests.
                    Assert.Equal(2, Convert.ToInt32(game.Server.State.Player["favorite_character_id"]));
                    Assert.Equal(10, Convert.ToInt32(game.Server.State.User["current_tutorial_id"]));

                    TapMessage();
                    // Home counts as reached once its before-touch view is active in the
                    // hierarchy, and the my_page tutorial request must be in the log.
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<MypageController>().transform.Find("_beforeTouchView").gameObject.activeInHierarchy);
                    Assert.Contains(game.Server.Requests, r => r.Path == "tutorials/my_page");
                }
            });
        }

        /// <summary>
        /// Starts at step 10 with the favourite already chosen and covers home's talk, the nickname
        /// prompt, the room's love-point level up and the story it opens, ending at step 15.
        /// </summary>
        [Fact]
        public void HomeTalksAsksTheNicknameThenTheRoomsLoveUpOpensTheLoveStory()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    // Favourite runs after the step is written and before Start, so the server
                    // state already holds the choice when the game starts.
                    StartAt(game, 10, () => Favourite(state));
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<MypageController>().transform.Find("_beforeTouchView").gameObject.activeInHierarchy);
                    var home = Game.Find<MypageController>();
                    // Three taps on the before-touch view bring up the nickname view.
                    for (var i = 0; i < 3; i++)
                    {
                        home.OnClickedBeforeTouchViewButton();
                    }
                    var nickname = Game.Find<Settings.UpdateNickNameView>();
                    Assert.True(nickname.isActiveAndEnabled);
                    // Submitting with the field still empty must send no update_nickname request
                    // and leave the view open; one engine run gives any request time to show in
                    // the log before it is checked.
                    nickname.OnClickedUpdateNickNameButton();
                    EngineHost.RunFor(1);
                    Assert.DoesNotContain(game.Server.Requests, r => r.Path == "tutorials/update_nickname");
                    Assert.True(nickname.isActiveAndEnabled);
                    // Writing the InputField's text directly fills in the name before the second
                    // submit.
                    nickname.transform.Find("_updateNickNameField").GetComponent<InputField>().text = "ミサキ";
                    nickname.OnClickedUpdateNickNameButton();
                    game.WaitFor(() => home.transform.Find("_afterTouchView").gameObject.activeInHierarchy);
                    // The name reaches the server's user row exactly as written.
                    Assert.Equal("ミサキ", state.User["name"]);
                    // each line is its own message: the first after the nickname is not the first before it
                    game.WaitFor(() => Game.Text(home, "_characterController/_wideTalkView/_text") == "素敵な名前だね！");

                    // After-touch taps go on until the message about quest items appears.
                    TapUntil(game, () => Says("クエストで手に入れた"), home.OnClickedAfterTouchViewButton);
                    TapMessage();
                    home.OnClickedRoomButton();
                    var room = home.transform.Find("_characterRoomView").GetComponent<Mypages.CharacterRoomView>();
                    game.WaitFor(() => room.isActiveAndEnabled);
                    room.OnClickedShowLovePointUpButton();
                    var loveUp = room.transform.Find("_lovePointUpView").GetComponent<CharacterRooms.LovePointUpView>();
                    // The rank-up is pressed only once the love-up view shows its expected level.
                    game.WaitFor(() => Game.Text(loveUp, "_expectedLv") == "Lv 2");
                    loveUp.OnClickedLoveRankUpButton();
                    game.WaitFor(() => Game.Find<CharacterRooms.LoveLevelRewardView>() != null);
                    // Cancelling the reward view lets the messages that follow lead into the
                    // story.
                    Game.Find<CharacterRooms.LoveLevelRewardView>().OnCanceled();
                    TapUntil(game, () => Game.Find<StoryController>() != null, TapMessage);
                    var story = Game.Find<StoryController>();
                    // The opening animation is tapped through until the first story line shows;
                    // its speaker must be the favourite.
                    TapUntil(game, () => Game.Text(story, "_storyView/_talkWindow/_viewText") == "来てくれたんだ。ありがとう！",
                        () => Game.Find<StoryOpeningAnimationController>()?.OnClickedScreen());
                    Assert.Equal("水瀬 リコ", Game.Text(story, "_storyView/_talkWindow/_speaker"));
                    // Auto mode plays the rest of the story with no taps; the test then waits for
                    // home and the gacha message at step 15.
                    story.transform.Find("_storyView").GetComponent<Stories.StoryView>().OnClickedAutoButton();
                    game.WaitFor(() => Game.Find<MypageController>() != null && Says("さあ、次は<color=#fe4e46>ガチャ</color>"));
                    Assert.Equal(15, Convert.ToInt32(state.User["current_tutorial_id"]));
                }
            });
        }

        /// <summary>
        /// Starts at step 15 and checks the tutorial gacha (ten cards gained, no credit spent, step
        /// 16), then the menu into card training at step 18.
        /// </summary>
        [Fact]
        public void TheTutorialGachaDrawsTenThenTheMenuLeadsToCardTraining()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    StartAt(game, 15, () => Favourite(state));
                    game.WaitFor(() => Game.Find<MypageController>() != null && Says("さあ、次は<color=#fe4e46>ガチャ</color>"));
                    TapMessage();
                    Game.Find<Mypages.MypageView>().OnClickedGachaButton();
                    game.WaitFor(() => Game.Find<GachaController>() != null && Says("<color=#fe4e46>ガチャ</color>では"));
                    // Card counts are summed over every user_cards row and credit is read before
                    // the draw, so the asserts after it compare against these.
                    var cards = state.PlayerRows("user_cards").Sum(c => Convert.ToInt32(c["count"]));
                    var credit = Convert.ToInt32(state.Player["credit"]);
                    TapUntil(game, () => Message() == null, TapMessage);
                    // Single requires exactly one gacha panel under the panel root.
                    var panel = Game.Find<GachaController>().transform.Find("_panelRoot").GetComponentsInChildren<Gachas.GachaPanel>().Single();
                    Assert.Equal("チュートリアルガチャ", Game.Text(panel, "_gachaName"));
                    // the finger's hook presses the ten-draw button the panel handed over
                    game.WaitFor(() => Hooks() > 0);
                    TapHook();
                    // The ten-draw opens a confirmation dialog, which is submitted here.
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<GachaAnimationController>() != null);
                    // The draw must add exactly ten to the summed counts and leave credit
                    // unchanged.
                    Assert.Equal(cards + 10, state.PlayerRows("user_cards").Sum(c => Convert.ToInt32(c["count"])));
                    Assert.Equal(credit, Convert.ToInt32(state.Player["credit"]));
                    Assert.Equal(16, Convert.ToInt32(state.User["current_tutorial_id"]));
                    // Each pass taps the gacha animation if present, the top message, and the
                    // close button of every card modification view, until the result screen shows
                    // the next message.
                    TapUntil(game, () => Game.Find<GachaResultController>() != null && Says("それじゃあ次は<color=#fe4e46>育成pt</color>"), () =>
                    {
                        Game.Find<GachaAnimationController>()?.OnClicked();
                        TapMessage();
                        foreach (var view in UnityEngine.Object.FindObjectsOfType<CardModificationView>())
                        {
                            Tap(view, "_closeButton");
                        }
                    });

                    // the menu, then its card button: the card menu
                    TapUntil(game, () => UnityEngine.Object.FindObjectsOfType<TutorialHookButton>().Any(), TapMessage);
                    TapHook();
                    // A half-unit engine run between the two hook taps lets the first tap take
                    // effect before the newest hook is looked up again.
                    EngineHost.RunFor(0.5);
                    TapHook();
                    game.WaitFor(() => Game.Find<CardMenuController>() != null);
                    Game.Find<CardMenuController>().OnClickedCardButton();
                    game.WaitFor(() => Game.Find<CardController>() != null && Game.Find<Cards.CardListItem>() != null);
                    // The card list item is opened by invoking its long-press event, not a click.
                    Game.Find<Cards.CardListItem>().GetComponent<LongPress>().onLongPress.Invoke();
                    // The card view counts as loaded once its level text is not empty.
                    game.WaitFor(() => Game.Find<CardViews.CardView>() != null && Game.Text(Game.Find<CardViews.CardView>(), "_level") != "");
                    var detail = Game.Find<CardViews.CardView>();
                    detail.OnClickedOpenCardTrainingViewButton();
                    var training = Game.Find<CardViews.CardTrainingView>();
                    TapUntil(game, () => Message() == null, TapMessage);
                    Click(training, "_plusButton");
                    // Points are read just before the level-up; the wait below passes once the
                    // server's value is lower, and step 18 is checked after it.
                    var points = Convert.ToInt32(state.User["card_exp_pt"]);
                    training.OnClickedLevelUpButton();
                    game.WaitFor(() => Convert.ToInt32(state.User["card_exp_pt"]) < points);
                    Assert.Equal(18, Convert.ToInt32(state.User["current_tutorial_id"]));
                    TapUntil(game, () => Game.Find<RuleView>() != null && Game.Find<RuleView>().isActiveAndEnabled, TapMessage);
                    var rule = Game.Find<RuleView>();
                    rule.OnClickedRuleForwardButton();
                    rule.OnClickedCloseButton();
                    game.WaitFor(() => Game.Find<MypageController>() != null && Says("あっ、そうそう忘れてた！"));
                }
            });
        }

        /// <summary>
        /// Starts at step 18 and walks from the quest index to the deck, where saving the
        /// recommended defence deck ends the tutorial; it then checks that back and Start behave
        /// outside the tutorial.
        /// </summary>
        [Fact]
        public void TheQuestFingerLeadsToTheDeckWhoseRecommendedSaveEndsTheTutorial()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    StartAt(game, 18, () => Favourite(state));
                    game.WaitFor(() => Game.Find<MypageController>() != null && Says("あっ、そうそう忘れてた！"));
                    TapUntil(game, () => Message() == null, TapMessage);
                    Game.Find<Mypages.MypageView>().OnClickedQuestButton();
                    // Initialized is waited for so the quest list is filled before its first
                    // item's button is clicked.
                    game.WaitFor(() => Game.Find<QuestIndices.SelectQuestView>() != null && Game.Find<QuestIndices.SelectQuestView>().Initialized);
                    var index = Game.Find<QuestIndexController>();
                    // The path names the first cloned item's button; Click throws if the list has
                    // no such item.
                    Click(index, "_selectQuestView/_questListWindow/Viewport/Content/_itemPrefab(Clone)/_button");
                    game.WaitFor(() => Game.Find<QuestIndices.SelectStageView>() != null && Game.Find<QuestIndices.SelectStageView>().Initialized);
                    Game.Find<QuestIndices.SelectStageView>().OnClickedSubmitButton();
                    // A filled stage name and a shown message together mark the deck selection as
                    // ready.
                    game.WaitFor(() => Game.Text(index, "_selectDeckView/_stageName") != "" && Message() != null);
                    TapUntil(game, () => Message() == null, TapMessage);

                    index.OnClickedOrganizeDeckButton();
                    game.WaitFor(() => Game.Find<DeckController>() != null && Game.Find<Decks.DeckView>() != null);
                    var deck = Game.Find<Decks.DeckView>();
                    TapUntil(game, () => Message() == null, TapMessage);
                    deck.OnClickedRecommendDeckButton();
                    game.WaitFor(() => Says("おすすめ編成は"));
                    TapMessage();
                    // The defence power type is passed as its integer value; the message waited
                    // for next follows that choice.
                    Game.Find<Decks.RecommendDeckView>().OnClickedSubmitButton((int)BattleDeckPowerType.Defense);
                    game.WaitFor(() => Says("うん、一番体力がおおいデッキになったね♪"));
                    TapUntil(game, () => Message() == null, TapMessage);
                    deck.OnClickedSaveDeckButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    // The game status must read 2 while the save dialog is still open, before it
                    // is submitted.
                    Assert.Equal(2, Convert.ToInt32(state.User["game_status"]));
                    Game.Dialog().OnClickedSubmitButton();
                    // Messages are tapped until the deck controller is gone and the quest index is
                    // back.
                    TapUntil(game, () => Game.Find<DeckController>() == null && Game.Find<QuestIndexController>() != null, TapMessage);

                    // out of the tutorial: back acts again (quest index → home → title), and Start goes straight home
                    TapUntil(game, () => Game.Find<TitleController>() != null && Game.Find<MypageController>() == null, () =>
                    {
                        // On each pass a login bonus animation, if shown, is dismissed before
                        // Escape is pressed, until the title is back and home is gone.
                        Game.Find<LoginBonusAnimationController>()?.OnClickedScreen();
                        EngineHost.PressKey(KeyCode.Escape);
                    });
                    // The tutorial request count is taken before Start and must be unchanged after
                    // it, so starting from the title sends no tutorial request once the tutorial
                    // is over.
                    var tutorials = game.Server.Requests.Count(r => r.Path.StartsWith("tutorials"));
                    game.Title().OnClickedStartButton();
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<TitleController>() == null);
                    Assert.Equal(tutorials, game.Server.Requests.Count(r => r.Path.StartsWith("tutorials")));
                }
            });
        }

        // ---- the player's taps ----

        /// <summary>The favourite as the choice leaves it (her room), with the quest's impression points.</summary>
        static void Favourite(GameServer.State state)
        {
            // Favourite id 2 matches the choice made in the favourite test, and a room row for
            // that character is added; the player's room list must already be a List<object>, or
            // the cast throws.
            state.Player["favorite_character_id"] = 2;
            ((System.Collections.Generic.List<object>)state.Player["user_character_rooms"]).Add(new System.Collections.Generic.Dictionary<string, object> { { "user_id", state.User["id"] }, { "character_id", 2 }, { "background_id", 1 } });
            state.Player["impression_pt"] = 60;
        }

        /// <summary>Taps the newest tutorial hook (a tap where the finger points: the hook hands it to the control below).</summary>
        static void TapHook()
        {
            // Last throws when no hook is on screen, so callers wait for one first.
            var hook = UnityEngine.Object.FindObjectsOfType<TutorialHookButton>().Last();
            // The click goes through the hook's EventTrigger with a fresh pointer event on the
            // current event system, so the hook passes it on as it would a pointer click.
            hook.GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        }

        /// <summary>How many tutorial hooks (taps where a finger points) are on screen.</summary>
        static int Hooks()
        {
            return UnityEngine.Object.FindObjectsOfType<TutorialHookButton>().Length;
        }

        /// <summary>The title's tutorial reset; the server then stands at the step given (as the chain before it leaves it); Start.</summary>
        static void StartAt(Game game, int step, Action before = null)
        {
            // The title is fetched before the reset, and the step is written after the reset
            // dialog is dismissed, so it overwrites the step the reset left; the setup action runs
            // last, just ahead of Start.
            var title = game.Title();
            Game.Find<TitleController>().OnClickedTutorialResetButton();
            game.WaitFor(() => Game.Dialog() != null);
            Game.Dialog().OnClickedSubmitButton();
            game.Server.State.User["current_tutorial_id"] = step;
            before?.Invoke();
            title.OnClickedStartButton();
        }

        /// <summary>The text of the tutorial message on top (the last one made), or null.</summary>
        static string Message()
        {
            // Only active and enabled windows count, and the last of those is taken as the top
            // one.
            var window = UnityEngine.Object.FindObjectsOfType<TutorialMessageWindow>().LastOrDefault(w => w.isActiveAndEnabled);
            return window == null ? null : Game.Text(window, "_description");
        }

        /// <summary>Whether a tutorial message on screen begins with the text.</summary>
        static bool Says(string start)
        {
            // Unlike Message, any active window may match, not just the top one, and the ordinal
            // comparison makes colour markup in the text match character for character.
            return UnityEngine.Object.FindObjectsOfType<TutorialMessageWindow>()
                .Any(w => w.isActiveAndEnabled && Game.Text(w, "_description").StartsWith(start, StringComparison.Ordinal));
        }

        /// <summary>
        /// Taps the tap field of the same window Message reads; with no active window it does
        /// nothing.
        /// </summary>
        static void TapMessage()
        {
            var window = UnityEngine.Object.FindObjectsOfType<TutorialMessageWindow>().LastOrDefault(w => w.isActiveAndEnabled);
            if (window != null)
            {
                Click(window, "_tapField");
            }
        }

        /// <summary>
        /// True only when the found component is present, active and enabled.
        /// </summary>
        static bool Shown<T>() where T : MonoBehaviour
        {
            var view = Game.Find<T>();
            return view != null && view.isActiveAndEnabled;
        }

        /// <summary>
        /// Invokes the button's onClick directly, without checking that it is active; a missing
        /// path throws.
        /// </summary>
        static void Click(Component root, string path)
        {
            root.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>Clicks the button if it is on screen.</summary>
        static void Tap(Component root, string path)
        {
            // Unity's boolean test on root also treats a destroyed component as absent.
            var target = root ? root.transform.Find(path) : null;
            if (target != null && target.gameObject.activeInHierarchy)
            {
                target.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>Taps twice a second (as a player taps through texts) until the condition holds.</summary>
        static void TapUntil(Game game, Func<bool> done, Action tap)
        {
            // next is captured by the closure below and moves forward after each tap, so taps stay
            // half a second apart in real time.
            var next = Time.realtimeSinceStartup + 0.5f;
            game.WaitFor(() =>
            {
                // Checking before the tap means a condition already met causes no extra tap;
                // checking again after it ends the wait on the same poll when the tap itself meets
                // the condition.
                if (done())
                {
                    return true;
                }
                // If the wait starts at 10.0, the first tap comes on the first poll at or after
                // 10.5, and the next on the first poll at least half a second after that tap.
                if (Time.realtimeSinceStartup >= next)
                {
                    next = Time.realtimeSinceStartup + 0.5f;
                    tap();
                }
                return done();
            });
        }
    }
}
