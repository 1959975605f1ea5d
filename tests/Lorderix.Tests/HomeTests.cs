using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lorderix.API.Presents;
using Lorderix.Achievements;
using Lorderix.Infos;
using Lorderix.Presents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The home screen's news, present box and achievements.</summary>
    public class HomeTests
    {
        /// <summary>The live rows of a list, in order.</summary>
        static List<T> Rows<T>() where T : Component
        {
            // FindObjectsOfType gives no useful order, so rows are sorted by their index among
            // siblings; the null filter drops objects that compare equal to null, as destroyed
            // engine objects do.
            return UnityEngine.Object.FindObjectsOfType<T>().Where(r => r != null).OrderBy(r => r.transform.GetSiblingIndex()).ToList();
        }

        static void Click(Component row, string button)
        {
            // The child is found by name and its onClick listeners are invoked directly, with no
            // pointer input involved.
            row.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        static List<Dictionary<string, object>> Presents(Game game)
        {
            lock (game.Server.State)
            {
                return game.Server.State.PlayerRows("user_presents");
            }
        }

        static int Owned(Game game, string table, string key, int id)
        {
            lock (game.Server.State)
            {
                // Single throws unless exactly one row has that id. Card rows keep their quantity
                // under "count", and every other table uses "amount". For example, Owned(game,
                // "user_items", "item_id", 2) returns the amount of item 2.
                return Convert.ToInt32(game.Server.State.PlayerRows(table).Single(r => Convert.ToInt32(r[key]) == id)[table == "user_cards" ? "count" : "amount"]);
            }
        }

        static InfosController News(Game game)
        {
            game.Home().GetComponentInChildren<Mypages.MypageView>().OnClickedInformationButton();
            game.WaitFor(() => Rows<InfoTimelinesWindowItem>().Count > 0);
            return Game.Find<InfosController>();
        }

        static PresentController PresentBox(Game game)
        {
            game.Home().GetComponentInChildren<Mypages.MypageView>().OnClickedPresentButton();
            // Both conditions are needed: the controller can exist before the server's page has
            // filled any rows.
            game.WaitFor(() => Game.Find<PresentController>() != null && Rows<PresentListItem>().Count > 0);
            return Game.Find<PresentController>();
        }

        /// <summary>Waits for the "N presents received" dialog and closes it.</summary>
        static string Received(Game game)
        {
            // The dialog is read before its submit button is pressed, because pressing it closes
            // the dialog.
            game.WaitFor(() => Game.Dialog() != null);
            var message = Game.Text(Game.Dialog(), "_message");
            Game.Dialog().OnClickedSubmitButton();
            return message;
        }

        [Fact]
        public void NewsListsThePublishedInfosAndReadingOneMarksItRead()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var news = News(game);
                    var rows = Rows<InfoTimelinesWindowItem>();
                    // The newest info comes first, and only it still shows the new icon.
                    Assert.Equal(new[] { "新しいガチャのお知らせ", "サービス開始のお知らせ" }, rows.Select(r => Game.Text(r, "_title")));
                    Assert.Equal(new[] { true, false }, rows.Select(r => r.transform.Find("_newIcon").gameObject.activeSelf));

                    // Opening the first row shows info 2 in the web view, clears its new icon on
                    // the client at once, and then sends infos/read, after which the server lists
                    // 2 among the read ids.
                    Click(rows[0], "_button");
                    game.WaitFor(() => news.transform.Find("_timelinesWindow/_closeWebviewButton").gameObject.activeSelf);
                    Assert.EndsWith("/web/infos/2.html", news.transform.Find("_webView").GetComponent<UniWebView>().url);
                    Assert.Equal("新しいガチャのお知らせ", Game.Text(news, "_timelinesWindow/_title"));
                    Assert.False(rows[0].transform.Find("_newIcon").gameObject.activeSelf);
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "infos/read"));
                    lock (game.Server.State)
                    {
                        Assert.Contains(2, (List<object>)game.Server.State.Player["read_info_ids"]);
                    }

                    // Cancelling the web view returns to the list viewport; cancelling the
                    // controller closes the news and leaves home in place.
                    news.OnCanceledWebView();
                    Assert.True(news.transform.Find("_timelinesWindow/_viewport").gameObject.activeSelf);
                    news.OnCanceledInfoController();
                    game.WaitFor(() => Game.Find<InfosController>() == null);
                    Assert.NotNull(Game.Find<MypageController>());
                }
            });
        }

        [Fact]
        public void ALinkInANewsPageOpensOutside()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var news = News(game);
                    Click(Rows<InfoTimelinesWindowItem>()[1], "_button");
                    game.WaitFor(() => news.transform.Find("_timelinesWindow/_closeWebviewButton").gameObject.activeSelf);
                    string page;
                    using (var http = new System.Net.Http.HttpClient())
                    {
                        page = http.GetStringAsync(news.transform.Find("_webView").GetComponent<UniWebView>().url).Result;
                    }
                    var link = Regex.Match(page, "href=\"(message://open_url[^\"]*)\"").Groups[1].Value;

                    // The placeholders give the timeline's WebViewController a web view of its own; the link is tapped there.
                    var webView = news.transform.Find("_timelinesWindow/_webViewController").GetComponent<UniWebView>();
                    // Tapping that link must make the program open the outside address, which
                    // OpenedUrl captures from the log.
                    Assert.Equal("http://127.0.0.1/support", game.OpenedUrl(() => webView.TapLink(link)));
                }
            });
        }

        [Fact]
        public void PresentBoxPagesAndReceivingOneMovesItIntoTheItems()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var box = PresentBox(game);
                    // Page one of three shows two rows; the last page holds one, so five presents
                    // are pending in all.
                    Assert.Equal("1/3", Game.Text(box, "_pageText"));
                    var rows = Rows<PresentListItem>();
                    Assert.Equal(new[] { "スタミナドリンク", "BPキャンディ" }, rows.Select(r => Game.Text(r, "_name")));
                    Assert.Equal("3個", Game.Text(rows[1], "_amount"));

                    box.transform.Find("_listWindow").GetComponent<PresentListWindow>().OnClickedLastButton();
                    game.WaitFor(() => Game.Text(box, "_pageText") == "3/3" && Rows<PresentListItem>().Count == 1);
                    Assert.Equal("はじめましてプレゼント", Game.Text(Rows<PresentListItem>().Single(), "_message"));
                    box.transform.Find("_listWindow").GetComponent<PresentListWindow>().OnClickedFirstButton();
                    game.WaitFor(() => Game.Text(box, "_pageText") == "1/3" && Rows<PresentListItem>().Count == 2);

                    // The second row on page one is worth three of item 2, so the owned amount
                    // must rise by exactly 3 and present-0004 must leave the server's list.
                    var before = Owned(game, "user_items", "item_id", 2);
                    Click(Rows<PresentListItem>()[1], "_receiveButton");
                    Assert.Equal("1件のプレゼントを受け取りました", Received(game));
                    Assert.Equal(before + 3, Owned(game, "user_items", "item_id", 2));
                    Assert.DoesNotContain(Presents(game), p => (string)p["id"] == "present-0004");
                    // With four presents left the box shrinks to two pages, and the card from page
                    // two moves up to fill the gap.
                    game.WaitFor(() => Game.Text(box, "_pageText") == "1/2");
                    game.WaitFor(() => Rows<PresentListItem>().Select(r => Game.Text(r, "_name")).SequenceEqual(new[] { "スタミナドリンク", "制服 星野 ミナ" }));
                }
            });
        }

        [Fact]
        public void ReceivingACardShowsItsModificationThenTheReceipt()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var box = PresentBox(game);
                    // Page two holds two rows, and its first is the card present.
                    box.transform.Find("_listWindow").GetComponent<PresentListWindow>().OnClickedNextButton();
                    game.WaitFor(() => Game.Text(box, "_pageText") == "2/3" && Rows<PresentListItem>().Count == 2);
                    var card = Rows<PresentListItem>().First();
                    Assert.Equal("制服 星野 ミナ", Game.Text(card, "_name"));

                    Click(card, "_receiveButton");
                    // Receiving a card shows its modification animation first, with one item going
                    // from count 1 to 2, while the server's count for card 3 already reads 3.
                    game.WaitFor(() => Game.Find<CardModificationAnimationSubController>() != null && Rows<CardModificationAnimationScenes.CardModificationItem>().Count == 1);
                    var item = Rows<CardModificationAnimationScenes.CardModificationItem>().Single();
                    Assert.Equal("制服", Game.Text(item, "_nickName"));
                    Assert.Equal("1", Game.Text(item, "_prevCount"));
                    Assert.Equal("2", Game.Text(item, "_newCount"));
                    Assert.Equal(3, Owned(game, "user_cards", "card_id", 3));

                    // The receipt dialog appears only after the animation's back button is
                    // pressed, and the animation is gone by then.
                    Game.Find<CardModificationAnimationSubController>().OnClickedBackButton();
                    Assert.Equal("1件のプレゼントを受け取りました", Received(game));
                    Assert.Null(Game.Find<CardModificationAnimationSubController>());
                }
            });
        }

        [Fact]
        public void ReceiveAllTakesThePageIntoItemsAndCredit()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var box = PresentBox(game);
                    // Going to the last page and then back one reaches page two through the Last
                    // and Prev buttons, and the credit is noted before anything is received.
                    box.transform.Find("_listWindow").GetComponent<PresentListWindow>().OnClickedLastButton();
                    game.WaitFor(() => Game.Text(box, "_pageText") == "3/3");
                    box.transform.Find("_listWindow").GetComponent<PresentListWindow>().OnClickedPrevButton();
                    game.WaitFor(() => Game.Text(box, "_pageText") == "2/3" && Rows<PresentListItem>().Count == 2);
                    int credit;
                    lock (game.Server.State)
                    {
                        credit = Convert.ToInt32(game.Server.State.Player["credit"]);
                    }

                    // Receive-all takes the two presents on the current page. One of them is a
                    // card, so its animation must be dismissed before the dialog shows.
                    box.OnClickedReceiveButton();
                    game.WaitFor(() => Game.Find<CardModificationAnimationSubController>() != null);
                    Game.Find<CardModificationAnimationSubController>().OnClickedBackButton();
                    Assert.Equal("2件のプレゼントを受け取りました", Received(game));
                    // Five minus two leaves three presents on the server, and the client's credit
                    // must be the noted value plus 50. The box then shows two pages, with one row
                    // on the second.
                    Assert.Equal(3, Presents(game).Count);
                    Assert.Equal(credit + 50, UserService.SharedInstance.Credit);
                    game.WaitFor(() => Game.Text(box, "_pageText") == "2/2" && Rows<PresentListItem>().Count == 1);
                    Assert.Equal("はじめましてプレゼント", Game.Text(Rows<PresentListItem>().Single(), "_message"));
                }
            });
        }

        [Fact]
        public void AchievementsShowProgressAndANewlyClearedOneSendsItsRewardToTheBox()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // Opening achievements shows a dialog for the one newly cleared achievement
                    // alongside the list. The dialog is left open while the view's buttons are
                    // pressed directly.
                    game.Home().GetComponentInChildren<Mypages.MypageView>().OnClickedAchievementButton();
                    game.WaitFor(() => Game.Dialog() != null && Rows<AchievementListItem>().Count > 0);
                    Assert.Equal("課題を1つ達成しました！", Game.Text(Game.Dialog(), "_message"));
                    var view = Game.Find<AchievementListView>();
                    Assert.Equal("2/6", Game.Text(view, "_totalCount"));
                    var rows = Rows<AchievementListItem>();
                    Assert.Equal(6, rows.Count);
                    Assert.Equal("60%", Game.Text(rows[2], "_rateValue"));
                    Assert.Equal("ガチャチケット × 1", Game.Text(rows[1], "_reward"));
                    // The cleared achievement's reward goes to the present box, and the server
                    // empties its list of achievements waiting to be unlocked.
                    Assert.Contains(Presents(game), p => (string)p["message"] == "課題「レベル10到達」達成報酬");
                    lock (game.Server.State)
                    {
                        Assert.Empty((List<object>)game.Server.State.Player["unlockable_achievement_ids"]);
                    }

                    // The filters split the six rows into four not achieved and two achieved.
                    view.OnClickedNotAchievedButton();
                    game.WaitFor(() => Rows<AchievementListItem>().Count == 4);
                    view.OnClickedAchievedButton();
                    game.WaitFor(() => Rows<AchievementListItem>().Count == 2);
                    Assert.Equal("レベル10到達", Game.Text(Rows<AchievementListItem>()[0], "_achievementName"));
                }
            });
        }

        [Fact]
        public void ReadingASecondInfoClearsTheNewsAchievement()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var news = News(game);
                    Click(Rows<InfoTimelinesWindowItem>()[0], "_button");
                    // The infos/read request for info 2 makes achievement 5 unlockable on the
                    // server.
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "infos/read"));
                    lock (game.Server.State)
                    {
                        Assert.Contains(5, ((List<object>)game.Server.State.Player["unlockable_achievement_ids"]).Select(Convert.ToInt32));
                    }

                    // Reading an info already read sends nothing.
                    Click(Rows<InfoTimelinesWindowItem>()[1], "_button");
                    // Info 1 is already read, so after its page loads the engine runs a little
                    // longer to let any late request arrive; only the first infos/read may be
                    // recorded.
                    game.WaitFor(() => news.transform.Find("_webView").GetComponent<UniWebView>().url.EndsWith("/1.html"));
                    EngineHost.RunFor(1);
                    Assert.Single(game.Server.Requests, r => r.Path == "infos/read");
                }
            });
        }
    }
}
