/*
 * Fetches event ranking data from the server as the scene is about to appear, passes parts of the
 * response to the ranking view, and reports the transition complete afterwards. Back returns to
 * the event top scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Event.Rankings;
using Lorderix.EventRankings;

namespace Lorderix
{
    public class EventRankingController : AppSceneController
    {
        public static string SceneName { get { return "EventRanking"; } }
        protected override BgmType BGM { get { return BgmType.MyPage1; } }

        [SerializeField]
        private EventRankingView _eventRankingView;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new IndexRequest();
            CommunicateServerOnWillAppear<IndexResponse>(request, (response) =>
            {
                // Unlike the other event scenes, which pass the whole response, this view gets
                // only the per-tab and per-page user counts and the first-half chapter.
                _eventRankingView.Show(response.UserCountPerTab, response.UserCountPerPage, response.FirstHalfChapter);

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
