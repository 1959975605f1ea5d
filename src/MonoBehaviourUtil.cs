/*
 * Runs an action after a given number of frames through a coroutine on the MonoBehaviour: 2 waits
 * two frames, and 0 or less runs it at once.
 */
using System.Collections;
using UnityEngine;

namespace Lorderix
{
    public static class MonoBehaviourUtil
    {
        public static void DelayMethod(this MonoBehaviour obj, System.Action action, int delayFrameCount)
        {
            obj.StartCoroutine(DelayMethod(delayFrameCount, action));
        }
        private static IEnumerator DelayMethod(int delayFrameCount, System.Action action)
        {
            for(int i = 0; i < delayFrameCount; i++)
            {
                yield return null;
            }
            action();
        }
    }
}
