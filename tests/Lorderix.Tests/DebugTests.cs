/*
 * Drives the debug menu and the debug sample screens through a running Game and its in-process
 * server, then checks both the UI and the server's stored state. Each test runs its body through
 * Isolated.Run with a new Game that is disposed at the end. It reaches the title or home screen,
 * opens the menu with OpenMenu and presses buttons by calling their handlers directly. A request
 * answered by a dialog is finished with DialogMessage before the next step, because that helper
 * also closes the dialog. Server state comes back as dictionaries and lists of boxed values, so
 * numbers are cast or converted before they are compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorderix.Debugs;
using Lorderix.StorySamples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The debug menu of the System scene (samples, local data, reset, tutorial skip, add data) and the debug screens.</summary>
    public class DebugTests
    {
        /// <summary>The System scene's debug button pressed: its menu.</summary>
        static DebugView OpenMenu(Game game)
        {
            // Game.Find is static, so this presses the button of whatever System scene is showing;
            // the game is only needed for waiting.
            Game.Find<DebugButtonView>().OnClickDebugButton();
            // The menu appears on a later frame, so the view is polled for rather than read right
            // after the click.
            game.WaitFor(() => Game.Find<DebugView>() != null);
            return Game.Find<DebugView>();
        }

        /// <summary>Waits for the dialog that follows a debug request; its message, the dialog closed.</summary>
        static string DialogMessage(Game game)
        {
            // Reading the message before submitting matters, since the submitted dialog goes away.
            game.WaitFor(() => Game.Dialog() != null);
            var message = Game.Text(Game.Dialog(), "_message");
            Game.Dialog().OnClickedSubmitButton();
            // Waiting for the dialog to close keeps the next Game.Dialog() call in a test from
            // finding this one again.
            game.WaitFor(() => Game.Dialog() == null);
            return message;
        }

        /// <summary>
        /// Setting InputField.text writes the field's value directly, with no typing, so a later
        /// submit reads exactly this string.
        /// </summary>
        static void Type(Component view, string field, string text)
        {
            view.transform.Find(field).GetComponent<InputField>().text = text;
        }

        static List<int> Ids(Dictionary<string, object> player, string key)
        {
            // Id lists are stored as List<object>; Convert.ToInt32 turns each boxed number into an
            // int whatever numeric type it was stored as, so Assert.Contains can compare it with
            // an int.
            return ((List<object>)player[key]).Select(Convert.ToInt32).ToList();
        }

        [Fact]
        public void TheDebugMenuOpensOnTheTitleAndOnHome()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    var menu = OpenMenu(game);
                    // The story id field belongs to the add-data form, so its being active shows
                    // that the whole menu opened on the title screen.
                    Assert.True(menu.transform.Find("_storyId").gameObject.activeInHierarchy);
                    menu.OnClickCloseButton();
                    // After closing, Find no longer returns the view.
                    Assert.Null(Game.Find<DebugView>());

                    game.Home();
                    // Reopening from Home gives back the same view instance that was closed, not a
                    // new one.
                    Assert.Same(menu, OpenMenu(game));
                }
            });
        }

        [Fact]
        public void ASampleButtonOfTheMenuOpensThatSample()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    OpenMenu(game).OnClickLive2DButton();
                    game.WaitFor(() => Game.Find<Live2dSampleController>() != null);
                }
            });
        }

        [Fact]
        public void ClearingLocalDataMakesTheNextRequestANewAccount()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    // The last request sent while reaching the title carries the account id the
                    // client has been using.
                    var account = game.Server.Requests.Last().ClientId;
                    OpenMenu(game).OnClickClearLocalStrageButton();
                    // Counting requests first lets the test pick out the first request sent after
                    // local data was cleared, at index asked.
                    var asked = game.Server.Requests.Count;
                    Game.Find<Titles.TopView>().OnClickedStartButton();
                    game.WaitFor(() => game.Server.Requests.Count > asked);
                    var next = game.Server.Requests[asked];
                    // A different ClientId on that request shows the client no longer holds the
                    // old account.
                    Assert.NotEqual(account, next.ClientId);
                    Assert.True(next.Ck);
                }
            });
        }

        [Fact]
        public void AddDataGivesEachFilledFieldToThePlayerAndHomeShowsTheCredit()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    var menu = OpenMenu(game);
                    // State holds live references, so the assertions below see the server's
                    // changes without reading it again.
                    var state = game.Server.State;
                    Type(menu, "_storyId", "103");
                    Type(menu, "_daiaAmount", "100");
                    Type(menu, "_impressionPt", "5");
                    Type(menu, "_cardExpPt", "50");
                    Type(menu, "_gachaPt", "10");
                    Type(menu, "_gachaId", "1");
                    Type(menu, "_itemId", "2");
                    Type(menu, "_cardId", "8");
                    // The item and card exp totals are taken before submitting, so the assertions
                    // can check an increase rather than a fixed seed value.
                    var items = (int)state.PlayerRows("user_items").Single(i => (int)i["item_id"] == 2)["amount"];
                    var cardExpPt = (int)state.User["card_exp_pt"];
                    menu.GetComponent<DataChangeView>().OnClickSubmitButton();
                    Assert.Equal("付与しました", DialogMessage(game));

                    // The form holds one field per kind of grant, and each assertion checks one of
                    // them: story 103 unlocked, 50 card exp, a ticket for gacha 1, card 8, gacha
                    // pt, impression pt and one of item 2.
                    Assert.Contains(103, Ids(state.Player, "unlocked_story_ids"));
                    Assert.Equal(cardExpPt + 50, state.User["card_exp_pt"]);
                    Assert.Equal(1, state.PlayerRows("user_gacha_tickets").Single(t => (int)t["gacha_id"] == 1)["amount"]);
                    Assert.Contains(state.PlayerRows("user_cards"), c => (int)c["card_id"] == 8);
                    // gacha_pt and impression_pt are compared with fixed totals, so these lines
                    // depend on the seed's starting values plus the 10 and 5 typed above.
                    Assert.Equal(310, state.User["gacha_pt"]);
                    Assert.Equal(40, state.Player["impression_pt"]);
                    Assert.Equal(items + 1, state.PlayerRows("user_items").Single(i => (int)i["item_id"] == 2)["amount"]);
                    menu.OnClickCloseButton();
                    var home = game.Home();
                    // Home shows the 100 added to the seed credit: 250 + 100 = "350", the same
                    // numbers the reset test checks on the server.
                    Assert.Equal("350", Game.Text(home, "_mainView/_credit"));
                }
            });
        }

        [Fact]
        public void AddDataWithEveryFieldEmptyChangesNothing()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    // The player's whole state is serialized before and after, so any change
                    // caused by an empty submit would make the two strings differ.
                    var before = System.Text.Json.JsonSerializer.Serialize(game.Server.State.Player);
                    OpenMenu(game).GetComponent<DataChangeView>().OnClickSubmitButton();
                    // An empty form still gets the same dialog message as a filled one.
                    Assert.Equal("付与しました", DialogMessage(game));
                    Assert.Equal(before, System.Text.Json.JsonSerializer.Serialize(game.Server.State.Player));
                }
            });
        }

        [Fact]
        public void ResetPutsThePlayerBackToTheSeed()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    var menu = OpenMenu(game);
                    Type(menu, "_daiaAmount", "100");
                    Type(menu, "_cardId", "8");
                    menu.GetComponent<DataChangeView>().OnClickSubmitButton();
                    DialogMessage(game);
                    // 100 added to the seed's 250 credit gives 350.
                    Assert.Equal(350, game.Server.State.Player["credit"]);

                    menu.OnClickResetButton();
                    Assert.Equal("リセットしました", DialogMessage(game));
                    // Reset brings credit back to 250 and takes away card 8, which the seed does
                    // not have.
                    Assert.Equal(250, game.Server.State.Player["credit"]);
                    Assert.DoesNotContain(game.Server.State.PlayerRows("user_cards"), c => (int)c["card_id"] == 8);
                }
            });
        }

        [Fact]
        public void TutorialSkipFinishesThePlayersTutorialAndStartGoesHome()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // right after the title's tutorial reset: no favourite chosen yet
                    game.Title();
                    // The tutorial reset asks for confirmation first, so its dialog is submitted
                    // and waited out before the debug menu is opened.
                    Game.Find<TitleController>().OnClickedTutorialResetButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Dialog() == null);
                    OpenMenu(game).OnClickTutorialSkipButton();
                    Assert.Equal("チュートリアル終了しました", DialogMessage(game));
                    // The server's game_status and current_tutorial_id are set to 2 and 99, and
                    // the client's cached user no longer counts as in the tutorial, so the next
                    // start skips it.
                    Assert.Equal(2, game.Server.State.User["game_status"]);
                    Assert.Equal(99, game.Server.State.User["current_tutorial_id"]);
                    Assert.False(UserService.SharedInstance.User.GameStatus.IsTutorial());
                    game.Home();
                    // Going home after the skip leaves favourite character 1 set and exactly one
                    // character room, even though no favourite was chosen.
                    Assert.Equal(1, game.Server.State.Player["favorite_character_id"]);
                    Assert.Single(game.Server.State.PlayerRows("user_character_rooms"));
                }
            });
        }

        [Fact]
        public void AStoryFileFromTheStorySampleIsReadAndEndsBackInTheSample()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    OpenMenu(game).OnClickStoryButton();
                    // The story sample lists four entries once the server's debug/stories answer
                    // arrives.
                    game.WaitFor(() => UnityEngine.Object.FindObjectsOfType<StoryListItem>().Length == 4);
                    // Items are keyed by their label text, so a repeated label would make
                    // ToDictionary throw.
                    var items = UnityEngine.Object.FindObjectsOfType<StoryListItem>().ToDictionary(i => i.transform.Find("_text").GetComponent<Text>().text);
                    // Ordinal ordering keeps the expected order independent of culture.
                    Assert.Equal(new[] { "classroom.json", "council.json", "main", "sub" }, items.Keys.OrderBy(k => k, StringComparer.Ordinal));

                    items["council.json"].transform.Find("_button").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Find<StoryOpeningAnimationController>() != null);
                    // The request carries the file's path under "main", so a file listed at the
                    // top level is fetched by its folder-qualified path.
                    Assert.Contains(game.Server.Requests, r => r.Path == "debug/stories/get_story" && (string)r.Params["story_file_path"] == "main/council.json");
                    Game.Find<StoryOpeningAnimationController>().OnClickedScreen();
                    var view = Game.Find<StoryController>().transform.Find("_storyView").GetComponent<Stories.StoryView>();
                    view.OnClickedAutoButton();
                    // Auto mode plays the story through to its end, and the wait ends only when
                    // the story controller is gone and the sample is back with its four entries.
                    game.WaitFor(() => Game.Find<StoryController>() == null && Game.Find<StorySampleController>() != null
                        && UnityEngine.Object.FindObjectsOfType<StoryListItem>().Length == 4);
                    Assert.Equal(new[] { "確認用のお話です。", "ここまで読めたら成功！" }, view.TalkLogs.Select(l => l.message));
                    // debug/stories was requested exactly once, so returning to the sample did not
                    // fetch the list again.
                    Assert.Single(game.Server.Requests, r => r.Path == "debug/stories");
                }
            });
        }

        [Fact]
        public void TheUserChatSamplePostsATextAndAStamp()
        {
            Isolated.Run(() =>
            {
                // The Game is started on the chat sample screen instead of the title.
                using (var game = new Game("UserChatSampleController"))
                {
                    // The chats request must be seen first, so the post below goes to a chat
                    // window that is already loaded.
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "chats") && Game.Find<UserChatSampleController>() != null);
                    var chat = Game.Find<UserChatSampleController>();
                    var content = chat.transform.Find("_chatWindow").GetComponent<ScrollRect>().content;
                    chat.transform.Find("_inputField").GetComponent<InputField>().text = "こんにちは";
                    chat.OnClickedPostButton();
                    // The posted text becomes the first child of the chat list.
                    game.WaitFor(() => content.childCount == 1);
                    Assert.Contains("こんにちは", content.GetChild(0).GetComponent<Text>().text);

                    chat.OnClickedShowStampModalWindow();
                    var stamps = chat.transform.Find("_stampModal/_stampWindow").GetComponent<ScrollRect>().content;
                    // The stamp modal holds 60 stamps.
                    Assert.Equal(60, stamps.childCount);
                    stamps.GetChild(2).GetComponent<Button>().onClick.Invoke();
                    // A stamp post shows up as an image whose sprite is set only after it loads,
                    // so the wait covers both the new row and its sprite.
                    game.WaitFor(() => content.childCount == 2 && content.GetChild(1).GetComponent<Image>().sprite != null);
                    Assert.False(chat.transform.Find("_stampModal").gameObject.activeSelf);
                    var posted = game.Server.State.PlayerRows("chat_responses").Last();
                    // Choosing the third stamp stores an asset path as the message text, and the
                    // room id that was posted into is kept with it.
                    Assert.Equal("asset:images/cards/default/3.jpg.unity3d", posted["message"]);
                    Assert.Equal("room-10001-fuga", posted["room_id"]);
                }
            });
        }

        [Fact]
        public void TheTestControllersSubmitButtonLogs()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game("TestController"))
                {
                    game.WaitFor(() => Game.Find<TestController>() != null);
                    var screen = Game.Find<TestController>();
                    // Console output is redirected to a synchronized writer so the log can be read
                    // while other code writes to it; the original writer is kept to restore.
                    var console = Console.Out;
                    var log = new StringWriter();
                    Console.SetOut(TextWriter.Synchronized(log));
                    try
                    {
                        // Its buttons get their listeners once the screen appears.
                        screen.transform.Find("replaceBtn").GetComponent<Button>().onClick.Invoke();
                        // The submit button is pressed inside the polled condition, so clicks made
                        // before its listener exists are retried until one is logged.
                        game.WaitFor(() =>
                        {
                            screen.transform.Find("submitBtn").GetComponent<Button>().onClick.Invoke();
                            return log.ToString().Contains("submit()");
                        });
                    }
                    finally
                    {
                        // Console.Out is restored even when waiting fails, so later tests do not
                        // write into this log.
                        Console.SetOut(console);
                    }
                    Assert.Contains("submit()", log.ToString());
                }
            });
        }
    }
}
