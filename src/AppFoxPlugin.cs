using GameKit;

namespace Lorderix
{
    /// <summary>
    /// The app's events for the ad-tracking SDK (FoxPlugin): install, level up, first stage
    /// clear, tutorial end and purchases.
    /// </summary>
    public class AppFoxPlugin : SingletonGameObject<AppFoxPlugin>
    {
        private bool _initialized;

        /// <summary>
        /// Sends the install once per run; later calls do nothing.
        /// </summary>
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            FoxPlugin.sendInstall();
        }

        public void SendLevelUp(int level)
        {
            FoxPlugin.sendEvent("level_up", level.ToString(), level);
        }

        public void SendStageFirstClear(int questStageId)
        {
            FoxPlugin.sendEvent("stage_first_clear", questStageId.ToString(), 1);
        }

        public void SendTutorialFinish()
        {
            FoxPlugin.sendEvent("tutorial_finish", string.Empty, 1);
        }

        public void SendPurchase(string orderId, string contentId, string itemName, int price)
        {
            FoxPlugin.sendPurchase(orderId, contentId, itemName, price);
        }
    }
}
