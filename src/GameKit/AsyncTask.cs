using System;

namespace GameKit {
    /// <summary>
    ///     <para>@ja 非同期タスクの管理クラスです。</para>
    ///     <para>@en Management class of the asynchronous task.</para>
    /// </summary>
    /// <remarks>
    ///     <para>@~ja Stopメソッドを使って非同期タスクをキャンセルできます。</para>
    /// </remarks>
    public class AsyncTask {

        /// <summary>
        /// Null means stopped or disposed, and Disposed reports exactly this; a task built with
        /// null starts out disposed.
        /// </summary>
        Action _stopAction;

        /// <summary>
        ///     <para>@ja 非同期タスクのインスタンスを初期化します。</para>
        ///     <para>@en Initializes an instance of the asynchronous task.</para>
        /// </summary>
        /// <param name="stopAction">@ja 非同期処理を停止する処理が格納されたメソッド<para>@en Method store processing that stops asynchronous processing</param>
        public AsyncTask(Action stopAction) {
            _stopAction = stopAction;
        }

        /// <summary>
        ///     <para>@ja 非同期処理を停止します。</para>
        ///     <para>@en Stops the asynchronous processing.</para>
        /// </summary>
        public void Stop() {
            // Runs the stop action at most once; later calls do nothing.
            if (_stopAction != null) {
                _stopAction();
                _stopAction = null;
            }
        }

        /// <summary>
        ///     <para>@ja 非同期処理に使用したリソースを破棄します。</para>
        ///     <para>@en We destroy the resources used for asynchronous processing.</para>
        /// </summary>
        public void Dispose() {
            // Drops the stop action without running it, so a Stop after completion cannot cancel
            // anything.
            _stopAction = null;
        }

        /// <summary>
        ///     <para>@ja 非同期処理が破棄されたかを判断</para>
        ///     <para>@en Determines whether the asynchronous processing has been disposed.</para>
        /// </summary>
        public bool Disposed {
            get {
                return _stopAction == null;
            }
        }
    }

}
