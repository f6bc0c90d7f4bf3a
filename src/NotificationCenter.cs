using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts a Notification by name to the registered observers through SendMessage; observers that
/// were destroyed are dropped.
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter defaultCenter;
	private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public static NotificationCenter DefaultCenter()
	{
		if (defaultCenter == null)
		{
			defaultCenter = new NotificationCenter();
		}
		return defaultCenter;
	}

	public void AddObserver(Component observer, string name)
	{
		if (!observers.ContainsKey(name))
		{
			observers[name] = new List<Component>();
		}
		if (!observers[name].Contains(observer))
		{
			observers[name].Add(observer);
		}
	}

	public void PostNotification(string name)
	{
		PostNotification(null, name, null);
	}

	public void PostNotification(Component sender, string name, object data)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			return;
		}
		list.RemoveAll(observer => observer == null);
		Notification notification = new Notification(sender, name, data);
		// A copy, since a receiver may register new observers while this runs.
		foreach (Component observer in list.ToArray())
		{
			observer.SendMessage(name, notification);
		}
	}
}
