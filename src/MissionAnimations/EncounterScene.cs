/*
 * Opens the mission animation on layer 0. The constructor queues the background texture and the
 * music clip on the shared loading list. When the scene starts, it swaps the background into the
 * animation's material slot 0, starts the music and shows the opponent. On layers 1 and 2 only the
 * layer index is kept, and the scene plays its motion with no extra work.
 */
using System.Collections.Generic;
using GameKit;
using UnityEngine;

using Lorderix.Live2d;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionAnimations
{
    /// <summary>
    /// Opening step: the mission's background and music start and the opponent appears. Only
    /// layer 0 loads and shows them.
    /// </summary>
    public class EncounterScene : SpriteStudio.Scene
    {
        public EncounterScene(int layerIndex, Asset backgroundImage, Asset bgm, Live2dController target, ref List<AsyncTask> loadingTasks)
        {
            this._layerIndex = layerIndex;
            if (layerIndex != 0)
            {
                // Returning here leaves the other fields null, and OnWillPlay makes the same layer
                // check before it reads them.
                return;
            }
            this._bgm = bgm;
            this._target = target;
            if (backgroundImage != null)
            {
                loadingTasks.Add(backgroundImage.GetMainAssetAsync<Texture2D>(delegate(Texture2D texture)
                {
                    this._background = texture;
                }));
            }
            if (bgm != null)
            {
                // The clip itself is not stored; the load only joins the tasks that are waited on
                // before the scene plays.
                loadingTasks.Add(bgm.GetMainAssetAsync<AudioClip>(null));
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Time;
            }
        }

        public override string MotionName
        {
            get
            {
                return "scene1-encounter";
            }
        }

        public override void OnWillPlay(Controller animation)
        {
            if (this._layerIndex != 0)
            {
                return;
            }
            // If there was no background asset, or its load had not finished, the animation keeps
            // the texture it already has.
            if (this._background)
            {
                animation.Root.TextureChangeTableMaterial(0, this._background);
            }
            if (this._bgm != null)
            {
                CommonAudioPlayer.PlayBGMAsync(this._bgm, 1f);
            }
            this._target.IsVisible = true;
        }

        private int _layerIndex;

        private Asset _bgm;

        private Texture2D _background;

        private Live2dController _target;
    }
}
