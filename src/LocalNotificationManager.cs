/*
 * Keeps at most one scheduled local notification per NotificationType in a dictionary and mirrors
 * it to PushNotificationPlugin, using the enum's integer value as the plugin id. Because entries
 * stay in the dictionary, Disable can cancel them all at the plugin and Enable can schedule them
 * again later, each with its delay recomputed from its target time.
 */
using UnityEngine;
using UnityEngine.iOS;
using System;
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
	public class LocalNotificationManager : SingletonInstance<LocalNotificationManager>
	{
		class Entry
		{
			public string message;
			public DateTime willNotifyTime;
			public string title;

			public int Delay
			{
				// Whole seconds left until willNotifyTime, truncated toward zero; it turns
				// negative once that time has passed.
				get { return (int)(willNotifyTime - DateTime.Now).TotalSeconds; }
			}
		}

		Dictionary<NotificationType, Entry> _entries = new Dictionary<NotificationType, Entry>();

		public void SetNotification(NotificationType type, string message, DateTime willNotifyTime,
			string title = null)
		{
			var entry = new Entry();
			entry.message = message;
			entry.willNotifyTime = willNotifyTime;
			entry.title = title;
			// Storing by key replaces any earlier entry of the same type.
			_entries[type] = entry;

			PushNotificationPlugin.SetLocalNotification((int)type, title, message, entry.Delay);
		}

		public void CancelNotification(NotificationType type)
		{
			PushNotificationPlugin.CancelNotification((int)type);
			_entries.Remove(type);
		}

		public void CancelAllNotifications()
		{
			// Disable runs first because it cancels only the types still held in _entries.
			Disable();
			_entries.Clear();
		}

		public void Enable()
		{
			foreach (var kv in _entries)
			{
				PushNotificationPlugin.SetLocalNotification((int)kv.Key, kv.Value.title, kv.Value.message,
					kv.Value.Delay);
			}
		}

		public void Disable()
		{
			foreach (var kv in _entries)
				PushNotificationPlugin.CancelNotification((int)kv.Key);
			PushNotificationPlugin.ClearAllReceivedNotifications();
		}
	}
}
