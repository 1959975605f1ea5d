/*
 * Drives the game from its home screen through real button handlers and the Escape key, and
 * asserts which screen each step lands on. Settle waits until the scene controller activator
 * reports no activation in progress. Back settles and then presses Escape. BackHome also waits for
 * the home view and settles again, so the next tap starts from a screen that has finished
 * activating. Every test builds its Game inside Isolated.Run and disposes it at the end, so no
 * test reuses another's game.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>Screens reached as the player reaches them: the back key, home's loading cover, the player's inputs.</summary>
    public class ReachTests
    {
        static void Settle(Game game)
        {
            // The shared activator flag is the readiness signal: waiting on it keeps the next key
            // or handler call from arriving while a scene change is still being activated.
            game.WaitFor(() => !GameKit.SingletonInstance<GameKit.SceneControllerActivator>.SharedInstance.IsActivating);
        }

        static void Back(Game game)
        {
            // Settling first means Escape reaches the screen that is fully in place, not one still
            // switching in.
            Settle(game);
            EngineHost.PressKey(KeyCode.Escape);
        }

        static void BackHome(Game game)
        {
            Back(game);
            // The screens left with BackHome are expected to go straight back to the home view.
            // The second Settle lets that return finish activating before the caller's next tap.
            game.WaitFor(() => Game.Find<Mypages.MypageView>() != null);
            Settle(game);
        }

        [Fact]
        public void TheBackKeyLeavesQuestStoryTalkAlbumAndExchangeWhereTheirListsSay()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // Quest, story and talk are each left with BackHome, so every one of them must
                    // lead back to the home view on a single Escape.
                    game.Home().GetComponentInChildren<Mypages.MypageView>().OnClickedQuestButton();
                    game.WaitFor(() => Game.Find<QuestIndices.SelectQuestView>() != null);
                    BackHome(game);

                    game.HeaderMenu().OnClickedStoryIndexButton();
                    // The story top view counts as reached only once its Loaded flag is set, not
                    // merely once it exists.
                    game.WaitFor(() => Game.Find<StoryIndices.TopView>() != null && Game.Find<StoryIndices.TopView>().Loaded);
                    BackHome(game);

                    game.HeaderMenu().OnClickedTalkButton();
                    game.WaitFor(() => Game.Find<Talks.CommunityListView>() != null);
                    BackHome(game);

                    // Found directly rather than through game.Home(), because the preceding
                    // BackHome already waited for this view to exist.
                    Game.Find<Mypages.MypageView>().OnClickedCardButton();
                    game.WaitFor(() => Game.Find<CardMenuController>() != null);
                    Settle(game);
                    Game.Find<CardMenuController>().OnClickedAlbumButton();
                    game.WaitFor(() => Game.Find<Albums.CharacterListItem>() != null);
                    Back(game);
                    // Album and mixer gacha go back one level, to the card menu. So the wait
                    // checks both that the card menu is present and that the left screen's
                    // controller is gone.
                    game.WaitFor(() => Game.Find<CardMenuController>() != null && Game.Find<AlbumController>() == null);

                    Settle(game);
                    Game.Find<CardMenuController>().OnClickedMixerGachaButton();
                    game.WaitFor(() => Game.Find<MixerGachas.CardListViewItem>() != null);
                    Back(game);
                    game.WaitFor(() => Game.Find<CardMenuController>() != null && Game.Find<MixerGachaController>() == null);
                }
            });
        }

        [Fact]
        public void HomeTakesItsLoadingCoverAwayOnceTheCharacterIsReady()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    // The cloned loading cover must disappear within a limit of 20. By then the
                    // character controller must already report itself initialized, which ties the
                    // cover's removal to the character being ready.
                    game.WaitFor(() => ConsoleCommands.Find("Loading1(Clone)") == null, 20);
                    Assert.True(Game.Find<MypageController>().transform.Find("_characterController").GetComponent<CharacterRooms.CharacterController>().IsInitialized());
                }
            });
        }

        [Fact]
        public void TheSecondBannerIsTappedByItsIndexAndAWrongPathFindsNothing()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    // Path from the home controller down to the cloned banner items. The bracketed
                    // suffix added below picks one item by index, as the console's find and click
                    // commands read it.
                    var banners = "MypageController/_mainView/_bannerList/_scrollRect/Viewport/Content/_itemPrefab(Clone)";
                    game.WaitFor(() => ConsoleCommands.Find(banners + "[3]") != null);
                    // Once index 3 exists, clicking index 4 must return the exact no-such-object
                    // message and find nothing. A successful click, by contrast, returns an empty
                    // string.
                    Assert.Equal("no such object: " + banners + "[4]", ConsoleCommands.Run("click " + banners + "[4]"));
                    Assert.Null(ConsoleCommands.Find(banners + "[4]"));
                    Assert.Equal("", ConsoleCommands.Run("click " + banners + "[2]"));
                    // Tapping that banner must lead on to the gacha screen.
                    game.WaitFor(() => Game.Find<GachaController>() != null);
                }
            });
        }

        [Fact]
        public void PauseOverTenMinutesRelaunchesToTheTitleAndAShortOneDoesNot()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    Settle(game);
                    // A short pause (300) must leave the home view in place after RunFor(2). A
                    // long one (700) must relaunch to the title with the home controller gone. The
                    // two values bracket the ten-minute limit named by the test.
                    ConsoleCommands.Run("pause 300");
                    EngineHost.RunFor(2);
                    Assert.NotNull(Game.Find<Mypages.MypageView>());

                    ConsoleCommands.Run("pause 700");
                    game.WaitFor(() => Game.Find<Titles.TopView>() != null && Game.Find<MypageController>() == null);
                }
            });
        }
    }
}
