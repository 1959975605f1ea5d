/*
 * Script command that plays a sound effect from an asset code resolved when the command is built,
 * with Ready starting the AudioClip load.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

namespace Lorderix.Scripts.Commands
{
    public class PlaySound : Command
    {
        public PlaySound(Dictionary<string, object> src)
        {
            Asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(src.GetValue<string>("asset_code"));
        }
        Asset Asset { get; set; }
        public override float LoadWeight { get { return 0.4f; } }
        public override void Ready() { this.Asset.GetMainAssetAsync<AudioClip>(); }
        public override void Execute(IContext context, Action callback)
        {
            CommonAudioPlayer.PlaySEAsync(this.Asset, 1f);
            // Completion is signalled immediately, without waiting for the sound to end.
            callback();
        }
        public override bool BreakIfBuildingScene { get { return true; } }
    }
}
