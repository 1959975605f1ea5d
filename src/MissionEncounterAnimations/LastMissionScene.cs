/*
 * Last mission encounter intro built on the shared encounter scene. The base constructor queues
 * the character image, background and BGM. This constructor adds two sound effects to the same
 * task list and keeps its own copy of the callback. Before play, it schedules those sounds at
 * frames 10 and 65 of "lastMission" and then defers to the base for textures and BGM. On finish,
 * it invokes its stored callback directly instead of chaining to the base.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionEncounterAnimations
{
    public class LastMissionScene : Scene
    {
        public LastMissionScene(Asset characterImage, Asset background, Action callback, ref List<AsyncTask> loadingTasks) : base(characterImage, background, callback, ref loadingTasks)
        {
            // The same callback is also stored by the base constructor. OnFinished below uses this
            // copy.
            this._callback = callback;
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
                return "lastMission";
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
            // The base call applies the loaded textures, scales the character and starts the BGM,
            // so it must not be dropped.
            base.OnWillPlay(controller);
        }

        public override void OnFinished(Controller animation)
        {
            // The base OnFinished is not called, so the callback runs once per finish. A null
            // callback would throw here.
            this._callback();
        }

        private AudioClip _missionLastGeneAudioClip;

        private AudioClip _loginItemFocusAudioClip;

        private Action _callback;
    }
}
