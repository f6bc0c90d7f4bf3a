// Stand-in for the OneSignal Unity SDK: this process is one device; posted notifications go to an outbox that the host can open.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class OSNotificationPayload
{
	public Dictionary<string, object> additionalData;
}

public class OSNotification
{
	public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
	public OSNotification notification;
}

public class OneSignal
{
	public enum OSInFocusDisplayOption { Notification }
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);
	public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
	public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

	public class UnityBuilder
	{
		NotificationOpened opened;

		/// <summary>
		/// The display option is ignored.
		/// </summary>
		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption option) => this;

		public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
		{
			opened = handler;
			return this;
		}

		public void EndInit() => notificationOpened = opened;
	}

	public static readonly List<Dictionary<string, object>> outbox = new List<Dictionary<string, object>>();
	public static bool subscribed = true;
	static readonly string deviceId = Guid.NewGuid().ToString();
	static readonly string pushToken = Guid.NewGuid().ToString("N");
	static NotificationOpened notificationOpened;

	/// <summary>
	/// The app id is ignored, and nothing is registered with the service.
	/// </summary>
	public static UnityBuilder StartInit(string appId) => new UnityBuilder();

	public static void IdsAvailable(IdsAvailableCallback callback) => callback(deviceId, pushToken);

	public static void SetSubscription(bool enable) => subscribed = enable;

	/// <summary>
	/// Nothing is sent to the service. The notification is kept in outbox and succeeds whenever it
	/// names at least one non-empty id, whereas OneSignal checks those ids against subscribed
	/// devices.
	/// </summary>
	public static void PostNotification(Dictionary<string, object> notification, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
	{
		outbox.Add(notification);
		int recipients = Ids(notification).Count(id => !string.IsNullOrEmpty(id));
		if (recipients > 0)
			onSuccess(new Dictionary<string, object> { ["id"] = Guid.NewGuid().ToString(), ["recipients"] = recipients });
		else
			onFailure(new Dictionary<string, object> { ["errors"] = new List<object> { "All included players are not subscribed" } });
	}

	// Host hook: the user taps the newest notification sent to this device.
	public static bool OpenNewestNotification()
	{
		var notification = outbox.LastOrDefault(n => Ids(n).Contains(deviceId));
		if (!subscribed || notification == null) return false;
		var data = new Dictionary<string, object>();
		if (notification.TryGetValue("data", out object d))
			foreach (DictionaryEntry e in (IDictionary)d) data[(string)e.Key] = e.Value;
		notificationOpened?.Invoke(new OSNotificationOpenedResult { notification = new OSNotification { payload = new OSNotificationPayload { additionalData = data } } });
		return true;
	}

	static IEnumerable<string> Ids(Dictionary<string, object> notification) =>
		notification.TryGetValue("include_player_ids", out object ids) ? ((IEnumerable)ids).Cast<object>().Select(id => id?.ToString()) : Enumerable.Empty<string>();
}

namespace OneSignalPush.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => JsonSerializer.Serialize(obj);
	}
}
