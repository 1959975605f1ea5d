/*
 * One test walks every entry of the quest screen's header menu. Inside Isolated.Run a fresh Game
 * boots to the quest screen. Before each press, Reopen brings the program back to that screen with
 * its menu open, so every entry starts from the same place. Each table entry pairs a press with a
 * check that its screen arrived. Then news and mail are opened and shut with the back key, help
 * must open an outside URL, and the home button must land on home.
 */
using System;
using System.Linq;
using Lorderix.CommonHeaders;
using Xunit;

namespace Lorderix.Tests
{
    public class HeaderMenuTests
    {
        /// <summary>Once the screen reached is in, back to the quest screen (by the program's switch) and its header's menu.</summary>
        static Menu Reopen(Game game)
        {
            // Waiting for the activator to go idle first means the checks below look at a settled
            // scene rather than one still being switched.
            var activator = GameKit.SingletonInstance<GameKit.SceneControllerActivator>.SharedInstance;
            game.WaitFor(() => !activator.IsActivating);
            // The switch happens only when the quest controller is gone. On the first call, after
            // the menu was merely closed, the controller is still there, so only the menu is
            // reopened.
            if (Game.Find<QuestIndexController>() == null)
            {
                AppApplication.SwitchController<QuestIndexController>();
                game.WaitFor(() => Game.Find<QuestIndices.SelectQuestView>() != null && !activator.IsActivating);
            }
            if (Game.Find<Menu>() == null)
            {
                Game.Find<CommonHeader>().OnClickedMenuButton();
                game.WaitFor(() => Game.Find<Menu>() != null);
            }
            return Game.Find<Menu>();
        }

        [Fact]
        public void EachMenuItemReachesItsScreenHomeGoesHomeAndASecondPressCloses()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.HeaderMenu();
                    Game.Find<CommonHeader>().OnClickedMenuButton();
                    game.WaitFor(() => Game.Find<Menu>() == null);

                    // Each press gets the menu that Reopen just returned, and WaitFor polls its
                    // check, failing the test after the default sixty seconds. The character room
                    // entry is detected by its view, not by a controller.
                    var items = new (Action<Menu> press, Func<bool> reached)[]
                    {
                        (m => m.OnClickedSettingButton(), () => Game.Find<SettingController>() != null),
                        (m => m.OnClickedItemButton(), () => Game.Find<ItemController>() != null),
                        (m => m.OnClickedTalkButton(), () => Game.Find<TalkController>() != null),
                        (m => m.OnClickedStoryIndexButton(), () => Game.Find<StoryIndexController>() != null),
                        (m => m.OnClickedCharacterRoomIndexButton(), () => Game.Find<CharacterRoomIndexController>() != null),
                        (m => m.OnClickedGachaButton(), () => Game.Find<GachaController>() != null),
                        (m => m.OnClickedCardMenuButton(), () => Game.Find<CardMenuController>() != null),
                        (m => m.OnClickedCharacterRoomButton(), () => Game.Find<Mypages.CharacterRoomView>() != null),
                        (m => m.OnClickedPurchaseButton(), () => Game.Find<PurchaseController>() != null),
                    };
                    foreach (var item in items)
                    {
                        item.press(Reopen(game));
                        game.WaitFor(item.reached);
                    }
                    // News and mail open over the quest screen; the back key closes them.
                    Reopen(game).OnClickedInfoButton();
                    // Waiting for the activator as well makes the Escape press land after the info
                    // screen has finished switching in.
                    game.WaitFor(() => Game.Find<InfosController>() != null && !GameKit.SingletonInstance<GameKit.SceneControllerActivator>.SharedInstance.IsActivating);
                    UnityEngine.EngineHost.PressKey(UnityEngine.KeyCode.Escape);
                    game.WaitFor(() => Game.Find<InfosController>() == null);
                    Reopen(game).OnClickedMailpageButton();
                    game.WaitFor(() => Game.Find<MailpageController>() != null && !GameKit.SingletonInstance<GameKit.SceneControllerActivator>.SharedInstance.IsActivating);
                    UnityEngine.EngineHost.PressKey(UnityEngine.KeyCode.Escape);
                    game.WaitFor(() => Game.Find<MailpageController>() == null);
                    Assert.StartsWith("http", game.OpenedUrl(() => Reopen(game).OnClickedHelpButton()));

                    // The home button is reached from the menu through the header's menu objects
                    // rather than from Menu itself, and success needs both the home view present
                    // and the quest controller gone.
                    Reopen(game).GetComponentInParent<CommonHeaderMenuObjects>().GetComponentInChildren<HomeButton>().OnClickedHomeButton();
                    game.WaitFor(() => Game.Find<Mypages.MypageView>() != null && Game.Find<QuestIndexController>() == null);
                }
            });
        }
    }
}
