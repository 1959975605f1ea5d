using System.Collections;
using GameKit;
using UnityEngine;
using UnityEngine.iOS;
using Lorderix.API.Settings;

namespace Lorderix
{
    /// <summary>
    /// Registers this device for remote notifications once per run and sends its device token to
    /// the server. Called after a request has succeeded, so the server knows the account.
    /// </summary>
    public static class PushNotificationRegister
    {
        /// <summary>
        /// How long to wait for the OS to hand out the token.
        /// </summary>
        private const float TokenTimeoutSeconds = 60f;

        private static bool _registering;

        public static void TryRegisterNotification()
        {
            if (_registering)
            {
                return;
            }
            _registering = true;
            NotificationServices.RegisterForNotifications(UnityEngine.iOS.NotificationType.Alert | UnityEngine.iOS.NotificationType.Badge | UnityEngine.iOS.NotificationType.Sound);
            AsyncTaskRunner.RunMainThreadCoroutine(SendDeviceToken(), null);
        }

        private static IEnumerator SendDeviceToken()
        {
            var startedTime = Time.realtimeSinceStartup;
            while (NotificationServices.deviceToken == null)
            {
                // No token: the next call tries again.
                if (Time.realtimeSinceStartup - startedTime > TokenTimeoutSeconds)
                {
                    _registering = false;
                    yield break;
                }
                yield return null;
            }
            var request = new UpdatePushNotificationSettingRequest(NotificationServices.deviceToken);
            ServerCommunicator.Load<UpdatePushNotificationSettingResponse>(request, onSuccess: null, onFailed: _ => { _registering = false; });
        }
    }
}
