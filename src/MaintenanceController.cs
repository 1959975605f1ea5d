/*
 * Shows a maintenance notice with its message and time span. Reload goes back through
 * MainController, and the mail button opens the inquiry page as a sub-controller.
 */
using System;
using GameKit;
using Lorderix.Maintenances;
using UnityEngine;

namespace Lorderix
{
    public class MaintenanceController : AppSceneController
    {
        [SerializeField] private TopView _topView = null;

        public static string SceneName { get { return "Maintenance"; } }
        protected override BgmType BGM { get { return BgmType.None; } }

        /// <summary>
        /// A null maintenance yields a parameter with none of the three keys that onWillAppear
        /// reads.
        /// </summary>
        public static ControllerParameter GenerateParameter(AdminMaintenance maintenance) {
            var p = new ControllerParameter();
            if (maintenance != null)
            {
                p["message"] = maintenance.Message;
                p["began_at"] = maintenance.BeganAt;
                p["ended_at"] = maintenance.EndedAt;
            }
            return p;
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion) {
            var message = controllerParameter.GetValue<string>("message");
            var beganAt = controllerParameter.GetValue<DateTime>("began_at");
            var endedAt = controllerParameter.GetValue<DateTime>("ended_at");
            _topView.Show(message, beganAt, endedAt);
            completion(ControllerTransitionStatus.Completed);
        }

        public override void OnClickedBackButton(){}

        /// <summary>
        /// Redirecting to MainController restarts the flow, which goes on to the title scene.
        /// </summary>
        public void OnClickedReloadButton()
        {
            AppApplication.Redirect(typeof(MainController), null);
        }

        public void OnClickedMailPageButton()
        {
            AppApplication.AddSubController<MailpageController>();
        }


    }
}
