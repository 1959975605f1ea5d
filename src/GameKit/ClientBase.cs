/*
 * Provides the shared polling of WWW requests for clients. RunNonRx stores the request and runs a
 * main-thread coroutine that waits for the request to finish or time out, then records StatusCode.
 * After that it invokes the subclass callback and disposes the request. Progress is read from this
 * state. Stop disposes the request, stops the coroutine so that the callback never runs, and
 * clears the status.
 */
using System;
using System.Net;
using System.Collections;
using UnityEngine;
using CielaSpike;

namespace GameKit {

    public abstract class ClientBase {

        AsyncTask asyncTask;

        public abstract ClientPriority Priority { get; }

        /// <summary>
        ///     <para>@ja 非同期クラス</para>
        ///     <para>@en Asynchronous class</para>
        /// </summary>
        WWW WWW { get; set; }

        public HttpStatusCode? StatusCode { get; private set; }

        /// <summary>
        ///     <para>@ja 進捗度</para>
        ///     <para>@en Progress</para>
        /// </summary>
        public float Progress {
            // Once a status is recorded, including a timeout, Progress reports 1 even though the
            // request may already be disposed.
            get {
                if (StatusCode != null) {
                    return 1f;
                }

                if (WWW == null) {
                    return 0f;
                }
                return WWW.progress;
            }
        }

        protected void RunNonRx(WWW www, Action<WWW> completion, float timeoutInterval) {
            WWW = www;

            asyncTask = AsyncTaskRunner.RunMainThreadCoroutine(RunInternal(timeoutInterval), () => {

                if (asyncTask != null) {
                    asyncTask.Dispose();
                    asyncTask = null;
                }

                if (completion != null) {
                    completion(WWW);
                    completion = null;
                }

                if (WWW != null) {
                    WWW.Dispose();
                    WWW = null;
                }
            });
        }

        IEnumerator RunInternal(float timeoutInterval) {

            float startedTime = Time.realtimeSinceStartup;
            // Polls once per frame against real time, so the timeout ignores Time.timeScale. For
            // example, with a limit of 10 and a start at 100.0, a check at 110.1 gives an elapsed
            // time of 10.1 and times out.
            while (!WWW.isDone) {

                float elapsedTime = Time.realtimeSinceStartup - startedTime;

                if (elapsedTime > timeoutInterval) {
                    this.StatusCode = HttpStatusCode.RequestTimeout;
                    if (WWW != null) {
                        // Because the request is set to null here, the completion in RunNonRx
                        // receives null on a timeout.
                        WWW.Dispose();
                        WWW = null;
                    }
                    yield break;
                }

                yield return null;
            }

            this.StatusCode = WWWUtil.GetHttpStatusCode (WWW);
        }

        public void Stop() {

            if (WWW != null) {
                WWW.Dispose();
                WWW = null;
            }

            if (asyncTask != null) {
                asyncTask.Stop();
                asyncTask = null;
            }

            // With the status and the request both cleared, Progress falls back to 0.
            this.StatusCode = null;
        }
    }
}
