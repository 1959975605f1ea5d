/*
 * Script command that plays background music from an asset code; it resolves the asset at
 * construction and starts loading its AudioClip in Ready.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

namespace Lorderix.Scripts.Commands
{
    public class PlayBGM : Command
    {
        public PlayBGM(Dictionary<string, object> src)
        {
            Asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(src.GetValue<string>("asset_code"));
        }
        Asset Asset { get; set; }
        public override float LoadWeight { get { return 0.4f; } }
        public override void Ready() { this.Asset.GetMainAssetAsync<AudioClip>(); }
        public override void Execute(IContext context, Action callback)
        {
            CommonAudioPlayer.PlayBGMAsync(this.Asset, 1f);
            // Completion follows the start of playback at once, so the script does not wait for
            // the music.
            callback();
        }
        public override bool BreakIfBuildingScene { get { return false; } }
    }
}
