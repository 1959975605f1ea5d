/*
 * Script command that plays a voice clip and lip-syncs the Live2D model named by "live2d_id"
 * through the context.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

namespace Lorderix.Scripts.Commands
{
    public class PlayVoice : Command
    {
        public PlayVoice(Dictionary<string, object> src)
        {
            Asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(src.GetValue<string>("asset_code"));
            Live2dId = src.GetValue<string>("live2d_id");
        }
        Asset Asset { get; set; }
        string Live2dId { get; set; }
        public override float LoadWeight { get { return 0.4f; } }
        public override void Ready()
        {
            // The clip is preloaded only when the local user setting allows voice downloads;
            // otherwise Ready does nothing.
            if (SingletonInstance<LocalUserSetting>.SharedInstance.DownloadVoice)
            {
                this.Asset.GetMainAssetAsync<AudioClip>();
            }
        }
        public override void Execute(IContext context, Action callback)
        {
            // Completion is signalled right after playback is requested, and the lip-sync lambda
            // is handed to the audio player to invoke.
            CommonAudioPlayer.PlayVoiceAsync(this.Asset, 1f, () => context.LipSync(this.Live2dId));
            callback();
        }
        public override bool BreakIfBuildingScene { get { return true; } }
    }
}
