/*
 * Extends MonoBehaviour so that a routine can be wrapped in a Task and that Task started as a
 * coroutine on the given behaviour. One overload also hands the Task back to the caller.
 */
using System.Collections;
using UnityEngine;

namespace CielaSpike {

  public static class ThreadNinjaMonoBehaviourExtensions {
    public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task) {
      task = new Task (routine);
      return behaviour.StartCoroutine(task);
    }

    public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine) {
      Task task;
      return StartCoroutineAsync(behaviour, routine, out task);
    }
  }
}
