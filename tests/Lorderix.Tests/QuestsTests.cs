/*
 * Drives the quest flow end to end through the game's UI and checks both the screens and the state
 * of game.Server: the quest and stage lists, location turns with character events, the last
 * mission's encounter and battle, the clear result, and a lost mission retried for credit. Each
 * test builds a fresh Game inside Isolated.Run and reaches its screen through the helpers at the
 * bottom, which build on one another: QuestIndex, then StartStage, then PlayToTheMission, then
 * WinTheMission. Each helper waits for the next view before it returns. Buttons are pressed by
 * invoking onClick or by calling a view's handler directly. Every step then polls with
 * game.WaitFor for a visible UI change or a new server request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.QuestIndices;
using Lorderix.Quests;
using Lorderix.QuestResults;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    public class QuestsTests
    {
        [Fact]
        public void QuestSelectListsTheOpenQuestThenItsStagesThenTheDeck()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // QuestIndex goes home and presses the quest button, returning once the quest
                    // list is initialized.
                    var index = QuestIndex(game);
                    // The next-quest title spans two lines, so the expected text joins them with
                    // Environment.NewLine, the same separator the label uses.
                    Assert.Equal("第1話" + Environment.NewLine + "新学期の依頼", Game.Text(index, "_selectQuestView/_nextQuestTitle"));
                    Assert.Equal("1-1 始業式の朝", Game.Text(index, "_selectQuestView/_nextStageTitle"));

                    // The "(Clone)" segment is the list's instantiated item prefab; Transform.Find
                    // takes the first matching row, which is the open quest here.
                    Click(index, "_selectQuestView/_questListWindow/Viewport/Content/_itemPrefab(Clone)/_button");
                    // The stage list comes from the server, so the test first waits for that
                    // request and then for the stage items to exist.
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "quests/get_select_stage"));
                    game.WaitFor(() => Game.Find<SelectStageViewItem>() != null);
                    var item = Game.Find<SelectStageViewItem>();
                    Assert.Equal("1-1 始業式の朝", Game.Text(item, "_title"));
                    Assert.Equal("消費AP 10", Game.Text(item, "_cost"));

                    // The submit handler is called directly. The deck view fills its labels later,
                    // so the wait on a non-empty stage name comes before the asserts.
                    Game.Find<SelectStageView>().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Text(index, "_selectDeckView/_stageName") != "");
                    Assert.Equal("1-1 始業式の朝", Game.Text(index, "_selectDeckView/_stageName"));
                    Assert.Equal("書類の整理を手伝ってほしいの", Game.Text(index, "_selectDeckView/_lastMissionCharacterMessage"));
                    Assert.Equal("デッキ1", Game.Text(index, "_selectDeckView/_deckNameLabel"));
                }
            });
        }

        [Fact]
        public void QuestPlayChoosesALocationMeetsTheCharacterThereAndTakesATurn()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var quest = StartStage(game);
                    // StartStage has already spent the stage's cost: st goes from 60 to 50, which
                    // matches the "AP 10" shown on the stage item in the first test.
                    var st = Convert.ToInt32(game.Server.State.User["st"]);
                    Assert.Equal(60 - 10, st);
                    // Talk finishes the typing first, so the full prompt is compared and not a
                    // partly typed one.
                    Assert.Equal("どこに行こうかな？", Talk(quest, "SelectLocationView/_talkWindow"));
                    Assert.Equal("教室", Game.Text(quest, "SelectLocationView/_locationButtons1/_onNameLabel"));

                    // turn 1: the second character stands in the classroom
                    GoTo(game, quest, 1);
                    Assert.Equal("教室に来た。", Talk(quest, "SelectLocationView/_talkWindow"));
                    // The session is the server's user_quest_session. After one turn it holds an
                    // elapsed count of 1, tension 35 and a score of 20 for character "2".
                    var session = Session(game);
                    Assert.Equal(1, Convert.ToInt32(session["elapsed_turn_count"]));
                    Assert.Equal(35, Convert.ToInt32(session["tension"]));
                    Assert.Equal(20, Convert.ToInt32(((Dictionary<string, object>)session["character_score_map"])["2"]));

                    // The location view itself carries a Button; tapping it moves on to the
                    // character event at the chosen place.
                    Click(quest, "SelectLocationView");
                    game.WaitFor(() => Shown<CharacterEventView>());
                    // Waits until the event's window has started its text, so Talk does not finish
                    // an empty window.
                    game.WaitFor(() => Game.Text(quest, "CharacterEventView/_talkWindow/_viewText").Length > 0);
                    Assert.Equal("おっ、いいところに！一緒に走ろうよ！", Talk(quest, "CharacterEventView/_talkWindow"));
                    // Taps through the event's lines every half second until the location choice
                    // comes back for the next turn.
                    TapUntil(game, quest, "CharacterEventView/_screenClickTarget", () => Shown<SelectLocationView>());
                    Assert.Equal("どこに行こうかな？", Talk(quest, "SelectLocationView/_talkWindow"));
                    // the location view's header is the quest's one, with the turn's values
                    game.WaitFor(() => Game.Text(quest, "_header/_tensionLabel") == Session(game)["tension"].ToString(), 10);
                    // Reads the location view's private _header through reflection and checks that
                    // it shows the same tension as the quest's header.
                    Assert.Equal(Game.Text(quest, "_header/_tensionLabel"), Game.Text(Field<Quests.Header>(Game.Find<SelectLocationView>(), "_header"), "_tensionLabel"));
                }
            });
        }

        [Fact]
        public void MissionEncounterPlaysAfterTheLastTurnThenTheMissionIsShown()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // PlayToTheMission stops while the encounter animation is still on screen;
                    // CloseEncounter then taps it away.
                    var quest = PlayToTheMission(game);
                    CloseEncounter(game);
                    Assert.Equal("星野 ミナ", Game.Text(quest, "MissionView/_beforeMissionView/_characterName"));
                    Assert.Equal("3000", Game.Text(quest, "MissionView/_beforeMissionView/_hpLabel"));
                    // During the mission the quest header's front part is hidden.
                    Assert.False(quest.transform.Find("_header/_frontHeader").gameObject.activeSelf);
                    // The server has moved the session to its mission phase.
                    Assert.Equal("mission", Session(game)["phase"]);
                }
            });
        }

        [Fact]
        public void BattleAnimationShowsTheDeckAttackAgainstTheMissionHp()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    PlayToTheMission(game);
                    CloseEncounter(game);
                    // Executing starts the battle animation. From then on the session entry in the
                    // player state is null, as the next assert checks.
                    Game.Find<BeforeMissionView>().OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    Assert.Null(Session(game));
                    var battle = Game.Find<MissionAnimationSubController>();
                    game.WaitFor(() => Game.Text(battle, "_hpLabel") != "");
                    // The HP label reads "name : current / max". Only the ends are checked,
                    // because the current HP depends on the deck's damage.
                    Assert.EndsWith(" / 3000", Game.Text(battle, "_hpLabel"));
                    Assert.StartsWith("星野 ミナ : ", Game.Text(battle, "_hpLabel"));
                    // Skips the battle; the result controller appearing is the sign that the
                    // battle finished.
                    SkipBattle(game);
                    game.WaitFor(() => Game.Find<QuestResultController>() != null);
                }
            });
        }

        [Fact]
        public void QuestResultShowsTheExpAndTheServerRecordsTheClearAndItsRewards()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    // Exp and credit are read before the win, so the asserts at the end can check
                    // the exact increase.
                    var exp = Convert.ToInt32(state.User["exp"]);
                    var credit = Convert.ToInt32(state.Player["credit"]);
                    WinTheMission(game);
                    var result = Game.Find<QuestResultController>();
                    var result1 = Field<QuestClearResult1View>(result, "_questClearResult1View");
                    // The result view fills its labels after it opens, so the test waits for the
                    // exp text first.
                    game.WaitFor(() => Game.Text(result1, "_expWindow/_increasedExp") != "");
                    Assert.Equal("+60UP", Game.Text(result1, "_expWindow/_increasedExp"));
                    Assert.Equal("50/100", Game.Text(result1, "_statusWindow/_tensionValue"));
                    // card exp is the exp within the level: the Lv1 card's 40 take it to Lv3, the Lv10 card's 50 + 40 keep it at Lv10
                    Assert.Equal("+40UP", Game.Text(result1, "_characterExpItems1/_increasedExpText"));
                    // Waits for the bar to settle on its final value: the Lv10 card stays Lv10
                    // with 90 of 190 exp.
                    game.WaitFor(() => Game.Text(result1, "_characterExpItems0/_expValue") == "90/190");
                    Assert.Equal("Lv.10", Game.Text(result1, "_characterExpItems0/_level"));
                    var card = state.PlayerRows("user_cards").Single(c => Convert.ToInt32(c["card_id"]) == 2);
                    // The server stores card 2 at level 3 with 0 exp left over.
                    Assert.Equal(new[] { 3, 0 }, new[] { Convert.ToInt32(card["level"]), Convert.ToInt32(card["exp"]) });
                    // Taps the first result view until it turns inactive; the controller then
                    // shows the second view.
                    TapUntil(game, result1, "_touchScreenButton", () => !result1.isActiveAndEnabled);
                    var result2 = Field<QuestClearResult2View>(result, "_questClearResult2View");
                    game.WaitFor(() => result2.isActiveAndEnabled);

                    // Single requires exactly one cleared-stage row, so a duplicate clear record
                    // would also fail the test.
                    var cleared = state.PlayerRows("user_cleared_quest_stages").Single();
                    Assert.Equal(1, Convert.ToInt32(cleared["quest_stage_id"]));
                    // stage task and the tension task are met; BP was not used, so the third too
                    Assert.Equal(new[] { 1, 2, 3 }, ((List<object>)cleared["completed_task_ids"]).Select(x => Convert.ToInt32(x)));
                    // User exp rises by exactly the 60 shown on the result screen.
                    Assert.Equal(exp + 60, Convert.ToInt32(state.User["exp"]));
                    // Credit rises by two amounts, 30 and 5.
                    Assert.Equal(credit + 30 + 5, Convert.ToInt32(state.Player["credit"]));
                }
            });
        }

        [Fact]
        public void ALostMissionIsRetriedForCreditWithItsDamageKept()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var state = game.Server.State;
                    // Raises the first mission's HP in the master data far beyond the deck's
                    // damage, so the battle ends in the lost phase.
                    state.MasterRows("quest_missions").First()["hp"] = 100000;
                    var credit = Convert.ToInt32(state.Player["credit"]);
                    var quest = PlayToTheMission(game);
                    CloseEncounter(game);
                    Game.Find<BeforeMissionView>().OnClickedExecuteButton();
                    game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
                    Assert.Equal("lost", Session(game)["phase"]);
                    // The damage dealt in the lost battle is kept so it can be compared after the
                    // retry.
                    var damage = Convert.ToInt32(Session(game)["damage"]);
                    Assert.True(damage > 0);

                    // too little credit is refused, the session stays lost
                    AppSceneController.CommunicateServer(API.Quests.UpdateSessionRequest.CreateForLastMissionLost(true, 0, 0, 1), (API.Quests.UpdateSessionResponse r) => { });
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("クレジットが足りません", Game.Text(Game.Dialog(), "_message"));
                    Assert.Equal("lost", Session(game)["phase"]);

                    // retry for credit: the mission comes back with the damage already dealt
                    AppSceneController.CommunicateServer(API.Quests.UpdateSessionRequest.CreateForLastMissionLost(true, 0, 0, 5), (API.Quests.UpdateSessionResponse r) => { });
                    // Waits for credit to drop by exactly 5, the sign that the retry request went
                    // through.
                    game.WaitFor(() => Convert.ToInt32(state.Player["credit"]) == credit - 5);
                    Assert.Equal("mission", Session(game)["phase"]);
                    // The restored mission keeps the damage from the lost battle rather than
                    // starting over.
                    Assert.Equal(damage, Convert.ToInt32(Session(game)["damage"]));
                }
            });
        }

        // ---- the way there ----

        internal static QuestIndexController QuestIndex(Game game)
        {
            // Home is entered first, so the helper works from any starting screen that Game.Home
            // can leave.
            game.Home();
            Game.Find<Mypages.MypageView>().OnClickedQuestButton();
            // The controller appears before the quest list is filled, so the wait also requires
            // SelectQuestView to exist and report Initialized.
            game.WaitFor(() => Game.Find<QuestIndexController>() != null && Game.Find<SelectQuestView>() != null && Game.Find<SelectQuestView>().Initialized);
            return Game.Find<QuestIndexController>();
        }

        /// <summary>Quest list → first quest → first stage → deck → start; waits for the location choice.</summary>
        internal static QuestController StartStage(Game game)
        {
            var index = QuestIndex(game);
            Click(index, "_selectQuestView/_questListWindow/Viewport/Content/_itemPrefab(Clone)/_button");
            game.WaitFor(() => Game.Find<SelectStageView>() != null && Game.Find<SelectStageView>().Initialized);
            Game.Find<SelectStageView>().OnClickedSubmitButton();
            // The deck view exists before its stage label is set, so both conditions are awaited
            // before submitting.
            game.WaitFor(() => Game.Find<SelectDeckView>() != null && Game.Text(index, "_selectDeckView/_stageName") != "");
            // Submitting the deck starts the quest; the helper returns once the location choice is
            // shown.
            Game.Find<SelectDeckView>().OnClickedSubmitButton();
            game.WaitFor(() => Game.Find<QuestController>() != null && Shown<SelectLocationView>());
            return Game.Find<QuestController>();
        }

        /// <summary>
        /// Presses "_locationButtons" + button, so 1 gives "_locationButtons1", the classroom in
        /// the second test. It then submits, which plays one turn.
        /// </summary>
        internal static void GoTo(Game game, QuestController quest, int button)
        {
            // Counts the update_session requests sent so far, so the wait below can detect the one
            // this turn sends.
            var turns = game.Server.Requests.Count(r => r.Path == "quests/update_session");
            Click(quest, "SelectLocationView/_locationButtons" + button);
            Click(quest, "SelectLocationView/_submitButton");
            game.WaitFor(() => game.Server.Requests.Count(r => r.Path == "quests/update_session") > turns);
            // The talk text moving away from the location prompt shows that the turn's arrival
            // text has been loaded.
            game.WaitFor(() => Talk(quest, "SelectLocationView/_talkWindow") != "どこに行こうかな？");
        }

        /// <summary>Both turns in the classroom (an event each) of the first stage or the quest begun, then the last mission's encounter; the deck is filled to its five slots.</summary>
        internal static QuestController PlayToTheMission(Game game, QuestController quest = null)
        {
            // FillDeck changes the server's state in place, so it runs before StartStage picks the
            // deck.
            FillDeck(game);
            // A caller that has already started a quest passes it in, and the stage is not started
            // a second time.
            quest = quest ?? StartStage(game);
            for (var turn = 0; turn < 2; turn++)
            {
                GoTo(game, quest, 1);
                Click(quest, "SelectLocationView");
                game.WaitFor(() => Shown<CharacterEventView>());
                // After the first turn the tapping ends back at the location choice; after the
                // second it ends when the mission encounter appears.
                TapUntil(game, quest, "CharacterEventView/_screenClickTarget",
                    () => Shown<SelectLocationView>() || Game.Find<MissionEncounterAnimationController>() != null);
            }
            game.WaitFor(() => Game.Find<MissionEncounterAnimationController>() != null);
            return quest;
        }

        internal static void WinTheMission(Game game, QuestController quest = null)
        {
            // The steps run in order: reach the mission, close the encounter, execute, skip the
            // battle, wait for the result.
            PlayToTheMission(game, quest);
            CloseEncounter(game);
            Game.Find<BeforeMissionView>().OnClickedExecuteButton();
            game.WaitFor(() => Game.Find<MissionAnimationSubController>() != null);
            SkipBattle(game);
            game.WaitFor(() => Game.Find<QuestResultController>() != null);
        }

        /// <summary>A quest deck has five cards: copies of a card join the player's first deck until it has five.</summary>
        internal static void FillDeck(Game game)
        {
            // Copies the first master card and the first user card under new ids from 91 upward,
            // adding each id to the first deck until it holds five. A deck of two gets 91, 92 and
            // 93; a deck of five or more gets nothing.
            var state = game.Server.State;
            var cards = (List<object>)state.Master["cards"];
            var userCards = (List<object>)state.Player["user_cards"];
            var deckCards = (List<object>)state.PlayerRows("user_decks").First()["card_ids"];
            for (var id = 91; deckCards.Count < 5; id++)
            {
                // The copy constructor clones the row's entries, so setting the id does not change
                // card 0 itself.
                cards.Add(new Dictionary<string, object>((Dictionary<string, object>)cards[0]) { ["id"] = id });
                userCards.Add(new Dictionary<string, object>((Dictionary<string, object>)userCards[0]) { ["card_id"] = id });
                deckCards.Add(id);
            }
        }

        /// <summary>The encounter plays its intro, then waits in its loop for a tap on the screen.</summary>
        internal static void CloseEncounter(Game game)
        {
            // Relies on WaitFor calling the lambda again and again. Each call taps the encounter
            // while it exists, and the wait ends once it is gone.
            game.WaitFor(() =>
            {
                var encounter = Game.Find<MissionEncounterAnimationController>();
                if (encounter != null)
                {
                    encounter.OnClickedScreen();
                }
                return encounter == null;
            });
        }

        /// <summary>Taps the battle's skip button once a second until the battle is over.</summary>
        internal static void SkipBattle(Game game)
        {
            // Throttled by real time, which Time.timeScale does not affect. The first tap comes no
            // sooner than one second after the call.
            var next = Time.realtimeSinceStartup + 1f;
            game.WaitFor(() =>
            {
                var battle = Game.Find<MissionAnimationSubController>();
                if (battle != null && Time.realtimeSinceStartup >= next)
                {
                    next = Time.realtimeSinceStartup + 1f;
                    battle.OnClickedSkipButton();
                }
                // Ends when the battle controller is gone, whether the skip taps or the
                // animation's own end removed it.
                return battle == null;
            });
        }

        /// <summary>A view the controller holds (the result views are moved into its animation when shown).</summary>
        internal static T Field<T>(Component owner, string name)
        {
            // Looks up a non-public instance field on the owner's runtime type. GetField returns
            // null for an unknown name, and that null makes the call throw.
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        internal static bool Shown<T>() where T : MonoBehaviour
        {
            var view = Game.Find<T>();
            // isActiveAndEnabled requires both an active GameObject in the hierarchy and an
            // enabled component. Unity's null comparison also treats a destroyed view as not
            // shown.
            return view != null && view.isActiveAndEnabled;
        }

        /// <summary>The talk window's whole text (the window types it out letter by letter).</summary>
        internal static string Talk(Component root, string path)
        {
            // Finishing the window first places the whole line in _viewText; without this, a read
            // mid-typing would return a partial string.
            root.transform.Find(path).GetComponent<TalkWindow>().Finish();
            return Game.Text(root, path + "/_viewText");
        }

        internal static Dictionary<string, object> Session(Game game)
        {
            // Gives the dictionary itself, so a test sees later changes the server makes to it.
            return (Dictionary<string, object>)game.Server.State.Player["user_quest_session"];
        }

        internal static void Click(Component root, string path)
        {
            // Invoking onClick directly skips input handling and the Button's interactable check,
            // so it fires even when the button is disabled.
            root.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>Taps the button twice a second (as a player taps through texts) until the condition holds.</summary>
        internal static void TapUntil(Game game, Component root, string path, Func<bool> done)
        {
            // The condition is checked before any tap, so no extra tap lands once it holds. The
            // tap only fires when the target exists and is active in the hierarchy. The root's
            // Unity bool check treats a destroyed root as missing.
            var next = Time.realtimeSinceStartup + 0.5f;
            game.WaitFor(() =>
            {
                if (done())
                {
                    return true;
                }
                var target = root ? root.transform.Find(path) : null;
                if (Time.realtimeSinceStartup >= next && target != null && target.gameObject.activeInHierarchy)
                {
                    next = Time.realtimeSinceStartup + 0.5f;
                    target.GetComponent<Button>().onClick.Invoke();
                }
                // Rechecked after the tap, so a tap that completes the condition at once ends the
                // wait in the same poll.
                return done();
            });
        }
    }
}
