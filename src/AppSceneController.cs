/*
 * Base class for the app's scene controllers. The sealed OnWillAppear and OnAppear run shared
 * steps (timeout setting, hiding, cache release, session start, BGM and showing) and then call the
 * lowercase onWillAppear and onAppear hooks that subclasses override. The static CommunicateServer
 * helpers wrap ServerCommunicator.Load with the shared loading overlay. On the error path they act
 * on app-level results: asset bundle reset, required client update, maintenance and controller
 * replacement.
 */
using GameKit;
using UnityEngine;
using System;
using Lorderix.API;

namespace Lorderix
{
    public abstract class AppSceneController : SceneController
    {
        /// <summary>
        /// When left unassigned, Hide and Show toggle the controller's own GameObject.
        /// </summary>
        [SerializeField, Header("optional field : default root is controller")]
        private GameObject localRootGameObject;

        /// <summary>
        /// Subclasses can override this to change the server timeout that is applied whenever the
        /// controller is about to appear.
        /// </summary>
        virtual protected TimeSpan ControllerTimeoutInterval
        {
            get
            {
                return ServerConsts.ApplicationTimeoutIntervalDefault;
            }
        }

        abstract protected BgmType BGM { get; }

        public abstract void OnClickedBackButton();

        public sealed override void OnWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // The timeout is a shared static value, so it is set first and requests made in the
            // hook use this controller's interval.
            ServerConsts.ApplicationTimeoutInterval = this.ControllerTimeoutInterval;
            // The root stays hidden until OnAppear calls Show.
            this.Hide();

            // The asset cache is expired before Resources.UnloadUnusedAssets, which frees only
            // assets that nothing still references.
            SingletonInstance<AssetManager>.SharedInstance.ExpireAllCache();
            Resources.UnloadUnusedAssets();

            this.onWillAppear(controllerParameter, completion);
        }

        public string GetHierarchyPath(Transform self) {
            // Builds the path from the root down; for example, a "Button" under "Panel" under
            // "Canvas" gives "Canvas/Panel/Button".
            var parent = self.parent;
            var targetString = self.gameObject.name;

            while(parent != null) {
                targetString = parent.name + "/" + targetString;
                parent = parent.parent;
            }

            return targetString;
        }

        public sealed override void OnAppear()
        {
            // Runs on every appearance, before the BGM starts and the root is shown.
            FoxPlugin.sendStartSession();
            this.PlayBGM();
            this.Show();

            this.onAppear();
        }

        public void PlayBGM()
        {
            // For None no clip is looked up and no new clip is started.
            if (BGM == BgmType.None) {
                return;
            }
            var audioClip = SingletonInstance<AssetDictionary>.SharedInstance.Bgms[BGM];
            CommonAudioPlayer.PlayBGMAsync(audioClip, 1f);
        }

        protected void Hide()
        {
            getLocalRootGameObject().SetActive(false);
        }

        protected void Show()
        {
            getLocalRootGameObject().SetActive(true);
        }

        /// <summary>
        /// The default completes the transition at once and, unlike the subclass overrides, does
        /// not check completion for null.
        /// </summary>
        virtual protected void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            completion(ControllerTransitionStatus.Completed);
        }

        virtual protected void onAppear() {}

        private GameObject getLocalRootGameObject() {
          if (localRootGameObject != null) {
            return localRootGameObject;
          }
          return gameObject;
        }

        /// <summary>
        /// On failure the transition is reported as Failed. onSuccess must call switchCompletion
        /// itself, as the subclasses do, and switchCompletion is called without a null check.
        /// </summary>
        protected void CommunicateServerOnWillAppear<T>(ServerRequest request, Action<T> onSuccess, Action<IControllerTransitionStatus> switchCompletion) where T : ServerResponse, new()
        {
            CommunicateServer(request, Loading.LoadingViewType.Default, onSuccess, _ => switchCompletion(ControllerTransitionStatus.Failed));
        }

        public static void CommunicateServer<T>(ServerRequest request, Action<T> onSuccess) where T : ServerResponse, new()
        {
            CommunicateServer<T>(request, Loading.LoadingViewType.Default, onSuccess);
        }

        /// <summary>
        /// Every callback hides the loading view first. Both failure paths call onFailue if it is
        /// given, and only the third one also acts on the response's app status.
        /// </summary>
        public static void CommunicateServer<T>(ServerRequest request, Loading.LoadingViewType loadingViewType, Action<T> onSuccess, Action<T> onFailue = null) where T : ServerResponse, new()
        {
            SingletonInstance<Loading>.SharedInstance.Show(loadingViewType);

            ServerCommunicator.Load<T>(request, delegate(T response) {
                SingletonInstance<Loading>.SharedInstance.Hide();
                LogUtil.DebugLog("REST succeeded (" + request.URL + ")");
                onSuccess(response);
            }, delegate(T response) {
                SingletonInstance<Loading>.SharedInstance.Hide();

                if (onFailue != null) {
                    onFailue(response);
                }
            }, delegate(T response) {
                SingletonInstance<Loading>.SharedInstance.Hide();
                if (onFailue != null) {
                    onFailue(response);
                }

                // An asset bundle reset is checked before any status code: the stored version is
                // cleared and the app is relaunched.
                if (response.MustInitializeAssetBundle)
                {
                  ServerConsts.AssetBundleVersion = null;
                  AppApplication.RelaunchApplication();
                }
                else if (response.AppStatusCode == AppStatus.Code.ClientUpdateRequired)
                {

                  // The dialog opens the store page and relaunches the app when OK is pressed.
                  ModalDialog.ShowOK("アプリアップデート", "最新のアプリにアップデートしてください", ()=>{
                      Application.OpenURL("market://details?id=com.example.lorderix2");
                      AppApplication.RelaunchApplication();
                  }, ModalDialog.SizeType.S);
                }
                else if (response.AppStatusCode == AppStatus.Code.Maintenance)
                {
                  ControllerParameter parameter = MaintenanceController.GenerateParameter(response.Maintenance);
                  AppApplication.Redirect(typeof(MaintenanceController), parameter);
                }
                else if (response.AppStatusCode == AppStatus.Code.ReplaceController)
                {
                  ControllerParameter parameter = new ControllerParameter(response.AppControllerParams);
                  // The server names the target controller type as a string, which Type.GetType
                  // resolves; the parameters are built from AppControllerParams.
                  AppApplication.Redirect(Type.GetType(response.AppControllerName), parameter);
                }
                else
                {
                    // NOP
                }
            });
        }
    }
}
