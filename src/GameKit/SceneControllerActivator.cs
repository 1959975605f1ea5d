/*
 * Loads scenes that each hold a Controller and switches between them one request at a time.
 * Replace and AddSub reject a request while IsActivating is set; otherwise they run LoadSceneAsync
 * on the main thread, which loads the scene additively, finds its first Controller and lets
 * OnWillAppear decide. On success, Replace unloads the active scene and all sub controllers and
 * makes the new scene active and the new root, while AddSub records the controller as a sub
 * controller. OnAppear, the completion and, for Replace, OnReplaceCompleted follow. On failure the
 * new scene is unloaded. The file also defines the base Controller, the parameter dictionary and
 * the transition status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace GameKit {
    /// <summary>
    ///     <para>@ja Manager for SceneController that activates.</para>
    ///     <para>@en Manager for SceneController that activates.</para>
    /// </summary>
    /// <remarks>
    ///     <para>@ja アクティベートされたSceneControllerのマネージャです。</para>
    ///     <para>@en Manager for SceneController that activates.</para>
    /// </remarks>
    public class SceneControllerActivator : SingletonInstance<SceneControllerActivator>, IControllerActivator {

        public delegate void VoidDelegate();

        /// <summary>
        ///     <para>@ja replaceが完了した際に呼ばれるイベントです。</para>
        ///     <para>@en This event is called when replace is completed.</para>
        /// </summary>
        public VoidDelegate OnReplaceCompleted;

        /// <summary>
        /// Set when a request is accepted and cleared on every exit from LoadSceneAsync. While it
        /// is set, further requests fail at once.
        /// </summary>
        public bool IsActivating { get; private set; }

        IController _currentRootController;

        ///<summary>
        ///     <para>@ja 現在のCurrentControllerを取得します。</para>
        ///     <para>@en Gets current CurrentController.</para> 
        ///</summary>
        public IController CurrentRootController {
            get {
                if (_currentRootController == null) {
                    // Looked up lazily when nothing is cached, taking any Controller found in the
                    // loaded scenes. Replace later sets it explicitly.
                    _currentRootController = FindObjectOfType<Controller>();
                }
                return _currentRootController;
            }
            private set {
                _currentRootController = value;
            }
        }


        List<IController> _subControllers = new List<IController>();

        ///<summary>
        ///     <para>@ja 追加されているすべてのSubControllerを取得します。</para>
        ///     <para>@en Gets all the SubControllers added.</para> 
        ///</summary>
        public List<IController> SubControllers { get { return _subControllers; } }

        private enum LoadMode {
            Replace,
            Additive
        }

        /// <summary>
        /// completedAction may be null, but failedAction is invoked directly when a request is
        /// rejected or fails.
        /// </summary>
        public void Replace(Type controllerType, ControllerParameter controllerParameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) {

            if (!ActivateRequestIsAcceptable) {
                failedAction(ControllerTransitionStatus.Failed);
                return;
            }
            // Set before the coroutine starts, so a second call in the same frame is rejected.
            IsActivating = true;

            // The returned AsyncTask is discarded, so a load that has started cannot be stopped
            // from here.
            AsyncTaskRunner.RunMainThreadCoroutine(LoadSceneAsync(LoadMode.Replace, controllerType, controllerParameter, completedAction, failedAction), null);
        }

        /// <summary>
        ///     <para>@ja 指定したControllerに置き換えます。</para>
        ///     <para>@en Replaces with the specified Controller.</para>
        /// </summary>
        /// <typeparam name="T">@ja 新規作成するControllerの型<para>@en Type of the Controller to create</para></typeparam> 
        /// <param name="controllerParameter">@ja 新規作成するControllerに渡すパラメータ<para>@en Parameters passed to the controller to create anew.</param>
        /// <param name="completedAction">@ja 新規作成を開始できるようになった場合に実行します。<para>@en Executes the case that became available to start a new creation.</param>
        /// <param name="failedAction">@ja 新規作成を開始できなかった場合に実行します。<para>@en Execute if not able to start a new creation.</param>
        public void Replace<T>(ControllerParameter controllerParameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) where T : IController {
            Replace(typeof(T), controllerParameter, completedAction, failedAction);
        }

        public void Replace<T>(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> failedAction = null) where T : IController {
            // Forwards the request with no completion callback.
            Replace<T>(controllerParameter, null, failedAction);
        }

        public void AddSub<T>(ControllerParameter controllerParameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) where T : IController {
            AddSub(typeof(T), controllerParameter, completedAction, failedAction);
        }

        public void AddSub(Type controllerType, ControllerParameter controllerParameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) {

            if (!ActivateRequestIsAcceptable) {
                failedAction(ControllerTransitionStatus.Failed);
                return;
            }
            IsActivating = true;

            AsyncTaskRunner.RunMainThreadCoroutine(LoadSceneAsync(LoadMode.Additive, controllerType, controllerParameter, completedAction, failedAction), null);
        }

        public void Remove(IController controller) {
            if (controller == null) return;

            // The controller is notified before its scene is unloaded.
            controller.OnDisappear ();

            // The scene is found through the controller's GameObject property, so an override of
            // that property changes which scene is unloaded.
            SceneManager.UnloadScene(controller.GameObject.scene.name);

            SubControllers.Remove (controller);
        }

        public bool IsLoadedController<T>() where T : IController {
            string sceneName = SceneController.GetSceneName (typeof(T));
            // Resolves the name the same way a load does, so this reports on the exact scene that
            // Replace or AddSub would load.
            return SceneManager.GetSceneByName (sceneName).isLoaded;
        }

        bool ActivateRequestIsAcceptable { get { return !IsActivating; } }

        IEnumerator LoadSceneAsync( LoadMode loadMode, Type controllerType, ControllerParameter parameter, Action<IControllerTransitionStatus, IController> completedAction, Action<IControllerTransitionStatus> failedAction) {
            string sceneName = SceneController.GetSceneName (controllerType);

            // A scene that is already loaded cannot be loaded twice, so the request fails with
            // Failed and the flag is cleared.
            if (SceneManager.GetSceneByName (sceneName).isLoaded) {
                IsActivating = false;
                failedAction(ControllerTransitionStatus.Failed);
                yield break;
            }

            EventSystem previousEventSystem = EventSystem.current;
            // The current EventSystem is saved and cleared during the load. It is restored on
            // failure and after an additive load, but Replace leaves it as it is after loading.
            EventSystem.current = null;

            // Even Replace loads additively. The old scene is removed only after the new
            // controller confirms, so a failed transition leaves the old scene in place.
            var request = SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Additive);
            yield return request;
            
            var loadScene = SceneManager.GetSceneByName(sceneName);

            Controller controller = null;

            foreach (var rootObject in loadScene.GetRootGameObjects()) {
                // Searches inactive children too, and stops at the first root object that contains
                // a Controller.
                controller = rootObject.GetComponentInChildren<Controller>(true);
                if (controller) {
                    break;
                }
            }

            // IsActivating stays set until the controller invokes this callback, so a controller
            // that never calls it blocks every later request.
            controller.OnWillAppear (parameter, (status => {
                if (!status.IsCompleted) {
                    // On failure, the new scene is unloaded and the controller's own status is
                    // passed to failedAction.
                    SceneManager.UnloadScene(sceneName);
                    EventSystem.current = previousEventSystem;             
                    IsActivating = false;
                    failedAction(status);
                    return;
                }

                if (loadMode == LoadMode.Replace) {
                    // Only sub controllers receive OnDisappear here; the old active scene is
                    // unloaded directly.
                    SceneManager.UnloadScene (SceneManager.GetActiveScene ().name);
                    // Remove deletes the first entry on each pass, so reading the first item
                    // repeatedly drains the list without changing it during a foreach.
                    while (SubControllers.Count > 0) {
                        Remove (SubControllers [0]);
                    }

                    // Making the new scene active and caching its controller as the root completes
                    // the swap.
                    SceneManager.SetActiveScene(loadScene);
                    CurrentRootController = controller;

                } else {
                    EventSystem.current = previousEventSystem;             
                    SubControllers.Add(controller);
                }
                
                // Cleared before OnAppear and the callbacks run, so they may start a new Replace
                // or AddSub.
                IsActivating = false;
                
                controller.OnAppear ();
                
                if (completedAction != null) {
                    completedAction (status, controller);
                }

                if (loadMode == LoadMode.Replace) {
                    //シーンAからBへロードした時にシーンAの状態で一発だけサウンドが鳴ったりする事象が発生したので、シーンAからBの切り替わり完了のタイミングでイベント通知するよう追加
                    if (OnReplaceCompleted != null) {
                        OnReplaceCompleted ();
                    }
                }

            }));
        }
    }

    /// <summary>
    ///     <para>@ja Controllerの基本クラス</para>
    ///     <para>@en Base class of Controller</para>
    /// </summary>
    public class Controller : MonoBehaviour, IController {

        /// <summary>
        /// The default completes at once, so a plain controller activates in the same step in which
        /// its scene finished loading.
        /// </summary>
        public virtual void OnWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion) {
            completion(ControllerTransitionStatus.Completed);
        }

        public virtual void OnAppear() {}

        public virtual void OnDisappear() {}

        public virtual void OnCancelWillAppear() {}

        /// <summary>
        /// Remove unloads the scene of the object returned here.
        /// </summary>
        public virtual GameObject GameObject {
            get {
                return gameObject;
            }
        }
    }

    /// <summary>
    ///     <para>@ja コントローラ作成時に渡すパラメータ</para>
    ///     <para>@en 		Parameter passed when creating the controller</para>
    /// </summary>
    public class ControllerParameter : Dictionary<string, object> {

        public ControllerParameter() :base () {
        }

        /// <summary>
        /// Copies every entry from src into a new dictionary, so later changes to src do not affect
        /// this parameter.
        /// </summary>
        public ControllerParameter(Dictionary<string, object> src) : base () {
            foreach (var o in src) {
                this.Add (o.Key, o.Value);
            }
        }
    }

    /// <summary>
    ///     <para>@ja コントローラ遷移ステータスの標準ユーティリティクラス</para>
    ///     <para>@en Common utility class of the controller transition status</para>
    /// </summary>
    public class ControllerTransitionStatus : IControllerTransitionStatus {

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        
        public const int CompletedCode = 0;
        public const int FailedCode    = -1;
        public const int CanceledCode  = -2;
        
        /// <summary>
        /// These are shared instances. IsCompleted holds only for code 0, so Failed, Canceled and
        /// any other code count as not completed.
        /// </summary>
        public static readonly ControllerTransitionStatus Completed = new ControllerTransitionStatus(CompletedCode);
        public static readonly ControllerTransitionStatus Failed = new ControllerTransitionStatus(FailedCode);
        public static readonly ControllerTransitionStatus Canceled = new ControllerTransitionStatus(CanceledCode);

        public bool IsCompleted { get { return StatusCode == CompletedCode; } }

        public ControllerTransitionStatus(int statusCode) {
            StatusCode = statusCode;
        }

        /// <summary>
        /// Allows custom codes with a message; for example, code 3 gives IsCompleted as false.
        /// </summary>
        public ControllerTransitionStatus(int statusCode, string message) {
            StatusCode = statusCode;
            Message = message;
        }
    }
}
