/*
 * Drives the character room and the room index through their handlers against an in-process game
 * server. Room goes home, presses the room button and waits for the room view to be active and the
 * character model to be initialized. Tests then press buttons or tap the model, wait for the
 * speech text or menu text to change, and check the player's server rows. Several tests seed
 * server values such as impression points or the last greeting time before opening the room, so
 * the screen loads the seeded values.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.CharacterRoomIndices;
using Lorderix.CharacterRooms;
using Lorderix.Live2d;
using Lorderix.Mypages;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The character room (touch, greet, love-up, gifts, dresses, voices, profile) and the room index.</summary>
    public class CharacterRoomsTests
    {
        /// <summary>From the home screen, the Room button: the favourite's room with her model ready.</summary>
        static CharacterRoomView Room(Game game)
        {
            // The room view is a child of the home controller's object and exists before it is
            // shown. That is why it is found by path and then awaited until active.
            game.Home().OnClickedRoomButton();
            var room = Game.Find<MypageController>().transform.Find("_characterRoomView").GetComponent<CharacterRoomView>();
            // Both conditions are needed: taps and dress changes act on the model, which must be
            // initialized first.
            game.WaitFor(() => room.gameObject.activeInHierarchy && Character(room).IsInitialized());
            return room;
        }

        static CharacterRooms.CharacterController Character(CharacterRoomView room)
        {
            // The character controller sits under the scene root, not under the room view, so it
            // is looked up from the root by name.
            return room.transform.root.Find("_characterController").GetComponent<CharacterRooms.CharacterController>();
        }

        static string Menu(CharacterRoomView room, string text)
        {
            return Game.Text(room, "_characterRoomMenuView/" + text);
        }

        static string Said(CharacterRoomView room)
        {
            // What the character says is read from her talk view's text. Tests wait on it because
            // lines arrive after server replies.
            return Game.Text(Character(room), "_defaultTalkView/_text");
        }

        static Dictionary<string, object> UserCharacter(Game game, int characterId)
        {
            // Single throws if the player has no row for that character, or more than one.
            return game.Server.State.PlayerRows("user_characters").Single(row => (int)row["character_id"] == characterId);
        }

        /// <summary>The rows under a list view's scroll content.</summary>
        static List<Transform> Rows(Component list)
        {
            var content = list.transform.Find("_scrollRect").GetComponent<ScrollRect>().content;
            // Only active children count. Rows hidden by a filter, or not in use, are left out, so
            // the count after a year filter drops from 2 to 1.
            return Enumerable.Range(0, content.childCount).Select(content.GetChild).Where(row => row.gameObject.activeSelf).ToList();
        }

        static void Click(Component target)
        {
            target.GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void TheRoomShowsTheFavouriteWhoAnswersATouchOnHerHeadAndAGreeting()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var room = Room(game);
                    Assert.Equal("星野 ミナ", Menu(room, "_characterName"));
                    // The menu starts at love level 3 with 20 points shown, while the server row
                    // holds 120, as the greeting and interval tests show.
                    Assert.Equal("Lv.3", Menu(room, "_loveLevel"));
                    Assert.Equal("20", Menu(room, "_lovePt"));
                    Assert.True(room.transform.Find("_characterRoomMenuView/_favoriteMarkOn").gameObject.activeSelf);
                    Assert.Equal("1", Menu(room, "_unlockedUnreadIcon/_countText"));
                    Assert.DoesNotContain(new[] { "_profileView", "_lovePointUpView", "_useItemsView", "_voiceListView", "_dressListView" }, view => room.transform.Find(view).gameObject.activeSelf);

                    // A tap on the middle of her head, as the Live2D panel passes it on.
                    var model = Character(room).GetComponentInChildren<Live2dController>();
                    // The head hit area's centre is taken in the model's space and projected
                    // through the Live2D layer's camera. Using the model's own z places the point
                    // on the model's plane.
                    var head = model.GetHitAreaIdRectMap()["D_REF.HEAD"].center;
                    var camera = model.GetComponentInParent<Live2dLayer>().Camera;
                    Character(room).OnTappedLive2dPanel(camera.WorldToScreenPoint(new Vector3(head.x, head.y, model.transform.position.z)));
                    game.WaitFor(() => Said(room) == "きゃっ、髪に触らないで…！");
                    var touch = game.Server.Requests.Single(r => r.Path == "character_rooms/get_touch_message");
                    // The touch request names the part that was hit, here the head.
                    Assert.Equal("head", touch.Params["part"]);

                    room.OnClickedGreetButton();
                    game.WaitFor(() => Said(room) == "おはよう。今日も一日がんばろうね。");
                    // A greeting adds 10: the server goes from 120 to 130, and the menu from 20 to
                    // 30.
                    Assert.Equal(130, UserCharacter(game, 1)["love_pt"]);
                    game.WaitFor(() => Menu(room, "_lovePt") == "30");

                    room.OnClickedTalkView();
                    // Tapping the talk view makes her say a further line.
                    game.WaitFor(() => Said(room) == "最近読んだ本の話、聞いてくれる？");
                }
            });
        }

        [Fact]
        public void TheIndexFiltersTheCharactersByYearAndOpensTheChosenOnesRoom()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    Room(game).OnClickedCharacterRoomIndexButton();
                    // The index must show both characters before filtering, so the later count of
                    // one comes from the filter.
                    game.WaitFor(() => Game.Find<CharacterRoomIndexController>() != null && Game.Find<CharacterListView>() != null
                        && Rows(Game.Find<CharacterListView>()).Count == 2);
                    var list = Game.Find<CharacterListView>();
                    Assert.Equal(new[] { "星野 ミナ", "水瀬 リコ" }, Rows(list).Select(row => Game.Text(row, "_name")));

                    // The first-year tab leaves one row and moves the selected-tab mark from the
                    // all tab to itself.
                    Click(list.transform.Find("_firstButton/_button"));
                    Assert.Equal(new[] { "水瀬 リコ" }, Rows(list).Select(row => Game.Text(row, "_name")));
                    Assert.True(list.transform.Find("_firstButton/_selectedTab").gameObject.activeSelf);
                    Assert.False(list.transform.Find("_allButton/_selectedTab").gameObject.activeSelf);

                    Click(Rows(list).Single());
                    game.WaitFor(() => Game.Find<MypageController>() != null
                        && Game.Text(Game.Find<MypageController>(), "_characterRoomView/_characterRoomMenuView/_characterName") == "水瀬 リコ");
                    // The room request carries character 2. The param is compared as text so its
                    // stored type does not matter.
                    Assert.Contains(game.Server.Requests, r => r.Path == "character_rooms" && r.Params["character_id"].ToString() == "2");
                }
            });
        }

        [Fact]
        public void MarkingAnotherCharacterAsFavouriteMakesHerTheRoomsCharacter()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The index is reached from the header menu here, not from the room.
                    game.HeaderMenu().OnClickedCharacterRoomIndexButton();
                    game.WaitFor(() => Game.Find<CharacterListView>() != null && Rows(Game.Find<CharacterListView>()).Count == 2);
                    // The second row is chosen by position, which the index orders as in the
                    // previous test.
                    Click(Rows(Game.Find<CharacterListView>())[1]);
                    game.WaitFor(() => Game.Find<MypageController>() != null && Game.Find<CharacterRoomMenuView>() != null
                        && Game.Text(Game.Find<CharacterRoomMenuView>(), "_characterName") == "水瀬 リコ");
                    var menu = Game.Find<CharacterRoomMenuView>();
                    // A character who is not the favourite shows the off mark.
                    Assert.True(menu.transform.Find("_favoriteMarkOff").gameObject.activeSelf);

                    menu.OnClickedFavoriteMarkOff();
                    game.WaitFor(() => menu.transform.Find("_favoriteMarkOn").gameObject.activeSelf);
                    // After marking, the player's favourite on the server is character 2.
                    Assert.Equal(2, game.Server.State.Player["favorite_character_id"]);
                }
            });
        }

        [Fact]
        public void ImpressionPointsRaiseTheLoveLevelAndTheLevelsRewardGoesToThePresentBox()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The points are set before the room opens, so the love-up view starts from
                    // 100.
                    game.Server.State.Player["impression_pt"] = 100;
                    var room = Room(game);
                    room.OnClickedShowLovePointUpButton();
                    var loveUp = room.transform.Find("_lovePointUpView").GetComponent<LovePointUpView>();
                    game.WaitFor(() => Game.Text(loveUp, "_expectedLv") == "Lv 4");
                    // Reaching level 4 costs 60 of the 100 points.
                    Assert.Equal("60", Game.Text(loveUp, "_consumedImpressionPoint"));
                    var presents = game.Server.State.PlayerRows("user_presents").Count;

                    loveUp.OnClickedLoveRankUpButton();
                    game.WaitFor(() => Game.Find<LoveLevelRewardView>() != null && Game.Find<LoveLevelRewardWindow>() != null);
                    // 100 minus 60 leaves 40 on the server.
                    Assert.Equal(40, game.Server.State.Player["impression_pt"]);
                    Assert.Equal(3, UserCharacter(game, 1)["love_level_upped_count"]);
                    // Earlier presents are skipped, and Single requires exactly one new present:
                    // the level's reward.
                    var reward = game.Server.State.PlayerRows("user_presents").Skip(presents).Single();
                    Assert.Equal(10, ((Dictionary<string, object>)reward["content_map"])["amount"]);

                    // The reward view is cancelled before the menu and the speech are checked for
                    // the new level.
                    Game.Find<LoveLevelRewardView>().OnCanceled();
                    game.WaitFor(() => Menu(room, "_loveLevel") == "Lv.4" && Said(room) == "なんだか、前より仲良くなれた気がする。");
                }
            });
        }

        [Fact]
        public void RankingUpWithTooFewImpressionPointsIsRefusedBeforeAsking()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var room = Room(game);
                    room.OnClickedShowLovePointUpButton();
                    var loveUp = room.transform.Find("_lovePointUpView").GetComponent<LovePointUpView>();
                    // Without seeding, the view shows 35 points, too few for the next level.
                    game.WaitFor(() => Game.Text(loveUp, "_totalImpressionPoint") == "35");
                    loveUp.OnClickedLoveRankUpButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("印象値が足りません", Game.Text(Game.Dialog(), "_message"));
                    // The refusal happens on the screen, and no use request reaches the server.
                    Assert.DoesNotContain(game.Server.Requests, r => r.Path == "character_rooms/use_impression_pt");
                }
            });
        }

        [Fact]
        public void AGiftRaisesLoveAndOneFewerIsHeld()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var room = Room(game);
                    var gifts = room.transform.Find("_useItemsView").GetComponent<UseItemsView>();
                    // The two slots are found before the view opens, so they can be awaited once
                    // it fills.
                    var slots = new[] { gifts.transform.Find("_itemImageObjects0"), gifts.transform.Find("_itemImageObjects1") };
                    room.OnClickedShowUseItemsButton();
                    // The first gift is held three times and the second not at all.
                    game.WaitFor(() => Game.Text(slots[0], "_amount") == "×3");
                    Assert.Equal("×0", Game.Text(slots[1], "_amount"));

                    gifts.OnClickedItemButton(1);
                    Assert.Equal("花束", Game.Text(gifts, "_itemName"));
                    // Selecting a gift held zero times shows its name but disables the gift
                    // button.
                    Assert.False(gifts.transform.Find("_giftButton").GetComponent<Button>().interactable);
                    gifts.OnClickedItemButton(0);
                    Click(gifts.transform.Find("_giftButton"));
                    game.WaitFor(() => Said(room) == "わあ、ありがとう！大切にするね。");
                    // The gift adds 30 love points: 120 becomes 150.
                    Assert.Equal(150, UserCharacter(game, 1)["love_pt"]);
                    // Giving one of item 101 leaves 2 of the 3 held.
                    Assert.Equal(2, game.Server.State.PlayerRows("user_gift_items").Single(row => (int)row["item_id"] == 101)["amount"]);
                }
            });
        }

        [Fact]
        public void AChosenDressIsKeptAndALockedOneOnlyTellsItsCondition()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var room = Room(game);
                    room.OnClickedDressButton();
                    var dresses = room.transform.Find("_dressListView").GetComponent<DressListView>();
                    game.WaitFor(() => Rows(dresses).Count == 3);
                    // each row shows one name: the chosen one's on its selected background
                    Assert.Equal(new[] { "制服", "私服", "体操服" }, Rows(dresses).Select(row => row.GetComponentsInChildren<Text>().Single().text));
                    // The first dress is the current one, so its selected background is shown.
                    Assert.True(Rows(dresses)[0].Find("_selectedBackground/_dressNameSelected").gameObject.activeInHierarchy);

                    Click(Rows(dresses)[2]);
                    game.WaitFor(() => Game.Dialog() != null);
                    // Tapping a locked dress only shows its unlock condition.
                    Assert.Equal("好感度Lv.4で解放", Game.Text(Game.Dialog(), "_message"));
                    Click(Rows(dresses)[1]);
                    // Choosing an unlocked dress reloads the model. The wait lasts until the new
                    // model is initialized and its asset path contains the casual folder.
                    game.WaitFor(() => Character(room).IsInitialized() && Character(room).GetComponentInChildren<Live2dController>().AssetCode.Contains("/casual/"));
                    Click(dresses.transform.Find("_doneButton"));
                    // Done sends the dress update, after which the server row is awaited, since it
                    // may change after the request is seen.
                    game.WaitFor(() => game.Server.Requests.Any(r => r.Path == "character_rooms/update_dress"));
                    game.WaitFor(() => (int)UserCharacter(game, 1)["dress_id"] == 5);
                }
            });
        }

        [Fact]
        public void VoicesAboveTheLoveLevelAreLockedAndThePlayableOnesAreSpoken()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var room = Room(game);
                    var voices = room.transform.Find("_voiceListView").GetComponent<VoiceListView>();
                    room.OnClickedVoiceButton();
                    game.WaitFor(() => Rows(voices).Count == 2);
                    // Voices up to the current love level are unlocked, and the second is above
                    // it.
                    Assert.False(Rows(voices)[0].Find("_lockImage").gameObject.activeSelf);
                    Assert.True(Rows(voices)[1].Find("_lockImage").gameObject.activeSelf);

                    Click(Rows(voices)[1]);
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("好感度Lv.4で解放", Game.Text(Game.Dialog(), "_message"));
                    Click(Rows(voices)[0]);
                    // A playable voice is spoken as her current line.
                    game.WaitFor(() => Said(room) == "今日もよろしくね。");
                }
            });
        }

        [Fact]
        public void AGreetingWithinTheIntervalIsRefusedAndChangesNothing()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The last greeting is set to now, in the server's date format and invariant
                    // culture, so a greeting falls inside the interval.
                    game.Server.State.Player["greeted_at"] = System.DateTime.Now.ToString(GameServer.State.DateFormat, System.Globalization.CultureInfo.InvariantCulture);
                    var room = Room(game);
                    room.OnClickedGreetButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("今はあいさつできません", Game.Text(Game.Dialog(), "_caption"));
                    // The refused greeting leaves love points at 120.
                    Assert.Equal(120, UserCharacter(game, 1)["love_pt"]);
                }
            });
        }

        [Fact]
        public void TheProfileShowsTheCharacterWithHerClassClubAndCommittee()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var room = Room(game);
                    room.OnClickedProfileButton();
                    var profile = room.transform.Find("_profileView").GetComponent<ProfileView>();
                    // The profile fills after a request. Waiting on one field lets the remaining
                    // fields be read directly.
                    game.WaitFor(() => Game.Text(profile, "_voiceActorName") == "CV:春日 みずほ");
                    Assert.Equal("2年A組", Game.Text(profile, "_className"));
                    Assert.Equal("文芸部", Game.Text(profile, "_clubName"));
                    Assert.Equal("生徒会", Game.Text(profile, "_committeeName"));
                }
            });
        }
    }
}
