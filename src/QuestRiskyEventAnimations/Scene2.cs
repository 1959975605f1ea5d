using System.Collections.Generic;
using GameKit;

using Lorderix.Live2d;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.QuestRiskyEventAnimations
{
    /// <summary>
    /// リスクイベントアニメーションScene2: the result of the event, success or failure
    /// </summary>
    public class Scene2 : Lorderix.SpriteStudio.Scene
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="upperLayer">上部レイヤーか</param>
        /// <param name="success">成功したか</param>
        /// <param name="centerCharacter">中央キャラクター</param>
        /// <param name="rightCharacter">右キャラクター</param>
        /// <param name="leftCharacter">左キャラクター</param>
        /// <param name="loadingTasks">ロード処理</param>
        public Scene2(bool upperLayer, bool success, Live2dController centerCharacter, Live2dController rightCharacter, Live2dController leftCharacter, ref List<AsyncTask> loadingTasks)
        {
            // For example "upper_scene2_success" or "lower_scene2_failed".
            _motionName = (upperLayer ? "upper_" : "lower_") + "scene2_" + (success ? "success" : "failed");

            // As in Scene1, only the upper layer drives the characters.
            if (upperLayer)
            {
                _characters = new[] { centerCharacter, rightCharacter, leftCharacter };
                foreach (var character in _characters)
                {
                    loadingTasks.Add(character.LoadMotionAsync(IdlingMotion));
                }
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
                return WaitType.Time;
            }
        }

        /// <summary>
        /// アニメ再生時: every character goes back to idling as the result is shown
        /// </summary>
        public override void OnWillPlay(Controller animation)
        {
            if (_characters == null)
            {
                return;
            }
            foreach (var character in _characters)
            {
                if (character)
                {
                    character.StartMotionAsync(IdlingMotion, MotionPriority.Force);
                }
            }
        }

        /// <summary>
        /// 待機モーション
        /// </summary>
        private const string IdlingMotion = "mini_character/idling_01";

        /// <summary>
        /// Set only on the upper layer.
        /// </summary>
        private Live2dController[] _characters;

        private string _motionName;
    }
}
