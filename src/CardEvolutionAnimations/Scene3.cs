/*
 * Sets up the third card evolution scene. The constructor queues the texture load and a voice clip
 * load keyed by the card's character id on the caller's task list. OnWillPlay then fits the
 * fullsize part to the texture and schedules the voice for the motion's first frame.
 */
using System;
using System.Collections.Generic;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;
using GameKit;
using UnityEngine;

namespace Lorderix.CardEvolutionAnimations
{
    public class Scene3 : Scene
    {
        private Texture2D _nextTransparencyTexture;
        private Asset _voice;
        public Scene3(Card card, ref List<AsyncTask> loadingTasks)
        {
            // 進化後のキャラ画像をloadする
            loadingTasks.Add(Card.GetTransparentImageAsset(card.Id, true)
                .GetMainAssetAsync<Texture2D>((Texture2D texture) =>
                {
                    _nextTransparencyTexture = texture;
                }));

            _voice = AssetManager.SharedInstance.GetAsset("web:voice/character/" + card.CharacterId + "/battle_level_up.wav");
            // The callback is null because this task only preloads the clip; PlayVoiceAsync
            // fetches it from _voice again when the frame event fires.
            loadingTasks.Add(_voice.GetMainAssetAsync<AudioClip>(null));
        }

        public override String MotionName
        {
            get { return "scene3"; }
        }
        
        public override WaitType WaitType
        {
            get { return WaitType.Time; }
        }

        public override void OnWillPlay(Controller animation)
        {
            // 中央にフルサイズカードを表示するための準備
            if (_nextTransparencyTexture)
            {
                animation.Root.TextureChangeTableMaterial(3, _nextTransparencyTexture);

                var fullsize = animation.FindParts("fullsize");
                const float v = 1.1f;
                // Same size-over-760 scale as Scene1, enlarged by 1.1875 and v: a 760-pixel-high
                // texture gives a height scale of 1.1875 × 1.1 = 1.30625.
                fullsize.Scaling = new Vector3(TextureType.TransparentChromaPack.GetImageWidth(_nextTransparencyTexture.width) * 1.1875f / 760f * v,
                    _nextTransparencyTexture.height * 1.1875f / 760f * v, 1f);
            }
            
            // Registered whether or not the texture loaded; the voice still passes through
            // PlayVoiceAsync's download-setting check.
            FrameEvent.Create(animation, MotionName, 0, () =>
            {
                CommonAudioPlayer.PlayVoiceAsync(_voice, 1f);
            });
        }
    }
}
