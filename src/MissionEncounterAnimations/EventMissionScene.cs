/*
 * Event mission encounter intro built on the shared encounter scene. The base constructor queues
 * the character image, background and BGM. This constructor adds two sound effects to the same
 * task list. Before play, it schedules those sounds at frames 10 and 65 of "eventMission" and then
 * defers to the base, which swaps the textures and starts the BGM. Finishing is left to the base,
 * which invokes the callback.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionEncounterAnimations
{
    public class EventMissionScene : Scene
    {
        public EventMissionScene(Asset characterImage, Asset background, Action callback, ref List<AsyncTask> loadingTasks) : base(characterImage, background, callback, ref loadingTasks)
        {
            // Both clips are stored by their task callbacks, so they stay null until the caller's
            // task list completes.
            loadingTasks.Add(AssetDictionary.GetSoundEffect("mission_last_gene").GetMainAssetAsync<AudioClip>(delegate (AudioClip a)
            {
                _missionLastGeneAudioClip = a;
            }));
            loadingTasks.Add(AssetDictionary.GetSoundEffect("login_item_focus").GetMainAssetAsync<AudioClip>(delegate (AudioClip a)
            {
                _loginItemFocusAudioClip = a;
            }));
        }

        public override string MotionName
        {
            get
            {
                return "eventMission";
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Time;
            }
        }

        public override void OnWillPlay(Controller controller)
        {
            FrameEvent.Create(controller, MotionName, 10, delegate
            {
                CommonAudioPlayer.PlaySE(_missionLastGeneAudioClip, 1f);
            });
            FrameEvent.Create(controller, MotionName, 65, delegate
            {
                CommonAudioPlayer.PlaySE(_loginItemFocusAudioClip, 1f);
            });
            // The base call must stay, because it applies the loaded textures, scales the
            // character and starts the BGM.
            base.OnWillPlay(controller);
        }

        private AudioClip _missionLastGeneAudioClip;

        private AudioClip _loginItemFocusAudioClip;
    }
}
