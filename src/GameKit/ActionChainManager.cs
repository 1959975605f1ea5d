using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja アクションチェインの管理クラスです。</para>
  ///     <para>@en Management class of the action chain.</para>
  /// </summary>
  /// <remarks>
  ///     <para>@ja	 非同期処理のアクションをメインスレッドのフレームバッファ上で順番に実行します。複数のActionを割り込み無しに連続実行します。<para>
  ///     @en		 Executes an asynchronous action on the main thread frame buffer in turn. Consecutive actions are executed without interruptions.<para>
  /// </remarks>
  public class ActionChainManager {

    /// <summary>
    /// One step of the chain. A step may hold a wait, a plain action and an async action, and they
    /// run in that order.
    /// </summary>
    class ActionWrapper {

      /// <summary>
      ///     <para>@ja コールバック</para>
      ///     <para>@en Callback</para>
      /// </summary>
      public Action Action { set; get; }

      public Action<Action> AsyncAction { set; get; }

      /// <summary>
      ///     <para>@ja 処理を一時静止する時間</para>
      ///     <para>@en Time to stop the processing temporarily</para>
      /// </summary>
      public float? Duration { set; get; }

      public ActionWrapper(Action action, float? duration) {
        Action = action;
        Duration = duration;
      }

      public ActionWrapper(Action action) {
        Action = action;
      }

      public ActionWrapper(Action<Action> asyncAction) {
        AsyncAction = asyncAction;
      }

      public ActionWrapper(float? duration) {
        Duration = duration;
      }
    }

    /// <summary>
    ///     <para>@ja コールバックを保持しているリスト</para>
    ///     <para>@en List that holds the callback</para>
    /// </summary>
    List<ActionWrapper> wrappers;

    /// <summary>
    /// Private so instances come only from Create, which guarantees wrappers is never null.
    /// </summary>
    ActionChainManager() {
    }

    /// <summary>
    ///     <para>@ja アクションチェインを生成します。</para>
    ///     <para>@en Generates an action chain.</para>
    /// </summary>
    public static ActionChainManager Create() {
      return new ActionChainManager() {
        wrappers = new List<ActionWrapper>()
      };
    }

    /// <summary>
    ///     <para>@ja 	Addで指定したアクションを実行します。</para>
    ///     <para>@en 		以前に追加された非同期アクションをフレームレート(UpdateなどMainThread)毎に実行します。</para>
    /// </summary>
    public AsyncTask Execute() {
      // Runs the chain as a main-thread coroutine; Stop on the returned task halts it between
      // frames.
      return AsyncTaskRunner.RunMainThreadCoroutine(ChainExecuteCoroutine (), null);
    }

    /// <summary>
    ///     <para>@ja アクションを追加します。</para>
    ///     <para>@en Add Action.</para>
    /// </summary>
    public ActionChainManager Add(Action action) {
      wrappers.Add(new ActionWrapper(action));
      return this;
    }

    /// <summary>
    ///     <para>@ja 非同期アクションを追加します。</para>
    ///     <para>@en Add an asynchronous action.</para>
    /// </summary>
    public ActionChainManager Add(Action<Action> asyncAction) {
      wrappers.Add(new ActionWrapper(asyncAction));
      return this;
    }

    /// <summary>
    ///     <para>@ja 待機時間を追加します。</para>
    ///     <para>@en Add waiting time.</para>
    /// </summary>
    /// <param name="duration">@ja 待機する時間<para>@en Time to wait</param>
    /// <returns><para>@en ActionChain オブジェクト</para></returns>
    public ActionChainManager Wait(float duration) {
      wrappers.Add(new ActionWrapper(duration));
      return this;
    }

    IEnumerator ChainExecuteCoroutine() {

      // Adding steps while the chain is running changes the list during enumeration, and the next
      // step then throws.
      foreach (var wrapper in wrappers) {
        float? duration = wrapper.Duration;
        if (duration != null) {
          yield return new WaitForSeconds (duration.Value);
        }

        var action = wrapper.Action;
        // Each action is cleared once taken, so running Execute again replays only the Wait steps.
        wrapper.Action = null;
        if (action != null) {
          action ();
        }

        var asyncAction = wrapper.AsyncAction;
        wrapper.AsyncAction = null;

        if (asyncAction != null) {
          bool inAsyncAction = true;
          // The async action must call the given callback, or the chain waits forever; calling it
          // synchronously moves on without yielding a frame.
          asyncAction( () => {
            inAsyncAction = false;
          });
          while (inAsyncAction) {
            yield return null;
          }
        }
      }
    }
  }
}
