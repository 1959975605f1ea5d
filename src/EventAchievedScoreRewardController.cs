/*
 * Loads the event's achieved-score reward data from the server as the scene is about to appear,
 * hands the whole response to the view, and then reports the transition as completed. The back
 * button returns to the event top scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Event.AchievedScoreRewards;
using Lorderix.EventAchievedScoreRewards;

namespace Lorderix
{
    public class EventAchievedScoreRewardController : AppSceneController
    {
        public static string SceneName { get { return "EventAchievedScoreReward"; } }
        protected override BgmType BGM { get { return BgmType.MyPage1; } }

        [SerializeField]
        private EventAchievedScoreRewardView _eventAchievedScoreReward;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new IndexRequest();
            CommunicateServerOnWillAppear<IndexResponse>(request, (response) =>
            {
                // Completed is signalled only after Show has run, so the transition finishes with
                // the view already filled from the response.
                _eventAchievedScoreReward.Show(response);

                if (completion != null)
                {
                    completion(ControllerTransitionStatus.Completed);
                }
            }, completion);
        }

		public override void OnClickedBackButton()
        {
            AppApplication.SwitchController<EventTopController>(null);
        }
    }
}
