/*
 * Plays the "randomMission_loop" motion and waits for a tap. It loads nothing and adds no finish
 * behaviour.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.MissionEncounterAnimations
{
    public class RandomMissionLoopScene : Lorderix.SpriteStudio.Scene
    {
        public RandomMissionLoopScene()
        {
        }

        public override string MotionName
        {
            get
            {
                return "randomMission_loop";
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
