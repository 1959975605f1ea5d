/*
 * Achievement scene. When it is about to appear it sets the background, fetches the achievement
 * index from the server, completes the transition and then fills the list view; the back button
 * returns to MypageController. BGM is None, so PlayBGM starts no clip for this scene.
 */
using GameKit;
using UnityEngine;
using Lorderix.Achievements;
using System;
using Lorderix.API.Achievements;
using Lorderix.Structures;

namespace Lorderix
{
    public class AchievementController : AppSceneController
    {
        // -------------------------------------------------------
        // MARK: - Public properties
        // -------------------------------------------------------

        public static string SceneName
        {
            get
            {
                return "Achievement";
            }
        }

        protected override BgmType BGM { get { return BgmType.None; } }

        // -------------------------------------------------------
        // MARK: - Public events
        // -------------------------------------------------------

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
          // The background is requested before the server call, so setting it does not wait on the
          // response.
          _background.RequestedAsset = AssetDictionary.GetFunctionBackgroundImage("achievement_index");

          var request = new IndexRequest();
          this.CommunicateServerOnWillAppear<IndexResponse>(request, response =>
          {
            // Completion comes before the list is shown. On a failed request
            // CommunicateServerOnWillAppear reports Failed instead, and this callback never runs.
            if (completion != null)
            {
              completion(ControllerTransitionStatus.Completed);
            }

            _achievementListView.Show(response);
          }, completion);
        }

        public override void OnClickedBackButton()
        {
            // Returns to the my page with a full-screen loading view.
            AppApplication.SwitchController<MypageController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
        }

        // -------------------------------------------------------
        // MARK: - Private Properties and Variables
        // -------------------------------------------------------

        [SerializeField]
        private AsyncTextureLoader _background;
        [SerializeField]
        private AchievementListView _achievementListView;
    }
}
