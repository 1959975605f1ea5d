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
        /// folderName picks both the bundle and the folder inside it; prefabName picks the prefab
        /// file.
        /// </summary>
        public static AsyncTask GetAssetBundlePrefabAsync( string folderName, string prefabName, Action<GameObject> callback )
        {
            string assetPath    = $"assets/lorderix2_resources/asset_bundle/sprite_studio/{folderName}/prefab/{prefabName}.prefab";
            Asset asset         = SingletonInstance<AssetManager>.SharedInstance.GetAsset( "sprite_studio/"+ folderName + ".unity3d" );
            return asset.GetObjectAsync<GameObject>( assetPath, callback );
        }

        public static IEnumerator WaitLoadingCoroutine( List<AsyncTask> loadingTasks )
        {
            // ロード完了待ち
            foreach ( var loadingTask in loadingTasks )
            {
                // Tasks are awaited in list order. A null task is skipped, and a task counts as
                // finished once disposed.
                while ( loadingTask != null && loadingTask.Disposed == false )
                {
                    yield return null;
                }
            }
        }
    }
}
