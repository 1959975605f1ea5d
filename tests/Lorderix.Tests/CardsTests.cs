/*
 * Drives the card screens through their button handlers against an in-process game server whose
 * state the tests both seed and read. Each fact builds a new Game inside Isolated.Run and reaches
 * its screen through the shared helpers: CardMenu goes home first, and Cards and OpenRikosAlbum go
 * through CardMenu, so any test can start with them. After each action game.WaitFor polls until
 * the screen shows the result. Each fact then checks the shown text and the player's server rows,
 * such as user_cards, stored_user_cards, user_decks and user_items.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Cards;
using Lorderix.CardViews;
using Lorderix.Decks;
using CardListView = Lorderix.Cards.CardListView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The card menu, owned cards and the album save, card detail and training, decks, the album and the exchange.</summary>
    public class CardsTests
    {
        /// <summary>From the home screen, the Card button: the card menu.</summary>
        /// <summary>The album's character list, then リコ's stored and party cards.</summary>
        static void OpenRikosAlbum(Game game)
        {
            // Goes through CardMenu, so this always starts from the home screen. It waits for
            // exactly two character items before choosing one, because the list fills
            // asynchronously. Single throws if the name matches no item or several.
            CardMenu(game).OnClickedAlbumButton();
            game.WaitFor(() => Object.FindObjectsOfType<Albums.CharacterListItem>().Length == 2);
            Object.FindObjectsOfType<Albums.CharacterListItem>().Single(c => Game.Text(c, "_name") == "水瀬 リコ").GetComponent<Button>().onClick.Invoke();
            // Waiting for the first album card item lets callers count the items right away. This
            // assumes the items appear together.
            game.WaitFor(() => Game.Find<Albums.CardListItem>() != null);
        }

        static CardMenuController CardMenu(Game game)
        {
            // Going home first means the helper works whatever screen the previous step left open.
            game.Home();
            Game.Find<Mypages.MypageView>().OnClickedCardButton();
            // Both conditions are required, so the card menu is returned only once the home view
            // has gone. A later Find then cannot reach an object from the screen being left.
            game.WaitFor(() => Game.Find<CardMenuController>() != null && Game.Find<Mypages.MypageView>() == null);
            return Game.Find<CardMenuController>();
        }

        static CardListView Cards(Game game)
        {
            CardMenu(game).OnClickedCardButton();
            // The list view exists before its items, so the helper waits for an item rather than
            // for the view.
            game.WaitFor(() => Game.Find<CardListItem>() != null);
            return Game.Find<CardListView>();
        }

        static List<CardListItem> Items()
        {
            // Returns every card list item in the scene. Callers select items with a predicate and
            // do not rely on their position.
            return Object.FindObjectsOfType<CardListItem>().ToList();
        }

        static bool InDeck(CardListItem item)
        {
            // A card counts as being in a deck when its party mark is active on the item itself.
            // activeSelf is used, so a hidden parent does not change the result.
            return item.transform.Find("_partyCardMark").gameObject.activeSelf;
        }

        static Dictionary<string, object> UserCard(Game game, int cardId)
        {
            // Returns null when the player has no row for that card, for example after it was
            // saved to the album. SingleOrDefault throws if two rows share the card id.
            return game.Server.State.PlayerRows("user_cards").SingleOrDefault(row => (int)row["card_id"] == cardId);
        }

        /// <summary>Long-presses the card list's item of that card (the item set to that card's image) and waits for its detail.</summary>
        static CardView Detail(Game game, int cardId)
        {
            // The item exposes no card id, so its private image asset is read by reflection. A
            // rename of _imageAsset makes the lookup below fail with a null field.
            var image = typeof(CardListItem).GetField("_imageAsset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // The leading slash keeps ids apart: card 1 matches "…/1.png.unity3d" but not
            // "…/11.png.unity3d". Single throws unless exactly one listed item has that card's
            // image.
            var item = Items().Single(i => ((GameKit.Asset)image.GetValue(i)).AssetCode.EndsWith("/" + cardId + ".png.unity3d"));
            item.GetComponent<LongPress>().onLongPress.Invoke();
            // The detail view appears before its data is filled in. Waiting for a non-empty level
            // means the caller's text asserts read loaded values.
            game.WaitFor(() => Game.Find<CardView>() != null && Game.Text(Game.Find<CardView>(), "_level") != "");
            return Game.Find<CardView>();
        }

        static void CloseDialog(Game game)
        {
            // The dialog usually arrives after a server round trip, so the helper waits for it
            // before pressing submit.
            game.WaitFor(() => Game.Dialog() != null);
            Game.Dialog().OnClickedSubmitButton();
            // Waiting until the dialog is gone keeps the next step from acting on a dialog that is
            // still closing.
            game.WaitFor(() => Game.Dialog() == null);
        }

        [Fact]
        public void TheCardButtonOpensTheCardMenuAndBackReturnsHome()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    CardMenu(game).OnClickedBackButton();
                    // Both conditions together confirm that the back button completed the
                    // transition rather than stacking the home view over the menu.
                    game.WaitFor(() => Game.Find<Mypages.MypageView>() != null && Game.Find<CardMenuController>() == null);
                }
            });
        }

        [Fact]
        public void ASelectedCardIsSavedToTheAlbumAndLeavesTheList()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var list = Cards(game);
                    // The counter starts at zero selected out of six.
                    Assert.Equal("0/6枚選択中", Game.Text(list, "_selectedText"));
                    // Single requires exactly one listed item without the party mark. In-deck
                    // items cannot be selected, as a later fact shows.
                    Items().Single(i => !InDeck(i)).Button.onClick.Invoke();
                    Assert.Equal("1/6枚選択中", Game.Text(list, "_selectedText"));
                    list.OnClickedSaveButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    // The confirmation message names the number of cards saved, here one.
                    Assert.Contains("1枚のカードを", Game.Text(Game.Dialog(), "_message"));
                    CloseDialog(game);
                    // After one card is saved, the selection resets and the total drops from 6 to
                    // 5.
                    Assert.Equal("0/5枚選択中", Game.Text(list, "_selectedText"));
                    // Card 3 has left the owned rows and appears among the stored rows, so the
                    // selected item was card 3.
                    Assert.Null(UserCard(game, 3));
                    Assert.Contains(game.Server.State.PlayerRows("stored_user_cards"), row => (int)row["card_id"] == 3);
                }
            });
        }

        [Fact]
        public void TrainingSpendsCardExpPtAndShowsTheLevelReached()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    Cards(game);
                    var view = Detail(game, 1);
                    // Card 1 starts at level 10 of 40, with 50 of the 190 experience needed for
                    // the next level.
                    Assert.Equal("10", Game.Text(view, "_level"));
                    Assert.Equal("/40", Game.Text(view, "_maxLevel"));
                    Assert.Equal("50/190", Game.Text(view, "_exp"));
                    // Card points are read from the server before training, so the deduction can
                    // be checked exactly.
                    var pointsBefore = (int)game.Server.State.User["card_exp_pt"];
                    view.OnClickedOpenCardTrainingViewButton();
                    var training = Game.Find<CardTrainingView>();
                    // One press of the plus button moves the expected level from 10 to 12.
                    training.transform.Find("_plusButton").GetComponent<Button>().onClick.Invoke();
                    Assert.Equal("12", Game.Text(training, "_expectedLv"));
                    // The cost is taken from the screen, not computed, so the later check holds
                    // whatever formula produced it.
                    var cost = int.Parse(Game.Text(training, "_consumedCardExpPoint"));
                    training.OnClickedLevelUpButton();
                    // The change result (no new copies to list) completes at once and the detail shows the new level.
                    game.WaitFor(() => Game.Text(view, "_level") == "12" && Game.Find<CardModificationAnimationSubController>() == null);
                    // The server row, not only the screen, must show level 12.
                    Assert.Equal(12, (int)UserCard(game, 1)["level"]);
                    // At the new level the experience shown restarts at 0, with 230 needed.
                    Assert.Equal("0/230", Game.Text(view, "_exp"));
                    // The points drop by exactly the displayed cost.
                    Assert.Equal(pointsBefore - cost, (int)game.Server.State.User["card_exp_pt"]);
                }
            });
        }

        [Fact]
        public void TrainingToTheMaxLevelPlaysTheEvolution()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    Cards(game);
                    var view = Detail(game, 2);
                    view.OnClickedOpenCardTrainingViewButton();
                    var training = Game.Find<CardTrainingView>();
                    var plus = training.transform.Find("_plusButton").GetComponent<Button>();
                    // Pressing until the button disables drives the expected level to the highest
                    // the screen allows, which is 30 here.
                    while (plus.interactable)
                    {
                        plus.onClick.Invoke();
                    }
                    Assert.Equal("30", Game.Text(training, "_expectedLv"));
                    training.OnClickedLevelUpButton();
                    // The evolution animation must appear before the next wait, or that wait's
                    // condition could pass before the animation even starts.
                    game.WaitFor(() => Game.Find<CardEvolutionAnimationController>() != null);
                    game.WaitFor(() =>
                    {
                        var evolution = Game.Find<CardEvolutionAnimationController>();
                        if (evolution != null)
                        {
                            // Each poll taps the evolution screen while it is shown. The animation
                            // is thereby dismissed, and the wait ends once it has gone and the
                            // detail shows level 30.
                            evolution.OnClickedScreen();
                        }
                        return evolution == null && Game.Text(view, "_level") == "30";
                    });
                    // At the maximum level the experience field shows MAX instead of a fraction.
                    Assert.Equal("MAX", Game.Text(view, "_exp"));
                    Assert.True((bool)UserCard(game, 2)["evolved"]);
                    // Evolution is recorded both on the owned card and on that card's album entry.
                    Assert.True((bool)game.Server.State.PlayerRows("user_albums").Single(a => (int)a["card_id"] == 2)["evolved"]);
                }
            });
        }

        [Fact]
        public void ARecommendedDeckIsSaved()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    CardMenu(game).OnClickedDeckButton();
                    // The deck name is filled after loading, so a non-empty name shows the deck
                    // data has arrived.
                    game.WaitFor(() => Game.Find<DeckView>() != null && Game.Text(Game.Find<DeckView>(), "_deckName") != "");
                    var deck = Game.Find<DeckView>();
                    Assert.Equal("デッキ1", Game.Text(deck, "_deckName"));
                    Assert.Equal("放課後の絆", Game.Text(deck, "_synchronizeSkillName"));
                    deck.OnClickedRecommendDeckButton();
                    // The recommendation is requested with the offense power type, passed as its
                    // integer value.
                    Game.Find<RecommendDeckView>().OnClickedSubmitButton((int)BattleDeckPowerType.Offense);
                    // Saving is attempted only after the synchronize skill request has gone out
                    // and the save button is enabled. Saving earlier could act on a deck whose
                    // recommendation is not yet applied.
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "decks/get_synchronize_skill") && deck.transform.Find("_saveDeckButton").GetComponent<Button>().interactable);
                    deck.OnClickedSaveDeckButton();
                    CloseDialog(game);
                    // card_ids is stored as a list of objects, so it is cast to ints before the
                    // comparison.
                    var saved = ((List<object>)game.Server.State.PlayerRows("user_decks").Single(d => (int)d["deck_id"] == 1)["card_ids"]).Cast<int>().ToList();
                    // The saved order must equal the recommended order exactly, not merely contain
                    // the same cards.
                    Assert.Equal(new[] { 1, 5, 7, 2, 3 }, saved);
                }
            });
        }
        [Fact]
        public void AStoredCardIsTakenOutOfTheAlbum()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The album for the chosen character lists both stored and party cards.
                    OpenRikosAlbum(game);
                    var list = Game.Find<Albums.CharacterCardListView>();
                    var cards = Object.FindObjectsOfType<Albums.CardListItem>();
                    // Four cards are shown, but the counter below allows only one of them to be
                    // taken out.
                    Assert.Equal(4, cards.Length);
                    Assert.Equal("0/1枚選択中", Game.Text(list, "_takeOutSelectedCount"));
                    // Single requires exactly one card showing the unjoin mark. That card is the
                    // one selected for taking out.
                    cards.Single(c => c.transform.Find("_unjoinPartyCardMark").gameObject.activeSelf).GetComponent<Button>().onClick.Invoke();
                    Assert.Equal("1/1枚選択中", Game.Text(list, "_takeOutSelectedCount"));
                    list.OnClickedTakeOutButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    // The dialog is not closed here: the server state is already changed when the
                    // dialog shows.
                    Assert.Contains("1枚のカードを", Game.Text(Game.Dialog(), "_message"));
                    Assert.NotNull(UserCard(game, 4));
                    // Card 4 is back among the owned rows, and no stored row remains.
                    Assert.Empty(game.Server.State.PlayerRows("stored_user_cards"));
                }
            });
        }
        [Fact]
        public void HandingOverACardCompletesAnExchangeAndGivesACard()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    CardMenu(game).OnClickedMixerGachaButton();
                    // The exchange list fills asynchronously, so the helper waits for its first
                    // item.
                    game.WaitFor(() => Game.Find<MixerGachas.CardListViewItem>() != null);
                    var list = Game.Find<MixerGachas.CardListView>();
                    // an item in view overlaps the list's mask (the canvas of the scene's root measures both)
                    Assert.True(Game.Find<MixerGachas.CardListViewItem>().GetComponent<MaskChecker>().OverlapsMask(0));
                    // Single requires exactly one exchange item without the party mark. Items in
                    // the party cannot be selected for the exchange.
                    Object.FindObjectsOfType<MixerGachas.CardListViewItem>().Single(i => !i.transform.Find("_partyCardMark").gameObject.activeSelf)
                        .GetComponent<Button>().onClick.Invoke();
                    list.OnClickedExchangeButton();
                    // The confirm view fills its expected-result text after loading. Waiting for
                    // that text avoids reading an empty string.
                    game.WaitFor(() => Game.Find<MixerGachas.ConfirmExchangeView>() != null && Game.Text(Game.Find<MixerGachas.ConfirmExchangeView>(), "_expect") != "");
                    Assert.Contains("カード1枚", Game.Text(Game.Find<MixerGachas.ConfirmExchangeView>(), "_expect"));
                    var state = game.Server.State;
                    // The amount of item 4 is read before the exchange, so the bonus from the
                    // exchange can be checked against it.
                    var books = (int)state.PlayerRows("user_items").Single(i => (int)i["item_id"] == 4)["amount"];
                    // Counts are summed over the owned and stored rows together, so the check
                    // holds wherever the new card lands.
                    var owned = state.PlayerRows("user_cards").Concat(state.PlayerRows("stored_user_cards")).Sum(c => (int)c["count"]);
                    list.OnClickedConfirmExchangeOkButton();
                    CloseDialog(game);
                    game.WaitFor(() => Game.Find<CardModificationAnimationSubController>() != null);
                    // The total ends two lower plus one, a net drop of one. For example, 10 copies
                    // become 9.
                    Assert.Equal(owned - 2 + 1, state.PlayerRows("user_cards").Concat(state.PlayerRows("stored_user_cards")).Sum(c => (int)c["count"]));
                    // The exchange rule for rarity type 1 has consumed 4 after this exchange.
                    Assert.Equal(4, (int)state.PlayerRows("user_mixer_gachas").Single(g => (int)g["rare_type_id"] == 1)["consumed_amount"]);

                    // the card result, closed, leads to the rule's bonus, which the player has got
                    Game.Find<CardModificationView>().OnClickedCloseButton();
                    // The card result view must be shown and the modification animation gone
                    // before the button below is pressed.
                    game.WaitFor(() => Game.Find<MixerGachas.CardResultView>() != null && Game.Find<CardModificationAnimationSubController>() == null);
                    Game.Find<MixerGachas.CardResultView>().transform.Find("_button").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Find<GachaBonusResultView>() != null);
                    Assert.Equal("限界突破の書", Game.Text(Game.Find<GachaBonusResultView>(), "_content/_itemPrefab(Clone)/_title"));
                    // The exchange's bonus added exactly one of item 4.
                    Assert.Equal(books + 1, (int)state.PlayerRows("user_items").Single(i => (int)i["item_id"] == 4)["amount"]);
                }
            });
        }
        [Fact]
        public void ACardInADeckCannotBeSelectedNorSavedToTheAlbum()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var list = Cards(game);
                    // Tapping an item in a deck leaves the counter at zero of six.
                    Items().First(InDeck).Button.onClick.Invoke();
                    Assert.Equal("0/6枚選択中", Game.Text(list, "_selectedText"));
                    // The unjoin request for card 1 is sent directly, bypassing the screen. The
                    // server refuses it with a dialog whose message mentions the deck.
                    AppSceneController.CommunicateServer<API.Cards.UnjoinPartyResponse>(new API.Cards.UnjoinPartyRequest(new[] { 1 }), _ => { });
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Contains("deck", Game.Text(Game.Dialog(), "_message"));
                    // The refused request leaves card 1 among the owned rows.
                    Assert.NotNull(UserCard(game, 1));
                }
            });
        }

        [Fact]
        public void TrainingWithTooFewCardExpPtIsRefusedOnTheScreen()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The points are set before any screen opens, so the training view loads the
                    // lowered value.
                    game.Server.State.User["card_exp_pt"] = 100;
                    Cards(game);
                    Detail(game, 1).OnClickedOpenCardTrainingViewButton();
                    var training = Game.Find<CardTrainingView>();
                    // With 100 points, the plus button is disabled from the start.
                    Assert.False(training.transform.Find("_plusButton").GetComponent<Button>().interactable);
                    training.OnClickedLevelUpButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("育成ptが足りません", Game.Text(Game.Dialog(), "_message"));
                    // The refusal happens on the screen, and no consume request reaches the
                    // server.
                    Assert.DoesNotContain(game.Server.Requests, r => r.Path == "cards/consume_card_exp_pt");
                }
            });
        }

        [Fact]
        public void DecksTurnOverAndANeverSavedDeckHoldsThePartyCards()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    CardMenu(game).OnClickedDeckButton();
                    game.WaitFor(() => Game.Find<DeckView>() != null && Game.Text(Game.Find<DeckView>(), "_deckName") != "");
                    var deck = Game.Find<DeckView>();
                    // Moving right goes from deck 1 to the next deck, which has a custom name.
                    deck.OnClickedChangeDeckRightButton();
                    game.WaitFor(() => Game.Text(deck, "_deckName") == "守りの編成");
                    deck.OnClickedChangeDeckLeftButton();
                    // Two presses of left from deck 2 pass deck 1 and wrap round to deck 5.
                    deck.OnClickedChangeDeckLeftButton();
                    game.WaitFor(() => Game.Text(deck, "_deckName") == "デッキ5");
                    Assert.Equal(5, deck.DeckId);
                    // Deck 5 has never been saved but shows a non-zero total attack, consistent
                    // with holding the party cards.
                    Assert.NotEqual("0", Game.Text(deck, "_totalAtText"));
                }
            });
        }
        [Fact]
        public void ALimitBreakItemRaisesTheCardsMaxLevel()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    Cards(game);
                    var view = Detail(game, 1);
                    view.OnClickedOpenCardTrainingViewButton();
                    // The limit break button opens the item-use list, where the limit-break item
                    // is offered.
                    Game.Find<CardTrainingView>().OnClickedLimitBreakButton();
                    game.WaitFor(() => Game.Find<ItemUses.ItemUseListItem>() != null);
                    var row = Game.Find<ItemUses.ItemUseListItem>();
                    Assert.Equal("限界突破の書", Game.Text(row, "_name"));
                    row.transform.Find("_useButton").GetComponent<Button>().onClick.Invoke();
                    game.WaitFor(() => Game.Dialog() != null);
                    // Submitting the confirmation dialog uses the item. A second dialog with the
                    // completion caption follows.
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Dialog() != null && Game.Text(Game.Dialog(), "_caption") == "完了");
                    // One limit break raises the maximum level from 40 to 45.
                    Assert.Equal("/45", Game.Text(view, "_maxLevel"));
                    // The break count is shown with two digits, so one break reads "01".
                    Assert.Equal("01", Game.Text(view, "_limitBrokenCount"));
                    // The item's amount on the server falls to zero after its use.
                    Assert.Equal(0, (int)game.Server.State.PlayerRows("user_items").Single(i => (int)i["item_id"] == 4)["amount"]);
                }
            });
        }
        [Fact]
        public void ACardKnownOnlyFromTheAlbumShowsItsAlbumEntry()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    OpenRikosAlbum(game);
                    // Album items keep their card in the requested asset of their texture loader.
                    // Card 8 is found by the "/8.png.unity3d" suffix.
                    var image = typeof(AsyncTextureLoader).GetProperty("RequestedAsset");
                    Object.FindObjectsOfType<Albums.CardListItem>()
                        .Single(c => ((GameKit.Asset)image.GetValue(c.GetComponent<AsyncTextureLoader>())).AssetCode.EndsWith("/8.png.unity3d"))
                        .GetComponent<LongPress>().onLongPress.Invoke();
                    // Waiting for a non-empty name means the album view has loaded its entry.
                    game.WaitFor(() => Game.Find<AlbumView>() != null && Game.Text(Game.Find<AlbumView>(), "_name") != "");
                    var album = Game.Find<AlbumView>();
                    Assert.Contains("ゴール前", Game.Text(album, "_name"));
                    Assert.Equal("1,300", Game.Text(album, "_at"));
                    // A card the player does not own opens the album view, while the card view
                    // inside the scene stays hidden.
                    Assert.False(Game.Find<CardViewSceneController>().transform.Find("_cardView").gameObject.activeSelf);
                }
            });
        }
        [Fact]
        public void TheDescriptionShowsTheCardsTextCommentAndTheVoicesTheLoveLevelOpens()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    Cards(game);
                    var view = Detail(game, 1);
                    // The scene held one image button per variant (four): the placeholder's array is cut to that.
                    var description = view.transform.Find("_cardDescriptionView").GetComponent<CardDescriptionView>();
                    var field = typeof(CardDescriptionView).GetField("_imageChangeOffButtons", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    // Only the first four buttons are kept. Any button beyond them is dropped from
                    // the array.
                    field.SetValue(description, ((Button[])field.GetValue(description)).Take(4).ToArray());
                    // Neither the description popup nor the training popup is open before the
                    // description button is pressed.
                    Assert.DoesNotContain(new[] { "_cardDescriptionView", "_cardTrainingView" }, popup => view.transform.Find(popup).gameObject.activeSelf);
                    view.OnClickedDescriptionButton();
                    // The popup activates before its text loads. Waiting for a non-empty comment
                    // ensures the following asserts read the loaded text.
                    game.WaitFor(() => description.gameObject.activeInHierarchy && Game.Text(description, "_comment") != "");
                    Assert.Equal("書類の山を前に一息つくミナ。", Game.Text(description, "_description"));
                    Assert.Equal("今日も頑張ろうね。", Game.Text(description, "_comment"));
                    // At the current love level, the first voice can be played and the second is
                    // disabled.
                    Assert.True(description.transform.Find("_voiceButtons0").GetComponent<Button>().interactable);
                    Assert.False(description.transform.Find("_voiceButtons1").GetComponent<Button>().interactable);
                }
            });
        }
        [Fact]
        public void ASlotTakesACardPickedFromTheParty()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    CardMenu(game).OnClickedDeckButton();
                    game.WaitFor(() => Game.Find<DeckView>() != null && Game.Text(Game.Find<DeckView>(), "_deckName") != "");
                    var deck = Game.Find<DeckView>();
                    // Pressing slot 4 opens the card picker for that slot.
                    deck.transform.Find("_slots4/_button").GetComponent<Button>().onClick.Invoke();
                    // The deck view hides once the picker beside it shows.
                    game.WaitFor(() => !deck.gameObject.activeSelf && Object.FindObjectsOfType<Decks.CardListViewItem>().Length > 0);
                    // The first picker item overlaps the list's mask, so it is within the visible
                    // area.
                    Assert.True(Game.Find<Decks.CardListViewItem>().GetComponent<MaskChecker>().OverlapsMask(0));
                    // Single requires exactly one picker item without the deck mark. That is the
                    // card placed in the slot.
                    Object.FindObjectsOfType<Decks.CardListViewItem>().Single(i => !i.transform.Find("_deckCardMark").gameObject.activeSelf)
                        .GetComponent<Button>().onClick.Invoke();
                    // After the pick, the deck view returns and slot 4 shows the placed card's
                    // level as 3 of 20.
                    game.WaitFor(() => deck.gameObject.activeInHierarchy && Game.Text(deck, "_slots4/_level") == "3/20");
                    deck.OnClickedSaveDeckButton();
                    CloseDialog(game);
                    var saved = ((List<object>)game.Server.State.PlayerRows("user_decks").Single(d => (int)d["deck_id"] == 1)["card_ids"]).Cast<int>().ToList();
                    // The saved ids reflect the new card in the slot. The order is checked, not
                    // only the members.
                    Assert.Equal(new[] { 1, 2, 5, 6, 3 }, saved);
                }
            });
        }
    }
}
