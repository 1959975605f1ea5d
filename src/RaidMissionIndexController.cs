/*
 * Lists the user's raid missions on two tabs, active and finished, and fetches each list from the
 * server when that tab is opened or refreshed. The controller that opens this scene passes a type,
 * stored by full name and resolved back in onWillAppear. The back button uses that type to return
 * to the event top, or to my page in every other case.
 */
using System;
using GameKit;
using UnityEngine;

namespace Lorderix
{
    public class RaidMissionIndexController : AppSceneController
    {
        [SerializeField] private RaidMissionIndices.ActiveMissionsView _activeMissionsView;
        [SerializeField] private RaidMissionIndices.FinishedMissionsView _finishedMissionsView;

        /// <summary>
        /// Resolved from the parameter in onWillAppear; compared only against EventTopController
        /// when going back.
        /// </summary>
        private Type _nextControllerType;
            
        public static string SceneName { get { return "RaidMissionIndex"; } }
        protected override BgmType BGM { get { return BgmType.MyPage1; } }

        public static ControllerParameter GenerateParameter(Type nextControlType)
        {
            var parameter = new ControllerParameter();
            // The type is stored as its full name string and turned back into a Type with
            // Type.GetType in onWillAppear.
            parameter["next_controller_type"] = nextControlType.FullName;
            return parameter;
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // Opening the scene without a parameter behaves as if my page had opened it.
            if (controllerParameter == null)
            {
                controllerParameter = GenerateParameter(typeof(MypageController));
            }
            _nextControllerType = Type.GetType(controllerParameter.GetValue<string>("next_controller_type"));

            var request = new API.Events.RaidMissions.IndexRequest();
            this.CommunicateServerOnWillAppear<API.Events.RaidMissions.IndexResponse>(request, response =>
            {
                // The active tab is shown on entry, and the transition completes only after its
                // list has arrived.
                _activeMissionsView.Show(response.Missions);
                completion?.Invoke(GameKit.ControllerTransitionStatus.Completed);
            }, completion);
        }

        public override void OnClickedBackButton()
        {
            if (_nextControllerType == typeof(EventTopController))
            {
                AppApplication.SwitchController<EventTopController>(null);
            }
            else
            {
                AppApplication.SwitchController<MypageController>(null);
            }
        }

        public void OnClickedRaidMissionTypesButton()
        {
            AppApplication.AddSubController<RaidMissionRewardController>(null);
        }

        public void OnClickedMissionListUpdateButton()
        {
            // Reloads whichever tab is currently visible; if neither view is active and enabled,
            // nothing is fetched.
            if (_activeMissionsView.isActiveAndEnabled) ShowActiveMissionsView();
            else if (_finishedMissionsView.isActiveAndEnabled) ShowFinishedMissionsView();
        }

        /// <summary>
        /// The other tab is hidden before the request is sent, and this tab appears once its list
        /// arrives.
        /// </summary>
        public void OnClickedActiveMissionTab()
        {
            _finishedMissionsView.Hide();
            ShowActiveMissionsView();
        }
        
        public void OnClickedFinishedMissionTab()
        {
            _activeMissionsView.Hide();
            ShowFinishedMissionsView();
        }

        private void ShowActiveMissionsView()
        {
            var request = new API.Events.RaidMissions.IndexRequest();
            CommunicateServer<API.Events.RaidMissions.IndexResponse>(request, response =>
            {
                _activeMissionsView.Show(response.Missions);
            });
        }
        
        private void ShowFinishedMissionsView()
        {
            var request = new API.Events.RaidMissions.GetFinishedMissionsRequest();
            CommunicateServer<API.Events.RaidMissions.GetFinishedMissionsResponse>(request, response =>
            {
                _finishedMissionsView.Show(response.Missions);
            });
        }
    }
}
