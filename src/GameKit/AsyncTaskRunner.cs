/*
 * Runs coroutines on hidden runner components and returns an AsyncTask handle that can stop them.
 * Each public run call adds a fresh runner component to one shared GameObject that persists across
 * scene loads. The runner starts the routine, either wrapped in a Task through StartCoroutineAsync
 * or directly on the main thread, plus a second coroutine that waits for it to end. When the work
 * ends, the runner destroys itself, invokes the completion once and disposes the handle, so a
 * later Stop does nothing. Calling Stop earlier halts the coroutines, destroys the runner and
 * drops the completion.
 */
using System;
using System.Collections;
using CielaSpike;
using UnityEngine;

namespace GameKit {

    public class AsyncTaskRunner : MonoBehaviour {

        // <summary>
        //   Managerへのアクセス用
        // </summary>
        static GameObject _gameObject;

        private static AsyncTaskRunner Create() {

            // The Unity null check also recreates the object if it was destroyed, and
            // DontDestroyOnLoad keeps it alive across scene loads.
            if (!_gameObject) {
                _gameObject = new GameObject("AsyncTaskRunner");
                DontDestroyOnLoad(_gameObject);
            }

            AsyncTaskRunner asyncTaskRunner = _gameObject.AddComponent<AsyncTaskRunner>();

            return asyncTaskRunner;
        }

        AsyncTask Run(IEnumerator routine, Action completion) {
            Task task;
            this.StartCoroutineAsync(routine, out task);

            AsyncTask processingTask = new AsyncTask(() => {
                // A destroyed component tests false, so StopAllCoroutines is only called on a live
                // runner.
                if (this) {
                    StopAllCoroutines();
                }
                Destroy(this);

                // Clearing the captured completion ensures a stopped run never invokes it.
                completion = null;

                if (task != null) {
                    task.Cancel();
                }
            });

            // Here the completion runs before the handle is disposed, so inside the completion
            // Disposed is still false.
            StartCoroutine(run(task, () => {
                Destroy(this);
                task = null;
                if (completion != null){
                    completion();
                    completion = null;
                }

                if (processingTask != null) {
                    processingTask.Dispose();
                    processingTask = null;
                }
            }));
            return processingTask;
        }

        IEnumerator run(Task task, Action completion) {
            yield return task.Wait();
            if (completion != null) {
                completion();
                completion = null;
            }
        }

        AsyncTask RunMainThread(IEnumerator routine, Action completion) {
            AsyncTask processingTask = new AsyncTask(() => {
                if (this) {
                    StopAllCoroutines();
                }
                Destroy(this);

                completion = null;
            });

            // Here the handle is disposed before the completion runs, so inside the completion
            // Disposed is already true and Stop does nothing.
            StartCoroutine(runMainThread(routine, () => {
                Destroy(this);

                if (processingTask != null) {
                    processingTask.Dispose();
                    processingTask = null;
                }
    
                if (completion != null){
                    completion();
                    completion = null;
                }
            }));
            return processingTask;
        }

        IEnumerator runMainThread(IEnumerator routine, Action completion) {
            // Yielding the enumerator runs it as a nested coroutine, and execution resumes only
            // after it has finished.
            yield return routine;
            if (completion != null) {
                completion();
                completion = null;
            }
        }

        /// <summary>
        ///     <para>@ja Coroutine処理の生成</para>
        ///     <para>@en Generation of Coroutine processing</para>
        /// </summary>
        public static AsyncTask RunCoroutine(IEnumerator routine, Action completion) {
            return Create().Run(routine, completion);
        }

        public static AsyncTask RunMainThreadCoroutine(IEnumerator routine, Action completion = null) {
            return Create ().RunMainThread(routine, completion);
        }

        /// <summary>
        /// Stops and destroys every runner component, but the shared GameObject itself stays.
        /// </summary>
        public static void DestroyAll() {
            if (_gameObject) {
                var runners = _gameObject.GetComponents<AsyncTaskRunner> ();
                foreach (var r in runners) {
                    if (r) {
                        r.StopAllCoroutines();
                    }
                    Destroy(r);
                }
            }
        }
    }
}
