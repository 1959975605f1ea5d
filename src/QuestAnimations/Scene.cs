/*
 * Holds a scene with one motion and a static player for it. Play loads a SpriteStudio prefab from
 * an asset bundle, creates it on the given layer and plays one scene. It can also fire a sound at
 * a chosen frame. A single static field tracks the current controller. A new play stops and
 * destroys the previous one first. Complete, which is also the finish callback, destroys the
 * current controller and clears the field.
 */
using System;
using GameKit;

using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.QuestAnimations
{
    public class Scene : Lorderix.SpriteStudio.Scene
    {
        public Scene(string motionName)
        {
            this._motionName = motionName;
        }
        
        public override string MotionName
        {
            get
            {
                return this._motionName;
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Time;
            }
        }

        public static void Play(string assetName, string prefabName, string motionName, SpriteStudioLayer layer, string soundAssetCode, int soundFrame)
        {
            Asset soundAsset;
            // A null or empty sound code means no sound event is created. Otherwise the clip load
            // starts now with no callback, and the frame event later plays the asset with
            // PlaySEAsync.
            if (string.IsNullOrEmpty(soundAssetCode))
            {
                soundAsset = null;
            }
            else
            {
                soundAsset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(soundAssetCode);
                soundAsset.GetMainAssetAsync<UnityEngine.AudioClip>(null);
            }
            SpriteStudioUtil.GetAssetBundlePrefabAsync(assetName, prefabName, delegate (UnityEngine.GameObject prefab)
            {
                // If the prefab is missing, or the layer is null or destroyed, nothing is created
                // and any previous controller keeps playing.
                if (!prefab)
                {
                    return;
                }
                if (layer)
                {
                    if(_previousController != null)
                    {
                        // The old coroutine must be stopped first. Its finish callback is
                        // Complete, which destroys whatever _previousController holds when it
                        // runs, so left running it could destroy the new controller.
                        _previousController.StopAllCoroutines();
                        Complete();
                    }
                    
                    _previousController = layer.Create(prefab);
                    AnimationPlayer animationPlayer = new AnimationPlayer();
                    animationPlayer.EnqueueScene(new Scene(motionName));
                    // The coroutine runs on the new controller, so it stops when Complete destroys
                    // that controller's game object.
                    _previousController.StartCoroutine(animationPlayer.PlayCoroutine(_previousController, Complete));
                    if (soundAsset != null)
                    {
                        // The sound fires at soundFrame of motionName. For example, soundFrame 10
                        // plays it when that motion reaches frame 10.
                        FrameEvent.Create(_previousController, motionName, soundFrame, () => CommonAudioPlayer.PlaySEAsync(soundAsset, 1f));
                    }
                }
            });
        }
        
        public static void Complete()
        {
            if(_previousController != null)
            {
                UnityEngine.Object.Destroy(_previousController.gameObject);
                _previousController = null;
            }
        }

        private string _motionName;
        private static Controller _previousController;
    }
}
