/*
 * Abstract base for mission encounter intros. The constructor queues loads for the character
 * texture, the background texture and the MissionBefore BGM into the caller's task list. Callbacks
 * fill the texture fields. Before play, it puts the background into texture table slot 1 and the
 * character into slot 2, scales the "fullsize" part to the character texture, and starts the BGM.
 * On finish, it runs the callback.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionEncounterAnimations
{
    public abstract class Scene : Lorderix.SpriteStudio.Scene
    {
        public Scene(Asset characterImage, Asset backgroundAsset, Action callback, ref List<AsyncTask> loadingTasks)
        {
            this._callback = callback;
            loadingTasks.Add(characterImage.GetMainAssetAsync<Texture2D>(delegate (UnityEngine.Texture2D texture)
            {
                _characterTexture = texture;
            }));
            loadingTasks.Add(backgroundAsset.GetMainAssetAsync<Texture2D>(delegate (UnityEngine.Texture2D texture)
            {
                _background = texture;
            }));
            // No callback is given, so this task only requests the clip alongside the other
            // assets. OnWillPlay later plays the same BGM type.
            loadingTasks.Add(SingletonInstance<AssetDictionary>.SharedInstance.Bgms[BgmType.MissionBefore].GetMainAssetAsync<AudioClip>(null));
        }
        
        public override void OnWillPlay(Controller controller)
        {
            controller.Root.TextureChangeTableMaterial(1, _background);
            controller.Root.TextureChangeTableMaterial(2, _characterTexture);
            // Unity's object test fails for a null or destroyed texture, so scaling is skipped
            // then. Slot 2 has already been assigned regardless.
            if (_characterTexture)
            {
                Library_SpriteStudio.Control.Parts parts = controller.FindParts("fullsize");
                // X scale is the chroma-pack image width divided by 816, and Y scale is the height
                // divided by 597. For example, a texture 1194 pixels high gives a Y scale of 2.
                parts.Scaling = new Vector3(TextureTypeExtension.GetImageWidth(TextureType.TransparentChromaPack, _characterTexture.width) / 816f, _characterTexture.height / 597f, 1f);
            }
            CommonAudioPlayer.PlayBGMAsync(BgmType.MissionBefore, 1f);
        }

        public override void OnFinished(Controller animation)
        {
            _callback();
        }

        private Texture2D _characterTexture;

        private Texture2D _background;

        private Action _callback;
    }
}
