using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace CielaSpike {

  /// <summary>
  /// A coroutine that runs its routine on a worker thread. Started with StartCoroutine, it begins
  /// on a worker thread; `yield return Ninja.JumpToUnity` moves the routine to the coroutine's
  /// (Unity) thread, and `yield return Ninja.JumpBack` moves it back to a worker thread. While
  /// on the Unity thread every other yielded value is handed to Unity as a normal coroutine would.
  /// On a worker thread other yielded values are skipped.
  /// </summary>
  public class Task : IEnumerator {

    readonly IEnumerator _routine;
    readonly object _lock = new object();

    // True while the routine belongs to a worker thread.
    bool _background = true;
    // True while a worker thread is stepping the routine.
    bool _workerRunning;
    object _current;
    TaskState _state = TaskState.Init;
    // What stopped the routine when the state is Error; logged once.
    Exception _exception;

    public Task(IEnumerator routine) {
      _routine = routine;
    }

    TaskState State {
      get { lock (_lock) { return _state; } }
    }

    public object Current {
      get { return _current; }
    }

    /// <summary>
    /// Stops the routine after the step it is in.
    /// </summary>
    public void Cancel() {
      lock (_lock) {
        if (_state == TaskState.Init || _state == TaskState.Running) {
          _state = TaskState.Cancelled;
        }
      }
    }

    /// <summary>
    /// Yield this from a coroutine to wait until the task has finished, been cancelled, or failed.
    /// </summary>
    public IEnumerator Wait() {
      while (true) {
        var state = State;
        if (state != TaskState.Init && state != TaskState.Running) {
          yield break;
        }
        yield return null;
      }
    }

    public bool MoveNext() {
      lock (_lock) {
        if (_state == TaskState.Init) {
          _state = TaskState.Running;
        }
        if (_state != TaskState.Running) {
          if (_exception != null) {
            Debug.LogError(_exception.ToString());
            _exception = null;
          }
          return false;
        }
        if (_background) {
          if (!_workerRunning) {
            _workerRunning = true;
            ThreadPool.QueueUserWorkItem(_ => RunInBackground());
          }
          // Waits a frame for the worker.
          _current = null;
          return true;
        }
      }

      // On the Unity thread.
      while (true) {
        object yielded;
        if (!Step(out yielded)) {
          return MoveNext();
        }
        if (yielded == Ninja.JumpToUnity) {
          continue;
        }
        if (yielded == Ninja.JumpBack) {
          lock (_lock) {
            _background = true;
          }
          return MoveNext();
        }
        _current = yielded;
        return true;
      }
    }

    void RunInBackground() {
      object yielded;
      while (Step(out yielded)) {
        if (yielded == Ninja.JumpToUnity) {
          lock (_lock) {
            _background = false;
            _workerRunning = false;
          }
          return;
        }
      }
      lock (_lock) {
        _workerRunning = false;
      }
    }

    // Runs one step of the routine. False when the routine has ended, was cancelled, or threw;
    // State tells which.
    bool Step(out object yielded) {
      yielded = null;
      if (State != TaskState.Running) {
        return false;
      }
      try {
        if (!_routine.MoveNext()) {
          lock (_lock) {
            if (_state == TaskState.Running) {
              _state = TaskState.Done;
            }
          }
          return false;
        }
        yielded = _routine.Current;
        return true;
      } catch (Exception e) {
        lock (_lock) {
          _exception = e;
          _state = TaskState.Error;
        }
        return false;
      }
    }

    public void Reset() {
      throw new NotSupportedException("A Task cannot be reset.");
    }
  }
}
