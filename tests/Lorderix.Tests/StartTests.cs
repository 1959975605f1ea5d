/*
 * Drives the game end to end through a Game harness, each test inside Isolated.Run, to check the
 * start-up path: boot to the title, first-launch account keys, the asset download, the home
 * screen, error and connection-failure dialogs, quitting, a forced relaunch or update, and
 * starting in another first scene. Each test owns one Game in a using block, so it is disposed
 * when the test ends. Each test polls with WaitFor until the UI reaches the state it expects. It
 * then asserts against the requests and state recorded by game.Server. SetAndOpenGacha changes a
 * server setting and then sends a request, so the tests can see how the client reacts to the
 * changed value.
 */
using System.Linq;
using GameKit;
using Lorderix.API;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>The start: boot, first launch, the title, the home screen, errors, quitting, another first scene.</summary>
    public class StartTests
    {
        [Fact]
        public void BootLoadsSystemAndShowsTheTitle()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // Boot is done only once the title's TopView exists. At that point the System
                    // scene must be loaded, an EventSystem must be current and no MainController
                    // may exist yet.
                    game.WaitFor(() => Game.Find<Titles.TopView>() != null);
                    Assert.True(SceneManager.GetSceneByName("System").isLoaded);
                    Assert.NotNull(UnityEngine.EventSystems.EventSystem.current);
                    Assert.Null(Game.Find<MainController>());
                }
            });
        }

        [Fact]
        public void FirstLaunchMakesAClientIdAndSwitchesToTheUniqueKey()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    // Called after Title, so it returns the account the title run already made.
                    // That id must match the client id sent on the first request.
                    var clientId = AccountService.SharedInstance.GetOrCreateAccount();
                    // The first request is flagged Ck and carries the new client id. The later
                    // title voice asset request is not flagged. The key the server stored for that
                    // client must equal the SecretKey the account service now holds.
                    var first = game.Server.Requests.First();
                    Assert.True(first.Ck);
                    Assert.Equal(clientId, first.ClientId);
                    Assert.False(game.Server.Requests.Single(r => r.Path == "titles/get_title_voice_asset").Ck);
                    Assert.Equal(game.Server.State.UniqueKeys[clientId], AccountService.SharedInstance.SecretKey);
                    // The client id must also be saved to playerprefs.json under the game's data
                    // path, so it survives a relaunch.
                    Assert.Contains(clientId, System.IO.File.ReadAllText(System.IO.Path.Combine(game.DataPath, "playerprefs.json")));
                }
            });
        }

        [Fact]
        public void TitleDownloadsAssetsToOneHundredPercent()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var top = game.Title();
                    // Polls the load window's percent text until it reads 100%. The initial
                    // settings request must have been sent by then.
                    game.WaitFor(() => Game.Text(top, "_assetBundleLoadWindow/_percent") == "100%");
                    Assert.Contains(game.Server.Requests, r => r.Path == "settings/get_initial_settings");
                }
            });
        }

        [Fact]
        public void StartShowsTheHomeScreenFromTheServerState()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Home();
                    var view = Game.Find<Mypages.MypageView>();
                    var user = game.Server.State.User;
                    // Each home field is compared with the server state that built it. For
                    // example, the stamina text must end with "/" followed by the player's max_st.
                    Assert.Equal(user["level"].ToString(), Game.Text(view, "_lv"));
                    Assert.Equal(game.Server.State.Player["credit"].ToString(), Game.Text(view, "_credit"));
                    Assert.EndsWith("/" + game.Server.State.Player["max_st"], Game.Text(view, "_stWindow/_value"));
                    Assert.NotEqual("", Game.Text(view, "_balloonText"));
                    // The my_pages request must ask for the login bonus check, with the parameter
                    // passed as the string "1".
                    Assert.Contains(game.Server.Requests, r => r.Path == "my_pages" && r.Params["check_login_bonus"] as string == "1");
                }
            });
        }

        /// <summary>
        /// A GET to a path the test server has no handler for, used to get an error reply.
        /// </summary>
        sealed class UnservedRequest : ServerRequest
        {
            public override string RequestPath { get { return "/no_such/path"; } }
            public override MethodType MethodType { get { return MethodType.GET; } }
        }

        [Fact]
        public void AnErrorReplyShowsItsMessageAndKeepsTheScreen()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    bool succeeded = false;
                    // The success callback only sets the flag, which must stay false. The error
                    // dialog's message must name the path, and the TitleController must remain.
                    AppSceneController.CommunicateServer<EmptyResponse>(new UnservedRequest(), _ => succeeded = true);
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Contains("no_such/path", Game.Text(Game.Dialog(), "_message"));
                    Assert.False(succeeded);
                    Assert.NotNull(Game.Find<TitleController>());
                }
            });
        }

        [Fact]
        public void AnUnreachableServerTakesTheFailurePath()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var top = game.Title();
                    // Disposing the server before pressing start makes the start request fail to
                    // connect. The dialog shows the communication-error caption and the title
                    // screen stays.
                    game.Server.Dispose();
                    top.OnClickedStartButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("通信エラー", Game.Text(Game.Dialog(), "_caption"));
                    Assert.NotNull(Game.Find<TitleController>());
                }
            });
        }

        [Fact]
        public void BackOnTheTitleAsksToQuitAndYesQuits()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title();
                    // Escape on the title opens a confirm dialog. Submitting it must set
                    // EngineHost.QuitRequested.
                    EngineHost.PressKey(KeyCode.Escape);
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => EngineHost.QuitRequested, 5);
                }
            });
        }

        /// <summary>On home, the operator's setting changes as in settings.json; then the player opens Gacha.</summary>
        static void SetAndOpenGacha(Game game, string key, object value)
        {
            var home = game.Home();
            // Settings is written while holding the lock on the state object. Only after that does
            // the gacha button send the next request, which is the one expected to carry the
            // changed setting.
            lock (game.Server.State)
            {
                game.Server.State.Settings[key] = value;
            }
            home.GetComponentInChildren<Mypages.MypageView>().OnClickedGachaButton();
        }

        [Fact]
        public void ARaisedMinimumAssetVersionRelaunchesAndDownloadsAgain()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // Raising min_asset_bundle_version to 2 sends the game back to the title
                    // instead of into Gacha. The title downloads to 100% again, AssetBundleVersion
                    // becomes 2, and initial settings are fetched twice in total.
                    SetAndOpenGacha(game, "min_asset_bundle_version", 2);
                    game.WaitFor(() => Game.Find<Titles.TopView>() != null && Game.Text(Game.Find<Titles.TopView>(), "_assetBundleLoadWindow/_percent") == "100%");
                    Assert.Equal(2, ServerConsts.AssetBundleVersion);
                    Assert.Null(Game.Find<GachaController>());
                    Assert.Equal(2, game.Server.Requests.Count(r => r.Path == "settings/get_initial_settings"));
                }
            });
        }

        [Fact]
        public void ARequiredClientVersionAsksForTheUpdateAndOpensTheStore()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // A required client version of 1.1.0 brings up the app update dialog.
                    // Submitting it opens a store details URL and then returns the game to the
                    // title.
                    SetAndOpenGacha(game, "required_client_version", "1.1.0");
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("アプリアップデート", Game.Text(Game.Dialog(), "_caption"));
                    Assert.StartsWith("market://details?id=", game.OpenedUrl(() => Game.Dialog().OnClickedSubmitButton()));
                    game.WaitFor(() => Game.Find<Titles.TopView>() != null);
                }
            });
        }

        [Fact]
        public void AnotherFirstSceneStartsAfterInitialSettings()
        {
            Isolated.Run(() =>
            {
                // The Game starts in the "Item" scene instead. Each listed name must be an item
                // name in the master table, the row count must equal the player's user_items
                // count, and initial settings must be the very first request.
                using (var game = new Game("Item"))
                {
                    game.WaitFor(() => Game.Find<Items.ItemListItem>() != null);
                    var names = UnityEngine.Object.FindObjectsOfType<Items.ItemListItem>().Select(i => Game.Text(i, "_name")).ToList();
                    var master = game.Server.State.MasterRows("items");
                    var owned = game.Server.State.PlayerRows("user_items");
                    Assert.Equal(owned.Count, names.Count);
                    Assert.All(names, n => Assert.Contains(master, m => (string)m["name"] == n));
                    Assert.True(game.Server.Requests.First().Path == "settings/get_initial_settings");
                }
            });
        }
    }
}
