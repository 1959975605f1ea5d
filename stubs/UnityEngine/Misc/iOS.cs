// Stand-in of UnityEngine.iOS remote-notification registration (engine stand-in): the device hands out
// a token made from its data folder once it is registered.
using System;

namespace UnityEngine.iOS
{
    [Flags]
    public enum NotificationType
    {
        Badge = 1,
        Sound = 2,
        Alert = 4
    }

    public static class NotificationServices
    {
        public static byte[] deviceToken { get; private set; }

        public static void RegisterForNotifications(NotificationType types)
        {
            deviceToken = System.Security.Cryptography.SHA256.HashData(
                System.Text.Encoding.UTF8.GetBytes(Application.persistentDataPath));
        }
    }
}
