/*
 * Defines app status codes: OK is zero, Error is one, and values from 1000 up mark maintenance, a
 * required client update, controller replacement and an unknown error.
 */
namespace Lorderix
{
    public class AppStatus
    {
        public enum Code
        {
            OK = 0,
            Error = 1,
            Maintenance = 1000,
            ClientUpdateRequired = 1005,

            ReplaceController = 2000, // 別Controllerへの遷移が必要です
            UnknownError = 9000,
        }

        public AppStatus()
        {
        }
    }
}
