/*
 * Title screen menu that gets asset bundles ready before the game starts. LoadAssetBundleCoroutine
 * tears down running tasks and loaded assets, waits for the cache, requests initial settings from
 * the server, and passes them to AssetInitializer while it updates a progress slider. The start
 * button checks _assetBundleIsReady, which stays false from the start of a load until the
 * initializer reports success, so the next start press retries a load that failed. The clear-cache
 * button wipes both caches and then runs the same load.
 */
using GameKit;
using Lorderix.API;
using Lorderix.API.Settings;
using Lorderix.API.Titles;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Titles
{
    /// <summary>
    /// タイトル画面-メニュー
    /// </summary>
    public class TopView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _assetBundleLoadWindow;
        [SerializeField]
        private Slider _downloadSlider;
        [SerializeField]
        private Text _percent;
        /// <summary>
        /// True by default, so after Show(false) the start button can go ahead without a load.
        /// </summary>
        private bool _assetBundleIsReady = true;
        public void Show(bool loadAssetBundle)
        {
            gameObject.SetActive(true);
            if (loadAssetBundle)
            {
                StartCoroutine(LoadAssetBundleCoroutine());
            }
        }
        /// <summary>
        /// アセットバンドルの読み込み 
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadAssetBundleCoroutine()
        {
            _assetBundleIsReady = false;
            _assetBundleLoadWindow.SetActive(true);
            _downloadSlider.maxValue = 1;
            _downloadSlider.value = 0;
            _percent.text = "0%";
            Loading.SharedInstance.Show(Loading.LoadingViewType.Default);
            // Running tasks and the previous asset setup are destroyed, and unused assets
            // unloaded, before setting up again.
            AsyncTaskRunner.DestroyAll();
            AssetInitializer.SharedInstance.Destroy();
            yield return Resources.UnloadUnusedAssets();
            // Polls every 0.2 seconds until Unity's Caching reports that it is enabled.
            while (!Caching.enabled)
            {
                yield return new WaitForSeconds(0.2f);
            }
            var request = new GetInitialSettingsRequest();
            AppSceneController.CommunicateServer<GetInitialSettingsResponse>(request, Loading.LoadingViewType.Default, response =>
            {
                // With no secret key, the account is regenerated and an error dialog is shown. The
                // method returns before asset setup, so readiness stays false.
                if (string.IsNullOrEmpty(AccountService.SharedInstance.SecretKey))
                {
                    AccountService.SharedInstance.RegenerateAccount();
                    ModalDialog.ShowOK("確認", "初期化中にエラーが発生しました");
                    return;
                }
                PushNotificationRegister.TryRegisterNotification();
                AssetInitializer.SharedInstance.SetUp(response.AssetBundleBaseURL, ServerConsts.AssetBundleVersion.Value, response.VariantLevel, response.InitialLoadAssets, succeeded =>
                {
                    Loading.SharedInstance.Hide();
                    _assetBundleLoadWindow.SetActive(false);
                    if (succeeded)
                    {
                        _assetBundleIsReady = true;
                        PlayTitleVoice();
                    }
                    else
                    {
                        ModalDialog.ShowOK("確認", "ファイルダウンロード中にエラーが発生しました");
                    }
                }, progress =>
                {
                    // Unity's object check skips the UI update if this view was destroyed before
                    // progress arrives.
                    if (this)
                    {
                        // The slider only moves forward, so a lower progress report never pulls it
                        // back.
                        if (progress > _downloadSlider.value)
                        {
                            _downloadSlider.value = progress;
                        }
                        // The label maps progress 0 to 1 onto 5% to 100%. For example, 0.5 gives 5
                        // + 47.5 = 52.5, which is shown as 52%.
                        _percent.text = ((int)Mathf.Lerp(5, 100, progress)) + "%";
                    }
                });
            }, failueResponse =>
            {
                // A failed request only closes the windows, and readiness stays false.
                Loading.SharedInstance.Hide();
                _assetBundleLoadWindow.SetActive(false);
            });
        }
        private void PlayTitleVoice()
        {
            // Skipped when the user has turned voice downloads off.
            if (!LocalUserSetting.SharedInstance.DownloadVoice)
            {
                return;
            }
            var request = new GetTitleVoiceAssetRequest();
            AppSceneController.CommunicateServer<GetTitleVoiceAssetResponse>(request, response =>
            {
                var voice = response.TitleVoiceAsset.Asset;
                CommonAudioPlayer.PlayVoiceAsync(voice);
            });
        }
        public void OnClickedClearCacheButton()
        {
            ModalDialog.ShowYesNo("確認", "キャッシュを削除すると新しくイラストや\nサウンドなどのファイルを取得しなおします。\nこれはファイルが破損している場合に効果があります。\n"
                + System.Environment.NewLine
                + "キャッシュを削除してよろしいですか？", yes =>
            {
                if (yes)
                {
                    Caching.CleanCache();
                    RawAssetDownloadClient.DestroyAllCacheFiles();
                    StartCoroutine(LoadAssetBundleCoroutine());
                }
            }, ModalDialog.SizeType.M);
        }
        public void OnClickedStartButton()
        {
            // Until assets are ready, pressing start begins a load instead of entering the game.
            if (!_assetBundleIsReady)
            {
                StartCoroutine(LoadAssetBundleCoroutine());
                return;
            }
            CommonAudioPlayer.StopVoice();
            // Tutorial users get only a server request with an empty handler here; all other users
            // switch to MypageController.
            if (UserService.SharedInstance.User.GameStatus.IsTutorial())
            {
                var request = new API.Tutorials.IndexRequest();
                AppSceneController.CommunicateServer<EmptyResponse>(request, response =>
                {
                });
            }
            else
            {
                AppApplication.SwitchController<MypageController>();
            }
        }
        public void OnClickedTakeOverButton()
        {
            AppApplication.AddSubController<TakeOverController>();
        }
        public void OnClickedTermsButton()
        {
            NativeUtil.OpenURL(GameKit.UrlUtil.Combine(AppConfig.APIBaseURL, "web_browser/helps/terms"));
        }
        public void OnClickedMailpageButton()
        {
            AppApplication.AddSubController<MailpageController>(null, _ => { });
        }
        public void OnClickedOpeningButton()
        {
            CommonAudioPlayer.StopVoice();
            var parameter = PlayMovieController.GenerateParameter("op.mp4");
            AppApplication.SwitchController<PlayMovieController>(parameter);
        }
    }
}
