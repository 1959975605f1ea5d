/*
 * Plays the encounter animation shown before a mission, with the scenes chosen by mission type.
 * GenerateParameter packs the mission into a keyed parameter, and onWillAppear reads it back.
 * onWillAppear queues an intro scene and a loop scene on one AnimationPlayer, loads the shared
 * scene prefab and reports completion once all loads are done. onAppear instantiates that prefab,
 * plays the queue on it, and removes the screen and calls the completion callback when playback
 * ends. The intro scene's finish activates the touch screen, and taps are forwarded to the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameKit;
using Lorderix;
using Lorderix.SpriteStudio;

using Lorderix.MissionEncounterAnimations;


namespace Lorderix
{
    public class MissionEncounterAnimationController : AppSceneSubController
    {
        public static string SceneName { get { return "MissionEncounterAnimation";} }

		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer;

        [SerializeField]
        private GameObject _touchScreen;

        private SpriteStudio.AnimationPlayer
            _animationPlayer= new SpriteStudio.AnimationPlayer();

        private GameObject _prefab;
        private System.Action _onAppearedCallback;
        private System.Action _onComplete;

        /// <summary>
        /// Raid variant: no completion callback is passed, and the raid mission id is added for the
        /// loop scene.
        /// </summary>
        public static GameKit.ControllerParameter GenerateParameterForRaidMission (BattleQuestMission mission, string userRaidMissionId, System.Action onAppearedCallback)
        {
            var parameter = GenerateParameter(mission, onAppearedCallback, null);
            parameter.Add ("user_raid_mission_id", userRaidMissionId);
            return parameter;
        }

        /// <summary>
        /// These keys are read back by name in onWillAppear, so a renamed key must change in both
        /// places.
        /// </summary>
        public static GameKit.ControllerParameter GenerateParameter (BattleQuestMission mission, System.Action onAppearedCallback, System.Action onComplete)
        {
            return new GameKit.ControllerParameter ()
            {
                {"mission_type", (int)mission.Mission.Type},
                {"character", mission.Mission.TargetCharacterImageAsset},
                {"background", mission.BackgroundImage},
                {"on_appeared_callback", onAppearedCallback},
                {"on_complete", onComplete}
            };
        }

        protected override void onWillAppear(GameKit.ControllerParameter controllerParameter, System.Action<GameKit.IControllerTransitionStatus> completion)
        {
            
            QuestMissionType missionType;
            GameKit.Asset character;
            GameKit.Asset background;
            var userRaidMissionId = string.Empty;
            // Without a parameter, the screen falls back to the last-mission scenes with fixed
            // default assets and no callbacks.
            if (  controllerParameter == null )
            {
                missionType = QuestMissionType.Last;
                character = Character.GetDefaultTalkBodyAsset ("1");
                background = AssetDictionary.GetBackgroundImage ("1", "2");

            }
            else
            {
                missionType = (QuestMissionType)controllerParameter.GetValue<int> ("mission_type");
                userRaidMissionId = controllerParameter.GetValue<string> ("user_raid_mission_id");
                character = controllerParameter.GetValue<GameKit.Asset> ("character");
                background = controllerParameter.GetValue<GameKit.Asset> ("background");
                this._onAppearedCallback = controllerParameter.GetValue<System.Action> ("on_appeared_callback");
                this._onComplete = controllerParameter.GetValue<System.Action> ("on_complete");
            }

            var asyncTasks = new List<AsyncTask> ();

            // Each listed type queues an intro scene, whose callback activates the touch screen,
            // followed by a loop scene; the intro constructors may add loads to asyncTasks. Types
            // not listed queue nothing.
            switch (missionType)
            {
                case QuestMissionType.Raid:
                    this._animationPlayer.EnqueueScene(
                        new EventMissionScene (character, background, () =>
                    {
                     
                    this.OnFinishedMissionScene ();
                        
                    }, ref asyncTasks));
                    // The raid loop scene receives the raid mission id read from the parameter.
                    this._animationPlayer.EnqueueScene(
                        new EventMissionLoopScene(userRaidMissionId));

                    break;
                case QuestMissionType.Last:
                    this._animationPlayer.EnqueueScene(
                        new LastMissionScene(character, background, () =>
                            {
                                this.OnFinishedMissionScene ();
                            }, ref asyncTasks));
                    this._animationPlayer.EnqueueScene(
                        new LastMissionLoopScene());

                    break;
                case QuestMissionType.Easy:
                case QuestMissionType.Normal:
                case QuestMissionType.Hard:
                    this._animationPlayer.EnqueueScene(
                        new RandomMissionScene(character, background, () =>
                            {
                                this.OnFinishedMissionScene ();
                            }, ref asyncTasks));
                    this._animationPlayer.EnqueueScene(
                        new RandomMissionLoopScene());
                    
                    break;
                default:
                    break;
            }

            // リソース取得タスクを登録
            asyncTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync(path: "mission_encounter_animation", prefabName: "scene",
                completion: (prefab)=>
                {
                    // Only stored here; onAppear instantiates it, so it has to be loaded before
                    // the screen appears.
                    this._prefab = prefab;
                }));
            
            // 並行して進めているタスクが全て終わったら処理を終了する
            AsyncTaskRunner.RunMainThreadCoroutine(
                SpriteStudioUtil.WaitLoadingCoroutine(asyncTasks),
                () =>
                {
                    // Runs after the prefab and any loads queued by the scene constructors have
                    // finished.
                    completion.Invoke(ControllerTransitionStatus.Completed);
                });
        }


        protected override void onAppear()
        {
            // One controller hosts every queued scene in turn.
            var controller = this._spriteStudioLayer.Create(this._prefab);

            // 再生開始
            this.StartCoroutine(
                this._animationPlayer.PlayCoroutine(controller, () =>
                    {

                        //////////////////////////////////////
                        //  最後の再生処理の結果として実行される  //
                        //////////////////////////////////////

                        // 画面を削除
                        AppApplication.RemoveController(this);

                        // クエストへ遷移
                        if (this._onComplete != null)
                        {
                            this._onComplete();
                        }
                    }));

            // Scheduled through an action chain with a zero wait rather than called inline, then
            // cleared so it runs once even if onAppear is called again.
            if (this._onAppearedCallback != null)
            {
                ActionChainManager.Create()
                    .Wait (0)
                    .Add (this._onAppearedCallback)
                    .Execute ();
                this._onAppearedCallback = null;
            }


        }

        /// <summary>
        /// Taps go to the player so the current scene can react to them.
        /// </summary>
        public void OnClickedScreen()
        {
			if (this._animationPlayer != null)
			{
                this._animationPlayer.Click();
			}
        }

        private void OnFinishedMissionScene ()
        {
            // Activates the touch screen object when the intro scene reports that it has finished.
            this._touchScreen.SetActive (true);
        }

    }
}
