/*
 * Loads animation prefabs and waits for batches of loads. LoadAsync maps a name such as "gacha" to
 * the bundle "lorderix_animation/gacha.unity3d" and its "prefab.prefab" object.
 * WaitLoadingCoroutine yields one frame at a time until each task in turn is disposed, skipping
 * null entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

namespace Lorderix
{
    public static class LorderixAnimationUtil
    {
        public static AsyncTask LoadAsync(string name, Action<GameObject> callback)
        {
            string key = "lorderix_animation/" + name + ".unity3d";
            var asset = AssetManager.SharedInstance.GetAsset(key);
            return asset.GetObjectAsync<GameObject>("prefab.prefab", callback);
        }

        public static IEnumerator WaitLoadingCoroutine(List<AsyncTask> loadingTasks)
        {
            foreach (AsyncTask loadingTask in loadingTasks)
            {
                while (loadingTask != null && !loadingTask.Disposed)
                {
                    yield return null;
                }
            }
        }
    }
}
