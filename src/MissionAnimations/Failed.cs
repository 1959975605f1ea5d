/*
 * Builds the failure step of a mission result animation for one layer. The constructor records the
 * layer and mission type. For layer 0 only, it also adds the failure sound load to the caller's
 * task list, and that task's callback fills _audioClip. Just before playback, layer 0 schedules
 * the sound at frame 1 of the layered motion and makes the leader Live2D model visible.
 */
using System.Collections.Generic;
using GameKit;
using UnityEngine;

using Lorderix.Live2d;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionAnimations
{
    public class Failed : ResultScene
    {
        public Failed(int layerIndex, QuestMissionType type, Live2dController leaderLive2d, ref List<AsyncTask> loadingTasks)
        {
            base.LayerIndex = layerIndex;
            this._missionType = type;
            this._leaderLive2d = leaderLive2d;
            if (base.LayerIndex == 0)
            {
                // The task goes into the caller's list, so the caller must wait on that list
                // before playing. Until the task finishes, _audioClip is null.
                loadingTasks.Add(AssetDictionary.GetSoundEffect("mission_failure").GetMainAssetAsync<AudioClip>(delegate(AudioClip a)
                {
                    this._audioClip = a;
                }));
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
                return ResultScene.CreateResultMotionName("scene5-result_", "_failed", this._missionType);
            }
        }

        public override void OnWillPlay(Controller animation)
        {
            // Only layer 0 plays the sound and shows the leader, so with several layers these
            // happen once rather than once per layer.
            if (base.LayerIndex != 0)
            {
                return;
            }
            FrameEvent.Create(animation, this.MotionName, 1, delegate
            {
                CommonAudioPlayer.PlaySE(this._audioClip, 1f);
            });
            this._leaderLive2d.IsVisible = true;
        }
        
        private Live2dController _leaderLive2d;

        private AudioClip _audioClip;
    }
}
