/*
 * Looping success step for one layer. Its motion name is built by the shared helper from the
 * "_success_loop" suffix and the mission type, and it waits for a tap instead of a timed wait.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.MissionAnimations
{
    public class SuccessLoop : ResultScene
    {
        public SuccessLoop(int layerIndex, QuestMissionType type)
        {
            base.LayerIndex = layerIndex;
            this._missionType = type;
        }
        
        public override string MotionName
        {
            get
            {
                return ResultScene.CreateResultMotionName("scene5-result_", "_success_loop", this._missionType);
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Tap;
            }
        }
    }
}
