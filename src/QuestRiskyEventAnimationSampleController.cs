/*
 * Once the scene has appeared, adds the risky-event animation as a sub-controller with fixed
 * arguments, and each time the callback given to it runs, adds it again with the success flag
 * flipped, so success and failure runs alternate.
 */
using GameKit;
using Lorderix.API;
using Lorderix.API.Debug;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lorderix
{
    public class QuestRiskyEventAnimationSampleController : AppSceneController
    {
        public static string SceneName { get { return "QuestRiskyEventAnimationSample"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        public override void OnClickedBackButton()
        {
        }

        protected override void onAppear()
        {
            LoadAnimation(true);
        }

        void LoadAnimation(bool success)
        {
            var parameter = QuestRiskyEventAnimationController.GenerateParameter(success, "4", "15", "14", "mini", "mini", "mini", () => {
                LoadAnimation(!success);
            });
            AppApplication.AddSubController<QuestRiskyEventAnimationController>(parameter, null);
        }
    }
}
