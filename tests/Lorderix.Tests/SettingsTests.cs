/*
 * Drives the settings, title, take-over and maintenance screens against the test server, asserting
 * on both the UI and what the server recorded. OpenSettings reaches settings through the header
 * menu and waits until the app tab toggle is on. Setting and SetMaintenance read or rewrite server
 * state while holding a lock on game.Server.State. Successful paths check the rows and fields the
 * server stored, while refused paths check that no request was sent or that no row was written.
 * GlobalId reads the device's id through the platform's callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GameKit;
using Lorderix.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lorderix.Tests
{
    /// <summary>Settings (app, user, link tabs), inquiry mail, account take-over, maintenance, clearing the cache.</summary>
    public class SettingsTests
    {
        static T Child<T>(Component root, string path) where T : Component
        {
            return root.transform.Find(path).GetComponent<T>();
        }

        /// <summary>The header menu's Setting item, from the home screen; waits until the three tabs are filled.</summary>
        static SettingController OpenSettings(Game game)
        {
            game.HeaderMenu().OnClickedSettingButton();
            // The app tab toggle being on marks the settings screen as open. The controller is
            // looked up again after the wait rather than captured earlier.
            game.WaitFor(() => Game.Find<SettingController>() != null && Child<Toggle>(Game.Find<SettingController>(), "_applicationSettingTab").isOn);
            return Game.Find<SettingController>();
        }

        static object Setting(Game game, string key)
        {
            // Reads one key of the player's push notification settings. The cast throws if that
            // entry is not a Dictionary<string, object>, and a missing key throws
            // KeyNotFoundException.
            lock (game.Server.State)
            {
                return ((Dictionary<string, object>)game.Server.State.Player["push_notification_settings"])[key];
            }
        }

        static void SetMaintenance(Game game, DateTime began, DateTime ended)
        {
            lock (game.Server.State)
            {
                // Only the first maintenance row is rewritten. Both times use the state's own date
                // format with the invariant culture, so the text does not depend on the machine's
                // culture.
                var maintenance = game.Server.State.MasterRows("admin_maintenances")[0];
                maintenance["began_at"] = began.ToString(GameServer.State.DateFormat, CultureInfo.InvariantCulture);
                maintenance["ended_at"] = ended.ToString(GameServer.State.DateFormat, CultureInfo.InvariantCulture);
            }
        }

        [Fact]
        public void AppTabShowsTheServerNotificationsAndAToggleUpdatesThem()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var view = Child<ApplicationSettingView>(OpenSettings(game), "_applicationSettingView");
                    var talk = Child<Toggle>(view, "_talkNotificationToggle");
                    // The initial toggle states come from the server's settings: talk
                    // notifications on, emergency mission help off.
                    Assert.True(talk.isOn);
                    Assert.False(Child<Toggle>(view, "_emergencyMissionHelpNotificationToggle").isOn);

                    // Setting isOn is followed by an explicit handler call. The wait ends when the
                    // server stores false. Because false.Equals compares against the boxed value,
                    // a value of any other type never matches.
                    talk.isOn = false;
                    view.OnChangedTalkToggle();
                    game.WaitFor(() => false.Equals(Setting(game, "enable_talk_notification")));

                    // The console slide command moves the BGM slider to 0.25 and returns an empty
                    // string on success.
                    Assert.Equal("", Player.ConsoleCommands.Run("slide SettingController/_applicationSettingView/_bgmSlider 0.25"));
                    view.OnChangedBgmSlider();
                    // After the handler runs, the local setting must exist and hold 0.25, and the
                    // server must record that a sound setting exists.
                    game.WaitFor(() => LocalUserSetting.SharedInstance.VolumeSettingExists);
                    Assert.Equal(0.25f, LocalUserSetting.SharedInstance.BgmVolume);
                    Assert.Equal(true, game.Server.State.Player["sound_setting_exists"]);
                }
            });
        }

        [Fact]
        public void UserTabChangesTheNicknameAndRegistersATakeOverPassword()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var view = Child<UserSettingView>(OpenSettings(game), "_userSettingWindow");
                    // The nickname and the take-over code label are filled from the server, and
                    // both popups start hidden.
                    Assert.Equal("プレイヤー", Game.Text(view, "_nickName"));
                    Assert.Equal(game.Server.State.Player["take_over_code"], Game.Text(view, "_takeOverCodeLabel"));
                    Assert.DoesNotContain(new[] { "_updateNickNameView", "_takeOverPasswordView" }, popup => view.transform.Find(popup).gameObject.activeSelf);

                    // The new name must show on the label and also be stored on the server's user
                    // record.
                    view.OnClickOpenUpdateNickNameView();
                    Child<InputField>(view, "_updateNickNameView/_updateNickNameField").text = "あたらしい名前";
                    Child<UpdateNickNameView>(view, "_updateNickNameView").OnClickedUpdateNickNameButton();
                    game.WaitFor(() => Game.Text(view, "_nickName") == "あたらしい名前");
                    Assert.Equal("あたらしい名前", game.Server.State.User["name"]);

                    // Registering a password must swap the sign-up element for the change-password
                    // one and store the password on the player record.
                    view.OnClickedOpenTakeOverPasswordView();
                    Child<InputField>(view, "_takeOverPasswordView/_takeOverPasswordField").text = "secret42";
                    Child<TakeOverPasswordView>(view, "_takeOverPasswordView").OnClickedUpdateTakeOverPasswordButton();
                    game.WaitFor(() => view.transform.Find("_changePassword").gameObject.activeSelf);
                    Assert.False(view.transform.Find("_signUp").gameObject.activeSelf);
                    Assert.Equal("secret42", game.Server.State.Player["take_over_password"]);
                }
            });
        }

        [Fact]
        public void LinkTabUnlinksAndRelinksPlayGamesAndTwitterReportsAnUnfinishedLink()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var view = Child<LinkSettingView>(OpenSettings(game), "_linkSettingWindow");
                    var on = Child<Button>(view, "_gameCenterOnButton");
                    var off = Child<Button>(view, "_gameCenterOffButton");
                    Assert.True(off.gameObject.activeSelf); // the title linked the play games account on first launch
                    // Exactly one social link exists on the server at the start.
                    Assert.Single(game.Server.State.SocialLinks);

                    // Unlinking must show the on button, empty the server's links and leave the
                    // platform account disconnected.
                    off.onClick.Invoke();
                    game.WaitFor(() => on.gameObject.activeSelf);
                    Assert.Empty(game.Server.State.SocialLinks);
                    Assert.False(GamePlatform.IsAccountConnected());

                    // Relinking must store this client's account as the one remaining link value.
                    on.onClick.Invoke();
                    game.WaitFor(() => off.gameObject.activeSelf);
                    Assert.Equal(AccountService.SharedInstance.GetOrCreateAccount(), game.Server.State.SocialLinks.Values.Single());

                    // OpenedUrl returns the URL that the handler opened. That URL must end with
                    // the token of the single Twitter authorization row the server created.
                    var url = game.OpenedUrl(view.OnClickedTwitterButton);
                    var authorization = game.Server.State.PlayerRows("twitter_authorizations").Single();
                    Assert.EndsWith("oauth_token=" + authorization["token"], url);
                    // Pausing and resuming without completing the authorization must bring up a
                    // dialog with the link-failed message.
                    EngineHost.Pause(true);
                    EngineHost.Pause(false);
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("Twitter連携に失敗しました", Game.Text(Game.Dialog(), "_message"));
                }
            });
        }

        [Fact]
        public void MailPageFromTheTitleOpensAMailNamingThisClient()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Title().OnClickedMailpageButton();
                    // Waits for the app text to be filled, not just for the view to exist.
                    game.WaitFor(() => Game.Find<MailpageView>() != null && Game.Text(Game.Find<MailpageView>(), "_appText") != "");
                    Assert.Equal("アプリへのご要望", Game.Text(Game.Find<MailpageView>(), "_appText"));

                    // The coin button must open a mailto URL whose subject is the escaped
                    // purchase-error inquiry subject, and whose unescaped text contains this
                    // client's account id.
                    var url = game.OpenedUrl(Game.Find<MailpageController>().OnClickedCoinButton);
                    Assert.StartsWith("mailto:support@example.com?subject=" + Uri.EscapeDataString("お問い合わせ 購入エラー") + "&body=", url);
                    Assert.Contains(AccountService.SharedInstance.GetOrCreateAccount(), Uri.UnescapeDataString(url));

                    // Closing the mail page must remove its controller and leave the title
                    // showing.
                    Game.Find<MailpageController>().OnClickedCloseButton();
                    game.WaitFor(() => Game.Find<MailpageController>() == null);
                    Assert.NotNull(Game.Find<Titles.TopView>());
                }
            });
        }

        [Fact]
        public void TakeOverWithCodeAndPasswordBindsThisDeviceAndRestarts()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    game.Server.State.Player["take_over_password"] = "secret42"; // registered on the old device
                    game.Title().OnClickedTakeOverButton();
                    game.WaitFor(() => Game.Find<TakeOvers.TakeOverView>() != null);
                    var view = Game.Find<TakeOvers.TakeOverView>();
                    var popup = view.transform.Find("_successPopupWindow").gameObject;
                    Assert.False(popup.activeSelf); // the scene keeps it hidden until a take-over succeeds
                    // Enters the code the server holds and the matching password.
                    Child<InputField>(view, "_codeInputField").text = (string)game.Server.State.Player["take_over_code"];
                    Child<InputField>(view, "_passwordInputField").text = "secret42";
                    view.OnClickedCodeTakeOverButton();
                    // On success the popup appears, and the server has stored one take-over row
                    // whose client_id is this device's account.
                    game.WaitFor(() => popup.activeSelf);
                    Assert.Equal(AccountService.SharedInstance.GetOrCreateAccount(), game.Server.State.PlayerRows("take_overs").Single()["client_id"]);

                    // Closing the popup restarts the game: the take-over controller goes away, the
                    // title returns, and the initial settings have been requested twice, once for
                    // each start.
                    view.OnClickedSuccessPopupWindowCloseButton();
                    game.WaitFor(() => Game.Find<TakeOverController>() == null && Game.Find<Titles.TopView>() != null
                        && game.Server.Requests.Count(r => r.Path == "settings/get_initial_settings") == 2);
                }
            });
        }

        [Fact]
        public void MaintenanceOnTheServerShowsTheNoticeAndReloadReturnsWhenItEnds()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var menu = game.HeaderMenu();
                    // Maintenance began ten minutes ago and lasts two more hours, so tapping
                    // Setting must land on the maintenance screen instead of settings.
                    var began = DateTime.Now.AddMinutes(-10);
                    SetMaintenance(game, began, DateTime.Now.AddHours(2));
                    menu.OnClickedSettingButton();
                    game.WaitFor(() => Game.Find<MaintenanceController>() != null);
                    var top = Game.Find<Maintenances.TopView>();
                    Assert.Equal("定期メンテナンスを実施しています。", Game.Text(top, "_maintenanceContent"));
                    // The time range must begin with the start time formatted as month, day, hour
                    // and minute, in local time.
                    Assert.StartsWith(began.ToString("MM月dd日 HH:mm"), Game.Text(top, "_maintenanceTimeRange"));
                    Assert.Null(Game.Find<SettingController>());

                    // Moving the end one minute into the past and pressing reload must return the
                    // game to the title.
                    SetMaintenance(game, began, DateTime.Now.AddMinutes(-1));
                    Game.Find<MaintenanceController>().OnClickedReloadButton();
                    game.WaitFor(() => Game.Find<Titles.TopView>() != null && Game.Find<MaintenanceController>() == null);
                }
            });
        }

        [Fact]
        public void ClearCacheOnTheTitleEmptiesTheCachesAndDownloadsAgain()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var top = game.Title();
                    // A file written into the images folder under the temporary cache path shows
                    // whether clearing really deletes files.
                    var cached = Path.Combine(Application.temporaryCachePath, "images", "cached-image");
                    Directory.CreateDirectory(Path.GetDirectoryName(cached));
                    File.WriteAllText(cached, "image");

                    top.OnClickedClearCacheButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    // Confirming the dialog must delete the file straight away.
                    Assert.False(File.Exists(cached));
                    // The title's voice asset and the initial settings must then each be requested
                    // a second time, and the download window must show 100%.
                    game.WaitFor(() => game.Server.Requests.Count(r => r.Path == "titles/get_title_voice_asset") == 2);
                    Assert.Equal(2, game.Server.Requests.Count(r => r.Path == "settings/get_initial_settings"));
                    Assert.Equal("100%", Game.Text(top, "_assetBundleLoadWindow/_percent"));
                }
            });
        }

        [Fact]
        public void AWrongTakeOverPasswordIsRefusedAndNothingIsBound()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    // The server holds "secret42", while the entered password differs from it.
                    game.Server.State.Player["take_over_password"] = "secret42";
                    game.Title().OnClickedTakeOverButton();
                    game.WaitFor(() => Game.Find<TakeOvers.TakeOverView>() != null);
                    var view = Game.Find<TakeOvers.TakeOverView>();
                    var popup = view.transform.Find("_successPopupWindow").gameObject;
                    Assert.False(popup.activeSelf); // the scene keeps it hidden until a take-over succeeds
                    Child<InputField>(view, "_codeInputField").text = (string)game.Server.State.Player["take_over_code"];
                    Child<InputField>(view, "_passwordInputField").text = "wrong-one";
                    view.OnClickedCodeTakeOverButton();
                    // The server refusal must show the mismatch message in a dialog, keep the
                    // success popup hidden and store no take-over row.
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Equal("引き継ぎコードまたはパスワードが正しくありません", Game.Text(Game.Dialog(), "_message"));
                    Assert.False(popup.activeSelf);
                    Assert.Empty(game.Server.State.PlayerRows("take_overs"));
                }
            });
        }

        [Fact]
        public void APasswordShorterThanTheServerMinimumIsNotSent()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var view = Child<UserSettingView>(OpenSettings(game), "_userSettingWindow");
                    view.OnClickedOpenTakeOverPasswordView();
                    // A three-character password must be refused before sending. The dialog names
                    // the six-character minimum, no update request reaches the server, and the
                    // stored password stays null.
                    Child<InputField>(view, "_takeOverPasswordView/_takeOverPasswordField").text = "abc";
                    Child<TakeOverPasswordView>(view, "_takeOverPasswordView").OnClickedUpdateTakeOverPasswordButton();
                    game.WaitFor(() => Game.Dialog() != null);
                    Assert.Contains("6文字以上", Game.Text(Game.Dialog(), "_message"));
                    Assert.DoesNotContain(game.Server.Requests, r => r.Path == "settings/update_take_over_password");
                    Assert.Null(game.Server.State.Player["take_over_password"]);
                }
            });
        }

        [Fact]
        public void LinkingPlayGamesLinkedByAnotherDeviceTakesThatAccountOver()
        {
            Isolated.Run(() =>
            {
                using (var game = new Game())
                {
                    var view = Child<LinkSettingView>(OpenSettings(game), "_linkSettingWindow");
                    // Unlinks first, so that the later tap goes through the link path again.
                    Child<Button>(view, "_gameCenterOffButton").onClick.Invoke();
                    game.WaitFor(() => Child<Button>(view, "_gameCenterOnButton").gameObject.activeSelf);
                    lock (game.Server.State)
                    {
                        // Under the state lock, plants a link keyed by this device's global id
                        // with the 2: prefix, naming another client as its owner.
                        game.Server.State.SocialLinks["2:" + GlobalId()] = "old-device";
                    }

                    // Linking now meets the existing link. After the first dialog is confirmed,
                    // the completion message must appear, the link must point to this client, and
                    // the single take-over row must have method social.
                    Child<Button>(view, "_gameCenterOnButton").onClick.Invoke();
                    game.WaitFor(() => Game.Dialog() != null);
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Dialog() != null && Game.Text(Game.Dialog(), "_message") == "引き継ぎが完了しました");
                    Assert.Equal(AccountService.SharedInstance.GetOrCreateAccount(), game.Server.State.SocialLinks["2:" + GlobalId()]);
                    Assert.Equal("social", game.Server.State.PlayerRows("take_overs").Single()["method"]);
                    // Confirming the completion dialog must go back to the title.
                    Game.Dialog().OnClickedSubmitButton();
                    game.WaitFor(() => Game.Find<Titles.TopView>() != null);
                }
            });
        }

        /// <summary>The global id this device keeps in its Play Games saved game.</summary>
        static string GlobalId()
        {
            string id = null;
            // Returns whatever the callback has set by the time GetGlobalId returns; a callback
            // that runs later leaves the result null.
            GamePlatform.GetGlobalId(globalId => id = globalId);
            return id;
        }
    }
}
