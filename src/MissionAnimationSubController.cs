/*
 * Plays the animated result of a battle mission: a deck of cards attacks a target character whose
 * HP bar drains as hits land. ControllerParameter.Create turns a mission and its result into lists
 * with one entry per card. onWillAppear then queues every asset load: Live2d models and motions,
 * card sprites, scene prefabs and whatever Builder adds. It reports completion only when all of
 * them have finished. onAppear creates one scene per SpriteStudio layer, starts one
 * MissionAnimationPlayer per layer, pins the Live2d models and text labels to named parts of those
 * scenes and ties Live2d motions to key frames. Players report each hit through OnAttacked, Update
 * redraws the HP and attacker labels every frame, and the lower layer's player ends the screen
 * through Finish.
 */
using System;
using System.Linq;
using GameKit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Live2d;
using Lorderix.MissionAnimations;
using Lorderix.SpriteStudio;
using Lorderix.Structures;

namespace Lorderix
{
	public class MissionAnimationSubController : AppSceneSubController
    {
        public static string SceneName { get { return "MissionAnimation";} }

        /// <summary>
        /// Layer index matters: 0 holds the lower scene that drives the key frames and Finish, 1
        /// holds the upper bottom scene and the card sprites, and 2 holds the upper top scene with
        /// the skill and attribute text. One player is built per element.
        /// </summary>
        [SerializeField]
        private SpriteStudioLayer[] _spriteStudioLayers;

        [SerializeField]
        private Live2dLayer _live2dLayer;

        [SerializeField]
        private Text _advantagingYearLabel;

        [SerializeField]
        private Text _advantagingAttributeLabel;

        [SerializeField]
        private Text _damageLabel;

        [SerializeField]
        private Text _skillMessageLabel;

        [SerializeField]
        private Text _skillLabel;

        [SerializeField]
        private CameraCanvasLayer _internalLayer;

        [SerializeField]
        private CameraCanvasLayer _frontendLayer;

        [SerializeField]
        private Text _remainingAttackerCountLabel;

        [SerializeField]
        private Text _remainingAttackerCountMaxLabel;

        [SerializeField]
        private Text _hpLabel;

        [SerializeField]
        private Slider _hpSlider;

        /// <summary>
        /// Caller's callback, run by Finish after this controller has been removed.
        /// </summary>
        private System.Action Completion { get; set; }

        /// <summary>
        /// Motion cues for the Live2d models; when null, no motions are preloaded or scheduled.
        /// </summary>
        private List<MissionResult.KeyFrame> _keyFrames;

        private GameObject _sceneLower;
        private GameObject _sceneUpperBottom;
        private GameObject _sceneUpperTop;
        private MissionAnimationPlayer[] _players;
        private Live2dController _targetLive2dController;
        private Live2dController[] _deckLive2dControllers;
        private string _targetCharacterName;
        private int _targetMaxHP;
        private int _remainingAttackerCount;
        private int _attackerCount;
        /// <summary>
        /// Eased HP shown by the bar; OnAttacked moves its target and Update samples its current
        /// value.
        /// </summary>
        private TimeEasingValue _hpValue;
        /// <summary>
        /// Five card sprites on layer 1, added only when the card prefab finishes loading; the same
        /// list instance is handed to every player before that happens.
        /// </summary>
        private List<SpriteStudio.Controller> _cardControllers;

        public static GameKit.ControllerParameter GenerateParameter(IBattleMission mission, MissionResult missionResult, System.Action completion)
        {
            return ControllerParameter.Create(mission, missionResult, completion);
        }

        protected override void onWillAppear(GameKit.ControllerParameter controllerParameter, System.Action<GameKit.IControllerTransitionStatus> completion)
        {
            var parameter = controllerParameter as ControllerParameter;
            
            // 画面内で利用する情報を往訪受け取り
            this.Completion = parameter.Completion;

            this._keyFrames = parameter.KeyFrames;

            this._targetCharacterName = parameter.CharacterName;
            this._targetMaxHP = parameter.MissionMaxHP;

            // The bar starts at the HP the target had before this mission, jumping there without
            // easing.
            var hp = parameter.MissionPreviousHP;
            this._hpValue = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            this._hpValue.EasingFunction = EasingUtil.easeOutCirc;
            this._hpValue.JumpTo(hp);
            this._hpSlider.maxValue = this._targetMaxHP;
            this._hpSlider.minValue = 0;
            this._hpSlider.value = hp;

            // One attacker per card power; OnAttacked counts the remaining number down from here.
            this._attackerCount = parameter.CardPowers.Count;
            this._remainingAttackerCount = this._attackerCount;

            // Live2d
            var asyncTasks = new List<AsyncTask> ();
            // Exactly five Live2d models are created, so DeckLive2dAssets must hold at least five
            // entries; each model starts hidden.
            this._deckLive2dControllers = new Live2dController[5];
            for (int i = 0; i < this._deckLive2dControllers.Length; i++) {
                var c = this._live2dLayer.CreateAsync (parameter.DeckLive2dAssets[i], null);
                c.IsVisible = false;
                this._deckLive2dControllers [i] = c;
            }
            this._targetLive2dController = this._live2dLayer.CreateAsync (parameter.TargetLive2dAsset, null);
            if (this._keyFrames != null) {
                foreach (var keyFrame in this._keyFrames) {
                    // A Live2d value of "target" addresses the enemy model; any other value must
                    // be a 1-based deck slot written as decimal text.
                    if (keyFrame.Live2d == "target") {
                        asyncTasks.Add (this._targetLive2dController.LoadMotionAsync (keyFrame.MotionName));
                        continue;
                    }

                    // ミッション中実績
                    var i = Convert.ToInt32 (keyFrame.Live2d) - 1;
                    asyncTasks.Add (this._deckLive2dControllers [i].LoadMotionAsync (keyFrame.MotionName));
                }
            }

            // カード
            this._cardControllers = new List<SpriteStudio.Controller>();
            // The five hidden card controllers are made on layer 1 once the prefab arrives; until
            // then _cardControllers is empty.
            asyncTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync(path: "mission_animation", prefabName: "card", completion: (prefab)=>
                {
                    for (int i = 0; i < 5; i++)
                    {
                        var cardController = this._spriteStudioLayers[1].Create(prefab);
                        this._cardControllers.Add(cardController);
                        cardController.gameObject.SetActive (false);
                    }
                }));

            // アニメーション
            this._players = new MissionAnimationPlayer[this._spriteStudioLayers.Length];
            for (int i = 0; i < this._players.Length; i++) {
                // Each player gets its layer index and may append its own load tasks to asyncTasks
                // through the ref argument, so the wait below covers them too; OnAttacked is its
                // hit callback.
                this._players [i] = Builder.Build (ref asyncTasks, i, this._cardControllers,
                    parameter.MissionType, parameter.Succeeded,
                    parameter.AdvantageYear, parameter.AdvantageYearLinkCardsIndex,
                    parameter.AdvantageAbilities, parameter.AdvantageAbilitiesLinkCardsIndex,
                    parameter.CardSquareImages, parameter.CardTransparentImages,
                    parameter.SkillExecuteds, parameter.Skills, parameter.SkillDescriptions, parameter.SkillMessages,
                    parameter.CardPowers,
                    parameter.BackgroundImage, parameter.Bgm,
                    this._targetLive2dController, this._deckLive2dControllers,
                    this._advantagingYearLabel, this._advantagingAttributeLabel,
                    this._damageLabel, this._skillLabel, this._skillMessageLabel,
                    OnAttacked);
                
            }

            // シーン
            asyncTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync(path: "mission_animation", prefabName: "scene_lower", completion: (prefab)=>
                {
                    // The three scene prefabs are only stored here; onAppear instantiates them on
                    // layers 0, 1 and 2.
                    this._sceneLower = prefab;
                }));
            asyncTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync(path: "mission_animation", prefabName: "scene_upper_bottom", completion: (prefab)=>
                {
                    this._sceneUpperBottom = prefab;
                }));
            asyncTasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync(path: "mission_animation", prefabName: "scene_upper_top", completion: (prefab)=>
                {
                    this._sceneUpperTop = prefab;
                }));
            
            // 読み込みが完了したら、completionを呼ぶ
            AsyncTaskRunner.RunMainThreadCoroutine(
                SpriteStudioUtil.WaitLoadingCoroutine(asyncTasks),
                () =>
                {
                    // Reached only after every queued task, including those added by Builder, has
                    // finished.
                    completion.Invoke(ControllerTransitionStatus.Completed);
                });
        }

        protected override void onAppear ()
        {
            // Sized to the layer count, but only the first three slots are filled, matching the
            // three scene prefabs.
            var controllers = new SpriteStudio.Controller[this._spriteStudioLayers.Length];
            controllers [0] = this._spriteStudioLayers [0].Create (this._sceneLower);
            controllers [1] = this._spriteStudioLayers [1].Create (this._sceneUpperBottom);
            controllers [2] = this._spriteStudioLayers [2].Create (this._sceneUpperTop);

            // Only the lower layer's player gets Finish, so its end closes the screen whatever
            // state the other two players are in.
            StartCoroutine (this._players [0].PlayCoroutine (controllers[0], Finish));
            StartCoroutine (this._players [1].PlayCoroutine (controllers[1], null));
            StartCoroutine (this._players [2].PlayCoroutine (controllers[2], null));

            // Each attachment keeps a Live2d object or label at the position and scale of a named
            // scene part while the scene animates.
            FollowSpriteStudioPart.Attach (
                this._spriteStudioLayers [0], controllers [0], "SD_right",
                this._live2dLayer, this._targetLive2dController.gameObject,
                FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
            );

            // All five deck models follow the same SD_left part, so whichever one is visible
            // stands in that spot.
            foreach (var c in this._deckLive2dControllers) {
                FollowSpriteStudioPart.Attach (
                    this._spriteStudioLayers [0], controllers [0], "SD_left",
                    this._live2dLayer, c.gameObject,
                    FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
                );
            }

            FollowSpriteStudioPart.Attach (
                this._spriteStudioLayers [1], controllers [1], "text-damage",
                this._internalLayer, this._damageLabel.gameObject,
                FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
            );

            FollowSpriteStudioPart.Attach (
                this._spriteStudioLayers [2], controllers [2], "text-skill",
                this._frontendLayer, this._skillLabel.gameObject,
                FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
            );
            FollowSpriteStudioPart.Attach (
                this._spriteStudioLayers [2], controllers [2], "text-voice",
                this._frontendLayer, this._skillMessageLabel.gameObject,
                FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
            );
            // The year label and the attribute label both follow text-attr, so they share one
            // position.
            FollowSpriteStudioPart.Attach (
                this._spriteStudioLayers [2], controllers [2], "text-attr",
                this._frontendLayer, this._advantagingYearLabel.gameObject,
                FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
            );
            FollowSpriteStudioPart.Attach (
                this._spriteStudioLayers [2], controllers [2], "text-attr",
                this._frontendLayer, this._advantagingAttributeLabel.gameObject,
                FollowSpriteStudioPart.FollowParameters.Position | FollowSpriteStudioPart.FollowParameters.Scale
            );

            if (this._keyFrames != null) {
                for (int i = 0; i < this._keyFrames.Count; i++) {
                    // keyFrame is declared inside the loop body, so each closure keeps its own key
                    // frame rather than the last one.
                    var j = i;
                    var keyFrame = this._keyFrames [j];
                    // Fires when the lower scene reaches this key frame's scene and frame,
                    // starting the motion preloaded in onWillAppear with MotionPriority.Force.
                    FrameEvent.Create (controllers [0], keyFrame.Scene, keyFrame.Frame, () => {
                        if (keyFrame.Live2d == "target") {
                            this._targetLive2dController.StartMotionAsync (keyFrame.MotionName, MotionPriority.Force, null);
                            return;
                        }

                        // ミッション中実績
                        var k = Convert.ToInt32 (keyFrame.Live2d) - 1;
                        this._deckLive2dControllers [k].StartMotionAsync (keyFrame.MotionName, MotionPriority.Force, null);
                    });
                }
            }
        }

        /// <summary>
        /// Forwards a tap to every player so all layers receive it.
        /// </summary>
        public void OnClickedScreen()
        {
            for (int i = 0; i < this._players.Length; i++) {
                this._players [i].Click ();
            }
        }

        private void Update ()
        {
            // OnAttacked lowers the target without a floor, so the eased value is clamped to
            // 0..max before display.
            var rawHP = this._hpValue.Value;
            var leftHP = Mathf.Clamp (rawHP, 0, this._targetMaxHP);
            this._hpSlider.value = leftHP;
            // E.g. with max 1000 and an eased value of 612.7, the label reads "name : 612 / 1000".
            this._hpLabel.text = this._targetCharacterName + " : " + Mathf.FloorToInt (leftHP).ToString () + " / " + this._targetMaxHP.ToString ();
            this._remainingAttackerCountLabel.text = this._remainingAttackerCount.ToString ();
            // 人 is the Japanese counter for people, e.g. "/5人" for five attackers.
            this._remainingAttackerCountMaxLabel.text = "/" + this._attackerCount.ToString () + "人";
        }

        void OnAttacked(int damage)
        {
            // Eases from the current target rather than the displayed value, so hits landing
            // inside the 0.1 easing stack: from a target of 1000, hits of 300 then 200 end at 500.
            this._hpValue.EaseTo (this._hpValue.ToValue - damage, 0.1f);
            // Decremented once per reported hit, so it reaches zero after as many hits as there
            // are card powers.
            this._remainingAttackerCount--;
        }

        /// <summary>
        /// Passes the skip request to every player.
        /// </summary>
        public void OnClickedSkipButton ()
        {
            for (int i = 0; i < this._players.Length; i++) {
                this._players [i].OnClickedSkipButton ();
            }
        }

        private void Finish()
        {
            // Removes the screen before calling Completion, so the callback runs with this
            // controller already gone; the back button takes the same path.
            AppApplication.RemoveController(this);

            if (this.Completion != null)
            {
                this.Completion();
            }
        }

        public override void OnClickedBackButton()
        {
            this.Finish();
        }

        /// <summary>
        /// Typed parameter passed from GenerateParameter to onWillAppear; the lists taken from view
        /// cards keep the order of missionResult.ViewCards.
        /// </summary>
        public class ControllerParameter : GameKit.ControllerParameter
        {
            public QuestMissionType MissionType { get; set; }
            public bool Succeeded { get; set; }

            public string AdvantageYear { get; set; }
            public List<int> AdvantageYearLinkCardsIndex { get; set; }

            public List<string> AdvantageAbilities { get; set; }
            public List<List<int>> AdvantageAbilitiesLinkCardsIndex { get; set; }

            public Live2dAsset[] DeckLive2dAssets { get; set; }
            public Live2dAsset TargetLive2dAsset { get; set; }

            public GameKit.Asset[] CardSquareImages { get; set; }
            public GameKit.Asset[] CardTransparentImages { get; set; }

            public List<bool> SkillExecuteds { get; set; }
            public List<string> Skills { get; set; }
            public List<string> SkillDescriptions { get; set; }
            public List<string> SkillMessages { get; set; }

            public List<int> CardPowers { get; set; }

            public GameKit.Asset BackgroundImage { get; set; }
            public GameKit.Asset Bgm { get; set; }

            public List<MissionResult.KeyFrame> KeyFrames { get; set; }

            public string CharacterName { get; set;}
            public int MissionMaxHP { get; set; }
            public int MissionPreviousHP { get; set; }

            public System.Action Completion { get; set; }

            public static ControllerParameter Create(IBattleMission mission, MissionResult missionResult, System.Action completion)
            {
                // Indices of view cards whose year type matches the mission's advantage year, e.g.
                // years A, B, A with advantage A give [0, 2].
                var advantageYearLinkCardsIndex = missionResult.ViewCards
                    .Select((v, i) => new { v, i })
                    .Where(x => x.v.Card.YearTypeId == missionResult.AdvantageYearId)
                    .Select(x => x.i)
                    .ToList();

                // One mini Live2d asset per view card, dressed from CharacterDressMap, which needs
                // an entry for every card's character.
                var deckLive2dAssets = missionResult.ViewCards.Select (a => Character.CreateMiniLive2dAsset (a.Card.CharacterId.ToString (), missionResult.CharacterDressMap [a.Card.CharacterId], null)).ToArray ();

                var advantageAbilitiesLinkCardsIndex = new List<List<int>>();

                var cardIds = missionResult.ViewCards.Select (a => a.Card.Id).ToList ();
                // Builds one index list per advantage ability, in AdvantageAbilityIds order,
                // listing the cards that hold it; cards absent from CardIdAbilityIdsMap are
                // skipped. E.g. abilities 7 and 9, with card 0 holding 7 and card 2 holding 7 and
                // 9, give [[0, 2], [2]].
                foreach (var abilityId in missionResult.AdvantageAbilityIds) {
                    var cardIndices = new List<int> ();
                    advantageAbilitiesLinkCardsIndex.Add (cardIndices);

                    for (int i = 0; i < cardIds.Count; i++) {
                        var cardId = cardIds [i];
                        if (missionResult.CardIdAbilityIdsMap.ContainsKey (cardId) == false) {
                            continue;
                        }
                        if (missionResult.CardIdAbilityIdsMap [cardId].Contains (abilityId)) {
                            cardIndices.Add (i);
                        }
                    }
                }


                return new ControllerParameter()
                {
                    MissionType = mission.Mission.Type,
                    AdvantageYear = missionResult.AdvantageYear,
                    AdvantageYearLinkCardsIndex = advantageYearLinkCardsIndex,
                    AdvantageAbilities = missionResult.AdvantageAbilities,
                    AdvantageAbilitiesLinkCardsIndex = advantageAbilitiesLinkCardsIndex,
                    Succeeded = missionResult.Succeeded,
                    DeckLive2dAssets = deckLive2dAssets,
                    TargetLive2dAsset = mission.Mission.TargetCharacterLive2dAsset,
                    CardSquareImages = missionResult.ViewCards.Select(a => a.SquareFrameImageAsset).ToArray(),
                    CardTransparentImages = missionResult.ViewCards.Select(a => a.TransparentImageAsset).ToArray(),
                    SkillExecuteds = missionResult.SkillsExecuted,
                    Skills = missionResult.ViewCards.Select(a => a.Card.SkillName).ToList(),
                    SkillDescriptions = missionResult.SkillDescriptions,
                    SkillMessages = missionResult.ViewCards.Select(a => a.Card.SkillComment).ToList(),
                    CardPowers = missionResult.CardPowers,
                    BackgroundImage = mission.BackgroundImage,
                    KeyFrames = missionResult.KeyFrames,
                    Bgm = mission.BgmAsset,
                    CharacterName = mission.CharacterName,
                    MissionMaxHP = mission.MaxHP,
                    MissionPreviousHP = missionResult.BeforeHp,
                    Completion = completion
                };
            }
        }
	}
}
