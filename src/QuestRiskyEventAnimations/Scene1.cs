/*
 * First step of the risky event animation, for either the upper or the lower layer. The motion
 * name is "upper_scene1" or "lower_scene1". Only the upper layer keeps the three Live2D characters
 * and queues their motion loads and three sound effects into the caller's task list. The lower
 * layer keeps none of them, so its OnWillPlay schedules nothing. On the upper layer, frame events
 * start the character motions and play the sounds at fixed frames of the same motion.
 */
using System.Collections.Generic;
using GameKit;

using UnityEngine;

using Lorderix.Live2d;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.QuestRiskyEventAnimations
{
    /// <summary>
    /// リスクイベントアニメーションScene1
    /// </summary>
    public class Scene1 : Lorderix.SpriteStudio.Scene
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="upperLayer">上部レイヤーか</param>
        /// <param name="centerCharacter">中央キャラクター</param>
        /// <param name="rightCharacter">右キャラクター</param>
        /// <param name="leftCharacter">左キャラクター</param>
        /// <param name="loadingTasks">ロード処理</param>
        public Scene1(bool upperLayer, Lorderix.Live2d.Live2dController centerCharacter, Lorderix.Live2d.Live2dController rightCharacter, Lorderix.Live2d.Live2dController leftCharacter, ref List<AsyncTask> loadingTasks)
        {
            // モーション
            if (upperLayer)
            {
                // Prefix and suffix are joined, so upperLayer true gives "upper_scene1" and false
                // gives "lower_scene1".
                _motionName = "upper_";
            }
            else
            {
                _motionName = "lower_";
            }
            _motionName += "scene1";

            this._upperLayer = upperLayer;
            // On the lower layer the passed characters are ignored and the fields stay null, so
            // every Unity object check in OnWillPlay fails and no motion starts.
            if (upperLayer)
            {
                // 中央キャラクター
                this._centerCharacter = centerCharacter;
                // Only the idle motion is preloaded for the center character, not the initial
                // admission motion. When upperLayer is true, each character must be non-null,
                // because LoadMotionAsync is called on it directly.
                loadingTasks.Add(this._centerCharacter.LoadMotionAsync(CenterCharacterMotion));

                // 左キャラクター
                this._leftCharacter = leftCharacter;
                loadingTasks.Add(this._leftCharacter.LoadMotionAsync(LeftCharacterMotion));

                // 右キャラクター
                this._rightCharacter = rightCharacter;
                loadingTasks.Add(this._rightCharacter.LoadMotionAsync(RightCharacterMotion));

                // The three clips are filled by their task callbacks and stay null until the
                // caller's task list completes.
                loadingTasks.Add(AssetDictionary.GetSoundEffect("mission_chara_landing").GetMainAssetAsync<AudioClip>(delegate (AudioClip a)
                {
                    _missionCharaLandingAudioClip = a;
                }));
                loadingTasks.Add(AssetDictionary.GetSoundEffect("login_item_focus").GetMainAssetAsync<AudioClip>(delegate (AudioClip a)
                {
                    _loginItemFocusAudioClip = a;
                }));
                loadingTasks.Add(AssetDictionary.GetSoundEffect("reverse_032").GetMainAssetAsync<AudioClip>(delegate (AudioClip a)
                {
                    _reverse032AudioClip = a;
                }));
            }
        }

        /// <summary>
        /// モーション
        /// </summary>
        public override string MotionName
        {
            get
            {
                return _motionName;
            }
        }

        /// <summary>
        /// 待機タイプ
        /// </summary>
        public override WaitType WaitType
        {
            get
            {
                return WaitType.UnskippableTime;
            }
        }

        /// <summary>
        /// アニメ再生時
        /// </summary>
        public override void OnWillPlay(Controller animation)
        {
            // 中央キャラクター
            if (_centerCharacter)
            {
                // 初期モーション
                FrameEvent.Create(animation, MotionName, 0, delegate
                {
                    // Frame 0 starts the admission motion and frame 5 starts the idle motion. Both
                    // use Force priority.
                    _centerCharacter.StartMotionAsync(CenterCharacterInitialMotion, MotionPriority.Force);
                });

                // 通常モーション
                FrameEvent.Create(animation, MotionName, 5, delegate
                {
                    _centerCharacter.StartMotionAsync(CenterCharacterMotion, MotionPriority.Force);
                });
            }

            // 右キャラクター
            if (_rightCharacter)
            {
                // The right and left characters both start their skill motions at frame 4, one
                // frame before the center character switches to idle.
                FrameEvent.Create(animation, MotionName, 4, delegate
                {
                    _rightCharacter.StartMotionAsync(RightCharacterMotion, MotionPriority.Force);
                });
            }

            // 左キャラクター
            if (_leftCharacter)
            {
                FrameEvent.Create(animation, MotionName, 4, delegate
                {
                    _leftCharacter.StartMotionAsync(LeftCharacterMotion, MotionPriority.Force);
                });
            }


            // 上部レイヤーのみSE追加
            if (_upperLayer)
            {
                // The landing sound plays three times, at frames 3, 5 and 8. The focus sound
                // follows at 15 and the reverse_032 sound at 26.
                FrameEvent.Create(animation, MotionName, 3, delegate
                {
                    // These calls pass no volume, unlike the 1f used in the other scenes.
                    CommonAudioPlayer.PlaySE(_missionCharaLandingAudioClip);
                });
                FrameEvent.Create(animation, MotionName, 5, delegate
                {
                    CommonAudioPlayer.PlaySE(_missionCharaLandingAudioClip);
                });
                FrameEvent.Create(animation, MotionName, 8, delegate
                {
                    CommonAudioPlayer.PlaySE(_missionCharaLandingAudioClip);
                });

                FrameEvent.Create(animation, MotionName, 15, delegate
                {
                    CommonAudioPlayer.PlaySE(_loginItemFocusAudioClip);
                });

                FrameEvent.Create(animation, MotionName, 26, delegate
                {
                    CommonAudioPlayer.PlaySE(_reverse032AudioClip);
                });
            }
        }

        #region フィールド

        /// <summary>
        /// 中央モーション
        /// </summary>
        private const string CenterCharacterInitialMotion = "mini_character/admission_01";
        /// <summary>
        /// 右キャラモーション
        /// </summary>
        private const string RightCharacterMotion = "mini_character/skill_03";
        /// <summary>
        /// 左キャラモーション
        /// </summary>
        private const string LeftCharacterMotion = "mini_character/skill_04";
        /// <summary>
        /// 待機モーション
        /// </summary>
        private const string CenterCharacterMotion = "mini_character/idling_01";

        /// <summary>
        /// 中央キャラクター
        /// </summary>
        private Live2dController _centerCharacter;
        /// <summary>
        /// 右キャラクター
        /// </summary>
        private Live2dController _rightCharacter;
        /// <summary>
        /// 左キャラクター
        /// </summary>
        private Live2dController _leftCharacter;

        /// <summary>
        /// All three clips stay null on the lower layer, where no load is queued and no sound event
        /// uses them.
        /// </summary>
        private AudioClip _missionCharaLandingAudioClip;
        private AudioClip _loginItemFocusAudioClip;
        private AudioClip _reverse032AudioClip;

        /// <summary>
        /// 上部レイヤー
        /// </summary>
        private bool _upperLayer;

        /// <summary>
        /// モーション
        /// </summary>
        private string _motionName;

        #endregion
    }
}
