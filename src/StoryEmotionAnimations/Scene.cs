using GameKit;
using Lorderix.SpriteStudio;
using UnityEngine;

namespace Lorderix.StoryEmotionAnimations
{
    /// <summary>
    /// Emotion effects over story characters: one SpriteStudio prefab whose motions are the effects.
    /// </summary>
    public static class Scene
    {
        const string AssetName = "story_emotion_animation";
        const string PrefabName = "scene";

        static GameObject _prefab;

        /// <summary>
        /// Starts loading the prefab, so that a later Play can show the effect at once.
        /// </summary>
        public static AsyncTask LoadAssetBundle()
        {
            return SpriteStudioUtil.GetAssetBundlePrefabAsync(AssetName, PrefabName, prefab => { _prefab = prefab; });
        }

        /// <summary>
        /// Plays the effect once at the screen position. While the prefab is still loading the effect starts when it arrives,
        /// unless the handler was destroyed first.
        /// </summary>
        public static Handler Play(SpriteStudioLayer layer, string effectName, Vector3 screenPos)
        {
            var handler = new Handler();
            if (_prefab)
            {
                handler.Start(layer, _prefab, effectName, screenPos);
            }
            else
            {
                SpriteStudioUtil.GetAssetBundlePrefabAsync(AssetName, PrefabName, prefab =>
                {
                    _prefab = prefab;
                    if (prefab)
                    {
                        handler.Start(layer, prefab, effectName, screenPos);
                    }
                });
            }
            return handler;
        }
    }
}
