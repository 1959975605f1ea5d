/*
 * Helpers for loading SpriteStudio prefabs from asset bundles and for waiting in a coroutine until
 * a set of load tasks has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GameKit;

namespace Lorderix
{
    public static class SpriteStudioUtil
    {
        /// <summary>
        /// path picks both the bundle and the folder inside it; prefabName picks the prefab
        /// file.
        /// </summary>
        public static AsyncTask GetAssetBundlePrefabAsync( string path, string prefabName, Action<GameObject> completion )
        {
            // For example, path "a/b" with prefabName "c" loads
            // "assets/lorderix2_resources/asset_bundle/sprite_studio/a/b/prefab/c.prefab" from the
            // bundle "sprite_studio/a/b.unity3d".
            string assetPath    = $"assets/lorderix2_resources/asset_bundle/sprite_studio/{path}/prefab/{prefabName}.prefab";
            Asset asset         = SingletonInstance<AssetManager>.SharedInstance.GetAsset( "sprite_studio/"+ path + ".unity3d" );
            return asset.GetObjectAsync<GameObject>( assetPath, completion );
        }

        public static IEnumerator WaitLoadingCoroutine( List<AsyncTask> loadingTasks )
        {
            // ロード完了待ち
            foreach ( var loadingTask in loadingTasks )
            {
                // Tasks are waited on in list order and null entries are skipped. A task counts as
                // done once Disposed is true, so the coroutine ends only when every task is
                // disposed.
                while ( loadingTask != null && loadingTask.Disposed == false )
                {
                    yield return null;
                }
            }
        }
    }
}
