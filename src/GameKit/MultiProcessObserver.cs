using System;
using System.Collections.Generic;

namespace GameKit {

    /// <summary>
    ///     <para>@ja 複数の非同期処理の完了を待ち合わせるクラス</para>
    ///     <para>@en Waits for several asynchronous processes to finish</para>
    /// </summary>
    /// <remarks>
    ///     Each process raises the count before it starts and lowers it when it ends. When the count
    ///     falls to zero the listeners run once, in the order they were added. A listener added
    ///     after that, while the count is still zero, runs at once.
    /// </remarks>
    public class MultiProcessObserver {

        int _processCount;
        bool _finished;
        readonly List<Action> _listeners = new List<Action>();

        public void IncreaseProcessCount() {
            _processCount++;
            _finished = false;
        }

        public void DecreaseProcessCount() {
            if (_processCount <= 0) {
                return;
            }
            _processCount--;
            if (_processCount == 0) {
                _finished = true;
                var listeners = _listeners.ToArray();
                _listeners.Clear();
                foreach (var listener in listeners) {
                    listener();
                }
            }
        }

        public void AddListener(Action onAllFinished) {
            if (_finished) {
                onAllFinished();
                return;
            }
            _listeners.Add(onAllFinished);
        }
    }
}
