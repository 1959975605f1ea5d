/*
 * Sets up the first scene of a card evolution animation. The constructor queues three texture
 * loads on the caller's task list, and each load callback stores its texture in a field.
 * OnWillPlay later swaps those textures into the animation's material table, so the loads must
 * finish before the scene plays.
 */
using System;
using System.Collections.Generic;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;
using GameKit;
using UnityEngine;

namespace Lorderix.CardEvolutionAnimations
{
    public class Scene1 : Scene
    {
        private Texture2D _previousTransparencyTexture;
        private Texture2D _nextCardTexture;
        private Texture2D _nextCardBlurTexture;

        /// <summary>
        /// Only adds tasks to loadingTasks and does not wait; each texture field stays null until
        /// its load's callback runs.
        /// </summary>
        public Scene1(int cardId, bool special, ref List<AsyncTask> loadingTasks)
        {
            // 進化前のキャラ画像をloadする
            loadingTasks.Add(Card.GetTransparentImageAsset(cardId, false)
                .GetMainAssetAsync<Texture2D>((Texture2D texture) =>
                {
                    _previousTransparencyTexture = texture;
                }));

            // 進化後のカード画像をloadする
            loadingTasks.Add(Card.GetHalfsizeFrameImageAsset(cardId, true, special)
                .GetMainAssetAsync<Texture2D>((Texture2D texture) =>
                {
                    _nextCardTexture = texture;
                }));

            loadingTasks.Add(Card.GetBlurImageAsset(cardId, true, special)
                .GetMainAssetAsync<Texture2D>((Texture2D texture) =>
                {
                    _nextCardBlurTexture = texture;
                }));
        }

        public override String MotionName
        {
            get { return "scene1"; }
        }

        public override WaitType WaitType
        {
            get { return WaitType.Time; }
        }

        public override void OnWillPlay(Controller animation)
        {
            // Slots 1 and 2 are set whether or not their textures loaded, while slot 4 and the
            // fullsize scaling depend on the transparent texture being present.
            animation.Root.TextureChangeTableMaterial(1, _nextCardTexture);
            animation.Root.TextureChangeTableMaterial(2, _nextCardBlurTexture);

            // 中央にフルサイズカードを表示するための準備
            if (_previousTransparencyTexture)
            {
                var fullsize = animation.FindParts("fullsize");
                // Scale is image size over 760 on each axis: if GetImageWidth returns 380 and the
                // texture is 1520 high, fullsize is scaled to (0.5, 2, 1).
                fullsize.Scaling = new Vector3(TextureType.TransparentChromaPack.GetImageWidth(_previousTransparencyTexture.width) / 760f,
                    _previousTransparencyTexture.height / 760f, 1f);
                animation.Root.TextureChangeTableMaterial(4, _previousTransparencyTexture);
            }
        }
    }
}
