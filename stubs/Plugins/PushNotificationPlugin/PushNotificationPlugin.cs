// Stand-in for the native local-notification bridge (PushNotificationPlugin): keeps the scheduled notifications and logs
// what it is asked (as Application.OpenURL is logged), shows none.
using System;
using System.Collections.Generic;

public static class PushNotificationPlugin
{
    public class Notification
    {
        public int Id;
        public string Title;
        public string Message;
        public DateTime FireAt;
    }

    static readonly Dictionary<int, Notification> _scheduled = new Dictionary<int, Notification>();

    public static int ClearCount { get; private set; }

    public static void SetLocalNotification(int id, string title, string message, int delaySeconds)
    {
        _scheduled[id] = new Notification { Id = id, Title = title, Message = message, FireAt = DateTime.Now.AddSeconds(delaySeconds) };
        UnityEngine.Debug.Log("PushNotificationPlugin.SetLocalNotification: " + id + " in " + delaySeconds + " s: " + title + " / " + message);
    }

    public static void CancelNotification(int id)
    {
        _scheduled.Remove(id);
        UnityEngine.Debug.Log("PushNotificationPlugin.CancelNotification: " + id);
    }

    public static void ClearAllReceivedNotifications()
    {
        ClearCount++;
        UnityEngine.Debug.Log("PushNotificationPlugin.ClearAllReceivedNotifications");
    }
}
