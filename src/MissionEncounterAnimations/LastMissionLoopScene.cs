/*
 * Plays the "lastMission_loop" motion and waits for a tap. It loads nothing and adds no finish
 * behaviour.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.MissionEncounterAnimations
{
    public class LastMissionLoopScene : Lorderix.SpriteStudio.Scene
    {
        public LastMissionLoopScene()
        {
        }

        public override string MotionName
        {
            get
            {
                return "lastMission_loop";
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
