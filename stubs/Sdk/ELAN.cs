// Stand-in for the ELAN local notifications plugin: a notification sent is scheduled on the device's list,
// and CancelAllNotifications clears that list.
using System;
using System.Collections.Generic;

[Serializable]
public class ELANNotification
{
	public string title, message;
	public int delay;

	public void send()
	{
		ELANManager.scheduled.Add(this);
		UnityEngine.Debug.Log("Notification scheduled in " + delay + " s: " + title);
	}
}

public static class ELANManager
{
	public static readonly List<ELANNotification> scheduled = new List<ELANNotification>();
	public static void CancelAllNotifications() => scheduled.Clear();
	internal static void Reset() => scheduled.Clear();
}
