/*
 * Requests the event top data as the scene is about to appear, gives the response to the top view,
 * and signals completion once the view has been filled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameKit;
using Lorderix.API;
using Lorderix.API.Debug;
using Lorderix.API.Event.Tops;
using Lorderix.EventTops;

namespace Lorderix
{
    public class EventTopController : AppSceneController
    {
        public static string SceneName { get { return "EventTop"; } }
        protected override BgmType BGM { get { return BgmType.MyPage1; } }

        [SerializeField]
        EventTopView _eventTopView;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new IndexRequest();
            CommunicateServerOnWillAppear<IndexResponse>(request, (response) =>
            {
                _eventTopView.Show(response);

                if (completion != null)
                {
                    completion(ControllerTransitionStatus.Completed);
                }
            }, completion);
        }

		public override void OnClickedBackButton()
        {
			// Back leaves the event area for the my-page scene with a fresh parameter and a
			// full-screen loading view, whereas the event sub-scenes return here with a null
			// parameter.
			AppApplication.SwitchController<MypageController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
		}
	}
}
