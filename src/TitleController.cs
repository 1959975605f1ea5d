/*
 * Title scene controller. onWillAppear reads an initialize flag from the parameters that
 * GenerateParameter builds, then finishes at once. onAppear shows the top view with that flag.
 * When the flag is set and an account is marked connected, it re-authenticates with the social
 * platform and asks the server to register a take-over setting, relaunching the app after a
 * take-over when a synchronizable setting exists. The back button offers to quit.
 */
using GameKit;
using Lorderix.API.Settings;
using Lorderix.API.Tutorials;
using Lorderix.Structures;
using Lorderix.Titles;
using UnityEngine;

namespace Lorderix
{
    public class TitleController : AppSceneController
    {
        [SerializeField] TopView _topView;
        /// <summary>
        /// Stays false unless parameters with "initialize" are passed. It is assigned only when
        /// parameters exist, so otherwise it keeps its earlier value.
        /// </summary>
        bool _requestInitialize;

        public static string SceneName
        {
            get
            {
                return "Title";
            }
        }

        protected override BgmType BGM
        {
            get
            {
                return BgmType.Title;
            }
        }

        public static ControllerParameter GenerateParameter(bool initialize)
        {
            return new ControllerParameter()
            {
                { "initialize", initialize }
            };
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            if(controllerParameter != null)
            {
                // Reads the same key that GenerateParameter writes.
                _requestInitialize = controllerParameter.GetValue<bool>("initialize");
            }
            
            if(completion != null)
            {
                completion(ControllerTransitionStatus.Completed);
            }
        }

        protected override void onAppear()
        {
            // フロント情報表示
            _topView.Show(_requestInitialize);
            
            // 初回起動時、引き継ぎ成功時の名前帰り
            if(_requestInitialize && GamePlatform.IsAccountConnected())
            {
                // The connected flag is cleared first and set to true again only inside the server
                // response callback. A failed authentication or an empty global id therefore
                // leaves it false.
                GamePlatform.SetAccountConnected(false);
                
                // 引き継ぎでのSocial.localUserの挙動が不安定。
                // 明示的に再認証
                SingletonInstance<GameSocial>.SharedInstance.AuthenticateAsync(success => {
                
                    if(success)
                    {
                        SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Default);
                        GamePlatform.GetGlobalId(globalId => {
                        
                            // The loading view is hidden before the id check, so it is not left
                            // showing when the flow stops on an empty id.
                            SingletonInstance<Loading>.SharedInstance.Hide();
                            if(string.IsNullOrEmpty(globalId))
                            {
                                return;
                            }
                        
                            var request = new CreateSocialTakeOverSettingRequest(globalId);
                            CommunicateServer<CreateSocialTakeOverSettingResponse>(request, Loading.LoadingViewType.Default, response =>
                            {
                                GamePlatform.SetAccountConnected(true);
                                // The take-over runs only when the server reports a synchronizable
                                // setting, and the application is relaunched after it.
                                if(response.SynchronizableSettingExists)
                                {
                                    GamePlatform.TakeOver(globalId, () => {
                                        AppApplication.RelaunchApplication();
                                    });
                                }
                            });
                        });
                    }
                });
            }

            // BGM restarts on every appearance, independently of the asynchronous take-over flow
            // above.
            CommonAudioPlayer.StopBGM();
            PlayBGM();
        }

        public override void OnClickedBackButton()
        {
            ModalDialog.ShowYesNo("確認", "アプリケーションを終了しますか？", (yes) =>
            {
                if(yes)
                {
                    Application.Quit();
                }
            } , ModalDialog.SizeType.S);
        }

        // テスト用のため使用しない
        public void OnClickedTutorialResetButton()
        {
            var request = new TutorialResetRequest();
            
            CommunicateServer<API.EmptyResponse>(request, response =>
            {
                ModalDialog.ShowOK("完了", "リセットしました" ,null , ModalDialog.SizeType.S);
            });
        }
    }
}
