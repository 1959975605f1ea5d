/*
 * Entry scene with no BGM. It completes its transition and at once replaces itself with
 * TitleController.
 */
using GameKit;

namespace Lorderix
{
    public class MainController : AppSceneController
    {
        public static string SceneName { get { return "MainScene"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            if (completion != null)
            {
                completion(ControllerTransitionStatus.Completed);
            }

            // Replace is used instead of a switch, so MainController itself is swapped out for the
            // title scene.
            var param = TitleController.GenerateParameter(true);
            SingletonInstance<SceneControllerActivator>.SharedInstance.Replace<TitleController>(param);
        }

        /// <summary>
        /// Back does nothing here.
        /// </summary>
        public override void OnClickedBackButton() { }
    }
}
