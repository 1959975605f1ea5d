/*
 * Plays the "eventMission_loop" motion and waits for a tap. When it finishes, it switches the app
 * to the raid mission controller, passing a parameter built from the current user's id and the
 * raid mission id given to the constructor.
 */
using GameKit;

using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.MissionEncounterAnimations
{
    public class EventMissionLoopScene : Lorderix.SpriteStudio.Scene
    {
        public EventMissionLoopScene(string userRaidMissionId)
        {
            _userRaidMissionId = userRaidMissionId;
        }

        public override string MotionName
        {
            get
            {
                return "eventMission_loop";
            }
        }

        public override WaitType WaitType
        {
            get
            {
                return WaitType.Tap;
            }
        }
        
        public override void OnFinished(Controller animation)
        {
            // The user id is read from the shared user service when the scene finishes, not when
            // it is constructed.
            ControllerParameter parameter = RaidMissionController.GenerateParameter(SingletonInstance<UserService>.SharedInstance.User.Id, _userRaidMissionId);
            AppApplication.SwitchController<RaidMissionController>(parameter);
        }

        private string _userRaidMissionId;
    }
}
