/*
 * Handles mission-related quest events. TryShow matches the structure's runtime type and routes it
 * to a Show overload. That overload either drives BeforeMissionView or opens a sub controller, and
 * each path reports back through Callback when its flow finishes. Structures of any other type
 * make TryShow return false.
 */
using GameKit;
using Lorderix.Structures.Quests;
using Lorderix.API.Quests;
using UnityEngine;

namespace Lorderix.Quests
{
    public class MissionView : QuestEventView
    {
        [SerializeField] private QuestController _questController;
        [SerializeField] private BeforeMissionView _beforeMissionView;
        [SerializeField] private AsyncTextureLoader _backgroundImage;

        /// <summary>
        /// Checks run in order and the first matching type wins. Finishing the last mission
        /// successfully on stage 7 also clears AppReviewLock before the result screen opens.
        /// </summary>
        protected override bool TryShow(UserQuestSession session, Structure structure)
        {
            var battleMissionStrcuture = structure as MissionEncounterAnimation;
            if (battleMissionStrcuture != null)
            {
                Show(battleMissionStrcuture);
                return true;
            }
            var beforeMissionStructure = structure as BeforeMission;
            if (beforeMissionStructure != null)
            {
                Show(session, beforeMissionStructure);
                return true;
            }
            var missionAnimationStructure = structure as MissionAnimation;
            if (missionAnimationStructure != null)
            {
                Show(missionAnimationStructure);
                return true;
            }
            var lastMissionStructure = structure as AfterLastMission;
            if (lastMissionStructure != null)
            {
                if (lastMissionStructure.Succeeded && session.StageId == 7)
                {
                    LocalUserSetting.SharedInstance.AppReviewLock = false;
                }
                Show(lastMissionStructure);
                return true;
            }
            return false;
        }

        void Show(MissionEncounterAnimation structure)
        {
            // Hides this view while the encounter animation sub controller plays. Raid missions
            // build their parameter with the user raid mission id and pass only a finish callback;
            // other missions also pass a callback that starts BeforeMissionView's appear
            // animation.
            gameObject.SetActive(false);
            ControllerParameter parameter;
            if (structure.Mission.Mission.Type == QuestMissionType.Raid)
            {
                parameter = MissionEncounterAnimationController.GenerateParameterForRaidMission(structure.Mission, structure.UserRaidMissionId, () =>
                {
                    Callback(null);
                });
            }
            else
            {
                parameter = MissionEncounterAnimationController.GenerateParameter(structure.Mission, () =>
                {
                    Callback(null);
                }, () =>
                {
                    _beforeMissionView.StartApperAnimation();
                });
            }
            AppApplication.AddSubController<MissionEncounterAnimationController>(parameter);
        }

        void Show(UserQuestSession session, BeforeMission structure)
        {
            gameObject.SetActive(true);

            // Passes the mission character's talk image from the quest stage, and hands Callback
            // straight through so BeforeMissionView reports the result itself.
            _beforeMissionView.Show(session, structure, Controller.QuestStage.GetCharacterTalkImage(structure.Mission.Mission.CharacterId), Callback);
        }

        void Show(MissionAnimation structure)
        {
            gameObject.SetActive(true);

            // Hides the before-mission panel while the mission animation plays full-screen; when
            // that animation finishes, this view hides itself and reports a null session.
            _beforeMissionView.gameObject.SetActive(false);
            var parameter = MissionAnimationSubController.GenerateParameter(
                structure.BattleMission,
                structure.MissionResult,
                () =>
                {
                    gameObject.SetActive(false);
                    Callback(null);
                });
            AppApplication.AddSubController<MissionAnimationSubController>(parameter, null, Loading.LoadingViewType.FullScreen);
        }

        void Show(AfterLastMission structure)
        {
            // The result controller's session callback re-shows the quest controller before
            // reporting the session; the second callback given to AddSubController hides the quest
            // controller.
            var parameter = QuestResultController.GenerateParameter(structure, session =>
            {
                _questController.gameObject.SetActive(true);
                Callback(session);
            });
            AppApplication.AddSubController<QuestResultController>(parameter, _ =>
            {
                _questController.gameObject.SetActive(false);
            });
        }
    }
}
