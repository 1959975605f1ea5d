/*
 * Drives the account-linking settings panel: a Twitter link row and a GameCenter/PlayGames
 * takeover on/off button pair. Show picks the platform text, asks the server for the linked
 * Twitter screen name through UpdateView, and sets the on/off buttons from the caller's flag. The
 * Twitter button starts server-side authorization and opens the authorize URL; when the app
 * resumes, OnApplicationPause re-queries the name, and the _updateTwitter flag makes that refresh
 * report a failed link. Turning takeover on chains platform authentication, a global id lookup and
 * a server create request, and may replace the current data by taking over another account and
 * switching to MainController.
 */
using System;
using System.Text;
using Lorderix.API;
using Lorderix.API.Twitter;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using StartAuthorizationResponse = Lorderix.API.Twitter.StartAuthorizationResponse;
using GetTwitterScreenNameResponse = Lorderix.API.Settings.GetTwitterScreenNameResponse;
using GetTwitterScreenNameRequest = Lorderix.API.Settings.GetTwitterScreenNameRequest;

namespace Lorderix.Settings
{
    public class LinkSettingView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _signUp;  // 連携する
        [SerializeField]
        private GameObject _changeAccount;  // 紐付先を変更する
        [SerializeField]
        private Text _userName;
        [SerializeField]
        private Text _gameCneterTitleText;  // Text about GameCenter/PlayGames
        [SerializeField]
        private Text _gameCenterDescriptionText;  // Text about GameCenter/PlayGames
        [SerializeField]
        private Button _gameCenterOnButton;  // GameCenter/PlayGamesのロードの引き継ぎをオンにする
        [SerializeField]
        private Button _gameCenterOffButton;  // GameCenter/PlayGamesのロードの引き継ぎをオフにする

        /// <summary>
        /// Set only once a Twitter authorization start has succeeded; the next UpdateView consumes
        /// it, showing an error if no screen name came back, and then clears it so ordinary
        /// refreshes stay silent.
        /// </summary>
        private bool _updateTwitter;

        public void Show(bool socialTakeOverSettingExists)
        {
            // Set title and description from game platform
            if (GamePlatform.GetGameCenterType() == GamePlatform.Type.SavedGame)
            {
                _gameCneterTitleText.text = "PlayGames連携";
                _gameCenterDescriptionText.text = "PlayGamesアカウントとプレイ中のデータを接続することで、異なる端末間で同じデータを使用できるようになります";
            }
            else
            {
                _gameCneterTitleText.text = "GameCenter連携";
                _gameCenterDescriptionText.text = "GameCenterアカウントとプレイ中のデータを接続することで、異なる端末間で同じデータを使用できるようになります";
            }
            // UpdateView finishes later in a server callback, while RefreshGameCenterStatus
            // applies at once from the flag passed in.
            UpdateView();
            RefreshGameCenterStatus(socialTakeOverSettingExists);
        }

        /// <summary>
        /// Exactly one of the two buttons is visible: connected true shows the Off button, false
        /// shows the On button.
        /// </summary>
        private void RefreshGameCenterStatus(bool connected)
        {
            _gameCenterOnButton.gameObject.SetActive(!connected);
            _gameCenterOffButton.gameObject.SetActive(connected);

            // This method runs on every Show and after each toggle, so clearing before adding
            // keeps one handler per button; without it handlers would stack and a single click
            // would start the flow several times.
            _gameCenterOnButton.onClick.RemoveAllListeners();
            _gameCenterOnButton.onClick.AddListener(OnClickedGameCenterOnButton);

            _gameCenterOffButton.onClick.RemoveAllListeners();
            _gameCenterOffButton.onClick.AddListener(OnClickedGameCenterOffButton);
        }

        public void OnClickedTwitterButton()
        {
            var request = new StartAuthorizationRequest();
            AppSceneController.CommunicateServer<StartAuthorizationResponse>(request, response =>
            {
                // Flagged before the URL opens, so the UpdateView triggered when the app resumes
                // knows to check whether linking worked.
                _updateTwitter = true;
                response.OpenAuthorizeURL();
            });
        }

        private void OnClickedGameCenterOnButton()
        {
            // Each asynchronous stage shows its own loading overlay and hides it in its callback
            // before the next stage shows a new one.
            SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Default);
            SingletonInstance<GameSocial>.SharedInstance.AuthenticateAsync(success =>
            {
                SingletonInstance<Loading>.SharedInstance.Hide();
                if (success)
                {
                    SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Default);
                    GamePlatform.GetGlobalId(globalId =>
                    {
                        SingletonInstance<Loading>.SharedInstance.Hide();
                        // A null or empty global id ends the flow silently: no server request is
                        // sent and the buttons keep their current state.
                        if (string.IsNullOrEmpty(globalId)) { return; }

                        var request = new API.Settings.CreateSocialTakeOverSettingRequest(globalId);
                        AppSceneController.CommunicateServer<API.Settings.CreateSocialTakeOverSettingResponse>(request, Loading.LoadingViewType.Default, response =>
                        {
                            // 他に良いアカウントデータがない
                            if (!response.SynchronizableSettingExists)
                            {
                                // The server found no other synchronizable data, so this device's
                                // data stays and is simply marked connected, switching to the Off
                                // button.
                                RefreshGameCenterStatus(true);
                                GamePlatform.SetAccountConnected(true);
                            }
                            else
                            {
                                // Another account's data exists; taking it over deletes the
                                // current data, so the user must confirm first.
                                var message = new StringBuilder();
                                message.AppendLine("引き継ぎ可能なアカウントが見つかりました。");
                                message.AppendLine("引き継ぎを行うと現在実行中のデータは削除されます。");
                                message.AppendLine("現在のデータを削除したくない場合は別のアカウントを設定してください。");
                                message.Append("引き継ぎを行いますか？");
                                // 現在のデータを削除するか確認
                                ModalDialog.ShowYesNo("確認", message.ToString(), yes =>
                                {
                                    // Answering no leaves the buttons and the connected flag
                                    // unchanged.
                                    if (yes)
                                    {
                                        // The connected flag is set before TakeOver runs; the
                                        // restart below happens only after TakeOver's completion
                                        // callback and the OK dialog.
                                        GamePlatform.SetAccountConnected(true);
                                        GamePlatform.TakeOver(globalId, () =>
                                        {
                                            // ゲームを再起動
                                            ModalDialog.ShowOK("確認", "引き継ぎが完了しました", () =>
                                            {
                                                // Switching to MainController with a full-screen
                                                // loading view reloads the game on top of the
                                                // taken-over data.
                                                AppApplication.SwitchController<MainController>(new ControllerParameter(),null,null,Loading.LoadingViewType.FullScreen); },
                                                ModalDialog.SizeType.S);
                                        });
                                    }
                                }, ModalDialog.SizeType.M);
                            }
                        });
                    });
                }
            });
        }

        private void OnClickedGameCenterOffButton()
        {
            var request = new API.Settings.DestroySocialTakeOverSettingRequest();
            SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Default);
            // The overlay is hidden only inside the response callback, and the button swap and
            // flag change happen only once the server has answered.
            AppSceneController.CommunicateServer<API.Settings.DestroySocialTakeOverSettingResponse>(request, response =>
            {
                SingletonInstance<Loading>.SharedInstance.Hide();
                RefreshGameCenterStatus(false);
                GamePlatform.SetAccountConnected(false);
            });
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // pauseStatus false means the app has resumed, such as returning after
            // OpenAuthorizeURL, so the link state is fetched again.
            if (!pauseStatus)
            {
                UpdateView();
            }
        }
        
        private void UpdateView()
        {
            var request = new GetTwitterScreenNameRequest();
            AppSceneController.CommunicateServer<GetTwitterScreenNameResponse>(request, response =>
            {
                _userName.text = response.TwitterScreenName;
                // A null or empty name counts as not linked: the sign-up object shows and the
                // change-account object hides.
                var userExists = !string.IsNullOrEmpty(response.TwitterScreenName);
                _signUp.gameObject.SetActive(!userExists);
                _changeAccount.gameObject.SetActive(userExists);
                
                // Example: the user starts Twitter linking, backs out without authorizing and
                // returns; the name comes back empty while _updateTwitter is true, so the failure
                // dialog appears.
                if (_updateTwitter && !userExists)
                {
                    ModalDialog.ShowOK("エラー", "Twitter連携に失敗しました",null, ModalDialog.SizeType.S);
                }
                _updateTwitter = false;
            });
        }
    }
}
