/*
 * Boots the app from a persistent object: it loads the System scene additively, initializes crash
 * reporting, configuration, settings and services, then either shows a main or title controller
 * already in the scene directly or, for other controllers, first fetches initial settings and sets
 * up asset bundles. While running it reschedules BP and ST recovery notifications when user data
 * arrives, and relaunches after a long pause. Its static methods are the shared way to swap or
 * stack scene controllers: each shows a loading view, asks SceneControllerActivator for the
 * change, and hides the loading view on success or failure.
 */
using System;
using System.Collections;
using GameKit;
using UnityEngine;

namespace Lorderix
{
    public class AppApplication : MonoBehaviour
    {
        /// <summary>
        /// Set when the app is paused and cleared on resume; null means no pause is pending, so a
        /// resume without a recorded pause never relaunches.
        /// </summary>
        private DateTime? _pausedTime;

        /// <summary>
        /// Runs as a coroutine so it can wait for the System scene to finish loading before any
        /// service is set up.
        /// </summary>
        private IEnumerator Start()
        {
            // Dev時再生成して終了
            if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("System").isLoaded)
            {
                // An instance started while System is already loaded destroys its own object and
                // does nothing else.
                Destroy(gameObject);
                yield break;
            }

            // Keeps this object, and with it the pause and user callbacks, alive across later
            // scene changes.
            DontDestroyOnLoad(gameObject);
            
            // システムシーン
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("System", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            
            AppBugsnag.Initialize();
            SingletonGameObject<AppFoxPlugin>.SharedInstance.Initialize();
            
            AppConfig.Apply();
            SingletonInstance<LocalUserSetting>.SharedInstance.Create();

            Input.multiTouchEnabled = false;

            // Subscribed once here; each user received from now on reschedules the local recovery
            // notifications.
            SingletonInstance<UserService>.SharedInstance.OnReceiveUser += OnReceiveUser;

            // バックキーサービスの初期化
            Service<BackKeyService>.SharedInstance.Create();
            
            // シーン周り初期化
            ResetScene();
            
            // The controller placed in the scene being started; both branches below call
            // OnWillAppear on it.
            Controller initialController = FindObjectOfType<Controller>();

            // メインかタイトルはAPI取らないで始めちゃう
            if (initialController is MainController || initialController is TitleController)
            {
                // Only TitleController gets a parameter, built with initialize set to true;
                // MainController starts with null.
                ControllerParameter param = null;
                if (initialController  is TitleController)
                {
                    param = TitleController.GenerateParameter(initialize: true);
                }
                // When the transition completes the controller is shown; otherwise its game object
                // is destroyed.
                initialController.OnWillAppear(param, _transitionStatus =>
                {
                    if (_transitionStatus.IsCompleted)
                    {
                        initialController.OnAppear();
                    }
                    else
                    {
                        Destroy(initialController.gameObject);
                    }
                });
                // Ends here, so these two controllers never wait for initial settings or asset
                // setup.
                yield break;
            }
            
            
            // initial_settingsしたあとAssetボーダルしたりちょこいそうしてから始める
            var request = new API.Settings.GetInitialSettingsRequest();
            // Other controllers start only after this request succeeds and asset setup completes.
            ServerCommunicator.Load<API.Settings.GetInitialSettingsResponse>(request,
                onSuccess: _response =>
                {
                    // 最初に通信成功した時にPush通知を登録する
                    PushNotificationRegister.TryRegisterNotification();
                    
                    // AssetBundleVersion must already hold a value here, since reading Value on an
                    // empty nullable throws InvalidOperationException.
                    SingletonInstance<AssetInitializer>.SharedInstance.SetUp(
                        _response.AssetBundleBaseURL,
                        ServerConsts.AssetBundleVersion.Value,
                        _response.VariantLevel,
                        _response.InitialLoadAssets,
                        completion: (succeeded) =>
                        {
                            // Runs when asset setup finishes, with the same complete-or-destroy
                            // handling as the direct path but no parameter.
                            initialController.OnWillAppear(null, _transitionStatus =>
                            {
                                if (_transitionStatus.IsCompleted)
                                {
                                    initialController.OnAppear();
                                }
                                else
                                {
                                    Destroy(initialController.gameObject);
                                }
                            });
                        },
                        onProgressCallback: progress =>
                        {
                            Debug.Log(progress);
                        });
                });
        }

        /// <summary>
        /// While paused, local notifications are enabled; on resume they are disabled again and the
        /// pause length is compared with ServerConsts.ApplicationTimeoutInterval.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                _pausedTime = DateTime.Now;
                SingletonInstance<LocalNotificationManager>.SharedInstance.Enable();
            }
            else
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.Disable();
                if (_pausedTime.HasValue)
                {
                    // With the default interval of 600 seconds, a 12-minute pause relaunches the
                    // app while a 9-minute pause does not; exactly 600 seconds does not either,
                    // since the test is strict.
                    if (DateTime.Now - _pausedTime.Value > ServerConsts.ApplicationTimeoutInterval)
                    {
                        RelaunchApplication();
                    }
                    // Cleared in both cases so a later resume only measures a new pause.
                    _pausedTime = null;
                }
            }
        }

        /// <summary>
        /// Handles BP and ST the same way: a disabled setting or a full gauge cancels that
        /// notification, anything else schedules it for the time the gauge will be full.
        /// </summary>
        private void OnReceiveUser(User user)
        {
            if (!SingletonInstance<LocalUserSetting>.SharedInstance.BpNotification)
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.CancelNotification(NotificationType.RecoverBp);
            }
            else if (user.BpIsMax)
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.CancelNotification(NotificationType.RecoverBp);
            }
            else
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.SetNotification(NotificationType.RecoverBp, ServerConsts.BpRecoverNotificationMessage, user.BpWillBeMaxTime, ServerConsts.BpRecoverNotificationTitle);
            }
            
            if (!SingletonInstance<LocalUserSetting>.SharedInstance.StNotification)
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.CancelNotification(NotificationType.RecoverSt);
            }
            else if (user.StIsMax)
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.CancelNotification(NotificationType.RecoverSt);
            }
            else
            {
                SingletonInstance<LocalNotificationManager>.SharedInstance.SetNotification(NotificationType.RecoverSt, ServerConsts.StRecoverNotificationMessage, user.StWillBeMaxTime, ServerConsts.StRecoverNotificationTitle);
            }
        }
        
        /// <summary>
        /// Called at startup and by Redirect before replacing the controller, so no audio,
        /// scheduled notification or loading state carries over.
        /// </summary>
        private static void ResetScene()
        {
            // サウンドの停止
            Service<AudioPlayService>.SharedInstance.StopAll();
            
            // ローカル通知消し
            SingletonInstance<LocalNotificationManager>.SharedInstance.CancelAllNotifications();

            // ローディング初期化
            SingletonInstance<Loading>.SharedInstance.Initialize();
        }

        /// <summary>
        /// Replaces the current controller: the loading view is shown first and hidden after either
        /// outcome, whichever callback runs.
        /// </summary>
        public static void SwitchController(
            Type controllerType,
            ControllerParameter controllerParameter,
            Action<IController> completion = null,
            Action<IControllerTransitionStatus> failed = null,
            Loading.LoadingViewType loadingViewTye = Loading.LoadingViewType.FullScreen
        )
        {
            SingletonInstance<Loading>.SharedInstance.Show(loadingViewTye);

            SingletonInstance<SceneControllerActivator>.SharedInstance.Replace(
                controllerType,
                controllerParameter,
                (_status, controller) =>
                {
                    if (completion != null)
                    {
                        completion(controller);
                        completion = null; // ごくわずかに完了より早くエラーステータスが飛んでくることがあったので。
                    }
                    SingletonInstance<Loading>.SharedInstance.Hide();
                }, status =>
                {
                    // A supplied failed callback replaces the default handling entirely; without
                    // one, errors go to SwitchSceneErrorHandler.
                    if (failed != null)
                    {
                        failed(status);
                    }
                    else
                    {
                        var errorHandler = new SwitchSceneErrorHandler();
                        errorHandler.Handle(status);
                    }

                    SingletonInstance<Loading>.SharedInstance.Hide();
                });
        }

        /// <summary>
        /// Typed overload that only turns T into its Type; every argument must be given.
        /// </summary>
        public static void SwitchController<T>(
            ControllerParameter controllerParameter,
            Action<IController> onSuccess,
            Action<IControllerTransitionStatus> onFailed,
            Loading.LoadingViewType loadingViewTye
        ) where T : IController
        {
            SwitchController(typeof(T), controllerParameter, onSuccess, onFailed, loadingViewTye);
        }

        /// <summary>
        /// Shortest form: full-screen loading, no completion and default error handling.
        /// </summary>
        public static void SwitchController<T>(ControllerParameter controllerParameter = null) where T : IController
        {
            SwitchController(
                typeof(T),
                controllerParameter,
                completion: null,
                failed: null,
                loadingViewTye: Loading.LoadingViewType.FullScreen);
        }

        /// <summary>
        /// Stacks a sub controller on top of the current one instead of replacing it; there is no
        /// failure callback, so errors always go to SwitchSceneErrorHandler, and the loading view
        /// is hidden either way.
        /// </summary>
        public static void AddSubController(Type controllerType,
            ControllerParameter controllerParameter,
            Action<IController> completion,
            Loading.LoadingViewType loadingViewTye
        )
        {
            SingletonInstance<Loading>.SharedInstance.Show(loadingViewTye);

            SingletonInstance<SceneControllerActivator>.SharedInstance.AddSub(
                controllerType,
                controllerParameter, (_status, _controller) =>
                {
                    if (completion != null)
                    {
                        completion(_controller);
                    }
                    SingletonInstance<Loading>.SharedInstance.Hide();
                },
                _status => {
                    var errorHandler = new SwitchSceneErrorHandler();
                    errorHandler.Handle(_status);

                    SingletonInstance<Loading>.SharedInstance.Hide();
                });
        }

        public static void AddSubController<T>(ControllerParameter controllerParameter, Action<T> completion, Loading.LoadingViewType loadingViewTye) where T : AppSceneSubController
        {
            // The activator hands back an IController, which is cast to T before the caller's
            // completion runs.
            AddSubController(typeof(T), controllerParameter, a =>
            {
                if (completion != null)
                {
                    completion((T) a);
                }
            }, loadingViewTye);
        }
        
        /// <summary>
        /// Defaults to the smaller Default loading view, unlike the full-screen default of
        /// SwitchController.
        /// </summary>
        public static void AddSubController<T>(ControllerParameter controllerParameter = null, Action<T> completion = null) where T : AppSceneSubController
        {
            AddSubController<T>(controllerParameter, completion, Loading.LoadingViewType.Default);
        }

        public static void RemoveController(IController controller)
        {
            SingletonInstance<SceneControllerActivator>.SharedInstance.Remove(controller);
        }

        /// <summary>
        /// Chooses by type: subclasses of AppSceneSubController are stacked without resetting the
        /// scene; any other type, including AppSceneSubController itself since IsSubclassOf
        /// excludes the type, resets the scene and replaces the controller behind a full-screen
        /// loading view.
        /// </summary>
        public static void Redirect(Type controller, ControllerParameter controllerParameter)
        {
            if (controller.IsSubclassOf(typeof(AppSceneSubController)))
            {
                AddSubController(controller, controllerParameter, null, Loading.LoadingViewType.Default);
            }
            else
            {
                ResetScene();
                SwitchController(controller, controllerParameter, null, null, Loading.LoadingViewType.FullScreen);
            }
        }
        
        /// <summary>
        /// Used after a long pause; routes through Redirect with no parameter.
        /// </summary>
        public static void RelaunchApplication()
        {
            Redirect(typeof(MainController), null);
        }

        public static bool IsLoadedController<T>() where T : IController
        {
            return SingletonInstance<SceneControllerActivator>.SharedInstance.IsLoadedController<T>();
        }
    }
}
