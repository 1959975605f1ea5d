using Lorderix.API;

namespace Lorderix
{
    /// <summary>
    /// Sorts a server response into success, failure, or an interrupt that leaves the current
    /// flow (AppSceneController.CommunicateServer handles interrupts: asset re-download, client
    /// update, maintenance, controller replacement). On failure it tells the user why, because the
    /// callers only restore their screen.
    /// </summary>
    public class NetworkErrorHandler
    {
        public enum Result
        {
            Success,
            Failue,
            Interrupt,
        }

        public Result Handle<T>(T response) where T : ServerResponse
        {
            if (response.MustInitializeAssetBundle)
            {
                return Result.Interrupt;
            }

            switch (response.AppStatusCode)
            {
                case AppStatus.Code.OK:
                    return Result.Success;

                case AppStatus.Code.Maintenance:
                case AppStatus.Code.ClientUpdateRequired:
                case AppStatus.Code.ReplaceController:
                    return Result.Interrupt;

                case AppStatus.Code.UnknownError:
                    // No readable reply: the request failed, timed out or the server answered
                    // with an HTTP error.
                    ModalDialog.ShowOK("通信エラー", string.IsNullOrEmpty(response.AppMessage) ? "通信に失敗しました" : response.AppMessage, null);
                    return Result.Failue;

                default:
                    if (!string.IsNullOrEmpty(response.AppMessage))
                    {
                        ModalDialog.ShowOK("確認", response.AppMessage, null);
                    }
                    return Result.Failue;
            }
        }
    }
}
