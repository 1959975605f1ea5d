/*
 * Holds the risky-event result on screen until a tap. The motion name is built once from the layer
 * and the outcome, and the Tap wait type keeps the loop playing until the player taps.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.QuestRiskyEventAnimations
{
    /// <summary>
    /// リスクイベントアニメーションScene2のループ: the result stays until a tap
    /// </summary>
    public class Scene2Loop : Lorderix.SpriteStudio.Scene
    {
        public Scene2Loop(bool upperLayer, bool success)
        {
            // For example "upper_scene2_success_loop".
            _motionName = (upperLayer ? "upper_" : "lower_") + "scene2_" + (success ? "success" : "failed") + "_loop";
        }

        public override string MotionName
        {
            get
            {
                return _motionName;
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Tap;
            }
        }

        private string _motionName;
    }
}
