/*
 * Exercises drawing, lineups, purchases and stamina healing from the home screen against the
 * in-process server, whose state the tests edit before acting. PoolOf rewrites the premium gacha's
 * rate map so a draw can only return one chosen card, and Draw walks a draw from its button
 * through the confirmation dialog and the animation to the result screen. Assertions then compare
 * the server's rows, the client's UserService values and the text on screen, since the tests check
 * that a draw or purchase updates all three. BuyFirstCoin is the shop path shared by the two
 * purchase tests, which differ only in whether PurchasePlugin.TestPaid is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>From the home screen: the gacha list, a draw with its animation and result, a story it unlocks, the shop, healing ST.</summary>
    public class GachaTests
    {
        /// <summary>Home → Gacha: the screen with its panels.</summary>
        static GachaController OpenGacha(Game game)
        {
            // Waiting for a panel and for the home controller to go away ensures the gacha screen
            // has fully replaced home before the controller is returned.
            game.Home().GetComponentInChildren<Mypages.MypageView>().OnClickedGachaButton();
            game.WaitFor(() => Game.Find<Gachas.GachaPanel>() != null && Game.Find<MypageController>() == null);
            return Game.Find<GachaController>();
        }

        /// <summary>The premium gacha's pool holds only this card.</summary>
        static void PoolOf(Game game, int cardId)
        {
            // A rate map with one card id (as a string key) and weight 1 makes every premium draw
            // return that card; the edit goes into the server's master rows, so it has to be made
            // before a draw is sent.
            game.Server.State.MasterRows("gachas").First(g => (int)g["id"] == 1)["card_id_rate_map"] = new Dictionary<string, object> { { cardId.ToString(), 1 } };
        }

        /// <summary>Presses a draw button of the first panel, says yes, and taps through the animation to the result.</summary>
        static void Draw(Game game, string button, int panel = 0)
        {
            // panel picks a child of _panelRoot by index, so callers pass 1 for the point gacha
            // and 2 for the ticket gacha.
            Game.Find<GachaController>().transform.Find("_panelRoot").GetChild(panel).Find(button).GetComponent<Button>().onClick.Invoke();
            game.WaitFor(() => Game.Dialog() != null);
            Game.Dialog().OnClickedSubmitButton();
            game.WaitFor(() => Game.Find<GachaAnimationController>() != null);
            // The animation needs taps to advance, so each poll taps it while it exists; the loop
            // ends only once both the result screen and its card view are up.
            game.WaitFor(() =>
            {
                var animation = Game.Find<GachaAnimationController>();
                if (animation != null)
                {
                    animation.OnClicked();
                }
                return Game.Find<GachaResultController>() != null && Game.Find<CardModificationView>() != null;
            });
        }

        static Dictionary<string, object> UserCard(Game game, int cardId)
        {
            // Returns null when the player holds no copy of the card, which the tests use to check
            // that no held card was added.
            return game.Server.State.PlayerRows("user_cards").FirstOrDefault(c => (int)c["card_id"] == cardId);
        }

        [Fact]
        public void GachaListsEachGachaWithWhatADrawCosts()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenGacha(game);
                    var tabs = Object.FindObjectsOfType<Gachas.GachaPanelTab>().Select(t => Game.Text(t, "_tabTitle")).ToList();
                    // Tab titles are sorted before comparing, so their order on screen does not
                    // matter.
                    Assert.Equal(new[] { "プレミアム", "ポイント" }, tabs.OrderBy(t => t));
                    var panel = Game.Find<GachaController>().transform.Find("_panelRoot").GetChild(0);
                    Assert.Equal("プレミアムガチャ", Game.Text(panel, "_gachaName"));
                    // One premium draw costs 30, and the credit shown is the server's credit with
                    // the count unit added.
                    Assert.Equal("30個", Game.Text(panel, "_singleExecuteButton/_cost"));
                    Assert.Equal(game.Server.State.Player["credit"] + "個", Game.Text(panel, "_creditAmount"));
                }
            });
        }

        [Fact]
        public void TheLineupListsThePoolByRarityWithThePickup()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenGacha(game);
                    Game.Find<GachaController>().transform.Find("_panelRoot").GetChild(0).Find("_cardsButton").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Find<Gachas.CardItem>() != null);
                    var view = Game.Find<Gachas.CardsView>();
                    Assert.Equal("プレミアムガチャ", Game.Text(view, "_title"));
                    // The lineup has four rarity tabs, and on the first tab only one card row is
                    // active: the pickup card at 10.00%.
                    Assert.Equal(4, Object.FindObjectsOfType<Gachas.RarityTab>().Length);
                    var sr = Object.FindObjectsOfType<Gachas.CardItem>().Single(i => i.gameObject.activeSelf);
                    Assert.Equal("[夏祭りの夜]水瀬 リコ", Game.Text(sr, "_cardName"));
                    Assert.True(sr.transform.Find("_pickupObject").gameObject.activeSelf);
                    var rate = Game.Find<Gachas.RarityItem>();
                    Assert.Equal("提供割合：10.00%", Game.Text(rate, "_percent"));

                    // Switching to the N tab loads another page through gachas/get_ball_cards_page
                    // and reuses the same row, which now shows a card with no pickup mark and a
                    // 40.00% rate.
                    Object.FindObjectsOfType<Gachas.RarityTab>().Single(t => t.RareType == Cards.RareType.N).transform.Find("_tab").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "gachas/get_ball_cards_page") && Game.Text(sr, "_cardName") == "[制服]星野 ミナ");
                    Assert.False(sr.transform.Find("_pickupObject").gameObject.activeSelf);
                    Assert.Equal("提供割合：40.00%", Game.Text(rate, "_percent"));
                }
            });
        }

        [Fact]
        public void ADrawChargesTheCostPlaysTheAnimationAndShowsTheCardAndBonus()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenGacha(game);
                    // the album keeps card 4, its limit broken by copies up to the cap (4)
                    var kept = game.Server.State.PlayerRows("stored_user_cards").Single(c => (int)c["card_id"] == 4);
                    // Five copies are already kept, and the kept row's max level is noted so the
                    // draw can be checked not to raise it.
                    kept["count"] = 5;
                    var maxLevel = kept["current_max_level"];
                    PoolOf(game, 4);
                    var credit = (int)game.Server.State.Player["credit"];
                    var drinks = (int)game.Server.State.PlayerRows("user_items").First(i => (int)i["item_id"] == 1)["amount"];
                    Draw(game, "_singleExecuteButton");

                    // 30 credit is taken from the server, and the client's cached credit matches.
                    Assert.Equal(credit - 30, (int)game.Server.State.Player["credit"]);
                    // the copy joins the kept card: not new, no second card, no break past the cap
                    Assert.Equal(6, (int)kept["count"]);
                    Assert.Equal(maxLevel, kept["current_max_level"]);
                    Assert.Null(UserCard(game, 4));
                    var result = Game.Find<Gachas.CardResultItem>();
                    // The limit-break count shown stops at the cap, 4, even though six copies are
                    // now kept.
                    Assert.Equal("×4", Game.Text(result, "_limitBreakCount"));
                    Assert.False(result.transform.Find("_newIcon").gameObject.activeSelf);
                    Assert.Equal(credit - 30, UserService.SharedInstance.Credit);

                    Game.Find<CardModificationView>().OnClickedCloseButton();
                    game.WaitFor(() => Game.Find<GachaBonusResultView>() != null && Game.Find<CardModificationView>() == null);
                    // Closing the card view leads on to the bonus result, and the bonus adds one
                    // of item 1.
                    Assert.Equal(drinks + 1, (int)game.Server.State.PlayerRows("user_items").First(i => (int)i["item_id"] == 1)["amount"]);

                    // a card the album records but the player no longer holds (seed card 8) is not new either
                    Game.Find<GachaResultController>().OnClickedSwitchGachaTop();
                    game.WaitFor(() => Game.Find<Gachas.GachaPanel>() != null && Game.Find<GachaResultController>() == null);
                    PoolOf(game, 8);
                    Draw(game, "_singleExecuteButton");
                    Assert.False(Game.Find<Gachas.CardResultItem>().transform.Find("_newIcon").gameObject.activeSelf);
                }
            });
        }

        [Fact]
        public void ANewCardUnlocksItsStoryAndTheNoticeShowsIt()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenGacha(game);
                    // The first card with a story to unlock is used, and the story is found in the
                    // master rows by that id.
                    var card = game.Server.State.MasterRows("cards").First(c => (int)c["unlock_story_id"] != 0);
                    var story = game.Server.State.MasterRows("stories").Single(s => s["id"].Equals(card["unlock_story_id"]));
                    // a player who has never had the card (the seed keeps it in the album)
                    ((List<object>)game.Server.State.Player["stored_user_cards"]).Clear();
                    ((List<object>)game.Server.State.Player["user_albums"]).RemoveAll(a => ((Dictionary<string, object>)a)["card_id"].Equals(card["id"]));
                    // The card is in the pool, and the player neither holds it nor has it kept or
                    // recorded in the album, so the draw must count as a first copy.
                    PoolOf(game, (int)card["id"]);
                    Assert.Null(UserCard(game, (int)card["id"]));
                    Draw(game, "_singleExecuteButton");

                    // A first copy is added as a held card with count 1.
                    Assert.Equal(1, (int)UserCard(game, (int)card["id"])["count"]);
                    Assert.True(Game.Find<Gachas.CardResultItem>().transform.Find("_newIcon").gameObject.activeSelf);
                    Game.Find<CardModificationView>().OnClickedCloseButton();
                    game.WaitFor(() => Game.Find<Stories.UnlockedStoryView>() != null);
                    // The notice shows title and sub-title joined by two spaces, and only the
                    // single-story view opens, not the list or the read choice.
                    Assert.Equal(story["title"] + "  " + story["sub_title"], Game.Text(Game.Find<Stories.UnlockedStoryView>(), "_storyName"));
                    Assert.Null(Game.Find<Stories.UnlockedStoriesView>());
                    Assert.Null(Game.Find<Stories.UnlockedStorySelectReadView>());
                    Assert.Contains(story["id"], (List<object>)game.Server.State.Player["unlocked_story_ids"]);

                    Game.Find<UnlockedStoryController>().OnClickedBackButton();
                    // Leaving the notice goes on to the bonus result, just as a draw without an
                    // unlocked story does.
                    game.WaitFor(() => Game.Find<UnlockedStoryController>() == null && Game.Find<GachaBonusResultView>() != null);
                }
            });
        }

        [Fact]
        public void ATicketOnlyGachaIsDrawnWithItsTicket()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    ((List<object>)game.Server.State.Player["user_gacha_tickets"]).Add(new Dictionary<string, object> { { "user_id", game.Server.State.User["id"] }, { "gacha_id", 3 }, { "amount", 1 } });
                    OpenGacha(game).transform.Find("_ticketTabRoot").GetChild(0).GetComponent<Button>().onClick.Invoke();
                    // the chosen row shows its title once, on its selected background
                    var item = Object.FindObjectOfType<Gachas.TicketGachaItem>();
                    Assert.Equal("チケットガチャ", Game.Text(item, "_selectedBackGround/_selectedTitle"));
                    Assert.False(item.transform.Find("_backGround").gameObject.activeSelf);

                    // The ticket gacha is the third panel, index 2.
                    Draw(game, "_singleExecuteButton", 2);
                    // Drawing uses up the single ticket, leaving 0 on the server and "0枚" on the
                    // result screen.
                    Assert.Equal(0, game.Server.State.PlayerRows("user_gacha_tickets").Single()["amount"]);
                    Assert.Equal("0枚", Game.Text(Game.Find<GachaResultController>(), "_ticketOrPtAmountText"));
                }
            });
        }

        [Fact]
        public void APointGachaDrawIsPaidWithGachaPt()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenGacha(game);
                    var panel = Game.Find<GachaController>().transform.Find("_panelRoot").GetChild(1);
                    Assert.Equal("ポイントガチャ", Game.Text(panel, "_gachaName"));
                    // The point gacha offers no multi draw.
                    Assert.False(panel.transform.Find("_multiExecuteButton").gameObject.activeSelf);
                    var credit = (int)game.Server.State.Player["credit"];
                    Draw(game, "_singleExecuteButton", 1);

                    // The draw is paid in gacha pt, leaving 200, while credit stays as it was.
                    Assert.Equal(200, (int)game.Server.State.User["gacha_pt"]);
                    Assert.Equal(credit, (int)game.Server.State.Player["credit"]);
                    Assert.Equal("200pt", Game.Text(Game.Find<GachaResultController>(), "_ticketOrPtAmountText"));
                }
            });
        }

        /// <summary>Home → Shop, the age asked is over twenty, then the first coin's button.</summary>
        static void BuyFirstCoin(Game game)
        {
            game.Home().GetComponentInChildren<Mypages.MypageView>().OnClickedShopButton();
            game.WaitFor(() => Game.Find<Purchases.VerifyAgeView>() != null);
            // The age check is answered with its over-twenty button before the coin list loads.
            Game.Find<Purchases.VerifyAgeView>().O20Button.onClick.Invoke();
            game.WaitFor(() => Game.Find<Purchases.CoinListItem>() != null);
            Assert.Equal("ダイヤ 50個", Game.Find<Purchases.CoinListItem>().Name.text);
            Game.Find<Purchases.CoinListItem>().PurchaseButton.onClick.Invoke();
            // Both purchase outcomes end in a dialog, so the helper stops there and leaves the
            // dialog open for the caller to read.
            game.WaitFor(() => Game.Dialog() != null);
        }

        [Fact]
        public void AnUnpaidPurchaseIsReportedAsFailedAndCreditsNothing()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var credit = (int)game.Server.State.Player["credit"];
                    BuyFirstCoin(game);
                    Assert.Equal("課金失敗", Game.Text(Game.Dialog(), "_caption"));
                    var failure = game.Server.State.PlayerRows("purchase_failures").Single();
                    // Without TestPaid the purchase is recorded as a failure whose canceled field
                    // is the string "1", and credit is unchanged.
                    Assert.Equal("1", failure["canceled"]);
                    Assert.Equal(credit, (int)game.Server.State.Player["credit"]);
                }
            });
        }

        [Fact]
        public void APaidPurchaseSendsTheReceiptAndCreditsTheCoin()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // With TestPaid set, the purchase completes and its receipt naming the coin is
                    // sent to purchase/finish.
                    PurchasePlugin.TestPaid = true;
                    var credit = (int)game.Server.State.Player["credit"];
                    BuyFirstCoin(game);
                    Assert.Equal("購入完了", Game.Text(Game.Dialog(), "_caption"));
                    // The 50 coins bought are added on both the server and the client.
                    Assert.Equal(credit + 50, (int)game.Server.State.Player["credit"]);
                    Assert.Equal(credit + 50, UserService.SharedInstance.Credit);
                    Assert.Equal(1, (int)game.Server.State.PlayerRows("purchase_histories").Single()["content_id"]);
                    Assert.Contains(game.Server.Requests, r => r.Path == "purchase/finish" && ((string)r.Params["receipt"]).Contains("coin_050"));
                }
            });
        }

        [Fact]
        public void AnStHealItemUsedFromHomeRefillsStAndIsConsumed()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Server.State.User["st"] = 10;
                    // The stamina timestamp is set to now so the stored 10 is treated as current.
                    game.Server.State.User["st_updated_at"] = System.DateTime.Now.ToString(GameServer.State.DateFormat);
                    var view = game.Home().GetComponentInChildren<Mypages.MypageView>();
                    view.OnClickedHealButton();
                    // The heal menu is opened first, then its ST option, and only then does the
                    // item list load.
                    view.OnClickedHealStButton();
                    game.WaitFor(() => Game.Find<ItemUses.ItemUseListItem>() != null);
                    var row = Game.Find<ItemUses.ItemUseListItem>();
                    Assert.Equal("スタミナドリンク", Game.Text(row, "_name"));
                    row.transform.Find("_useButton").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    // The use is confirmed, and the wait ends on the dialog whose caption marks
                    // the end, not on the confirmation dialog.
                    game.WaitFor(() => Game.Dialog() != null && Game.Text(Game.Dialog(), "_caption") == "完了");

                    // One drink turns 10 ST into 60, the item's amount left is 2, and the client's
                    // user is updated to 60 too.
                    Assert.Equal(60, (int)game.Server.State.User["st"]);
                    Assert.Equal(2, (int)game.Server.State.PlayerRows("user_items").First(i => (int)i["item_id"] == 1)["amount"]);
                    Assert.Equal(60, UserService.SharedInstance.User.St);
                }
            });
        }

        [Fact]
        public void ATenDrawThePlayerCannotPayOffersTheShop()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenGacha(game);
                    var panel = Game.Find<GachaController>().transform.Find("_panelRoot").GetChild(0);
                    // A ten-draw costs 300, and with the player unable to pay, confirming it opens
                    // the shop without sending gachas/execute.
                    Assert.Equal("300個", Game.Text(panel, "_multiExecuteButton/_cost"));
                    panel.Find("_multiExecuteButton").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<PurchaseController>() != null);
                    Assert.DoesNotContain(game.Server.Requests, r => r.Path == "gachas/execute");
                }
            });
        }
    }
}
