// Stand-in for the ELAN local-notifications plug-in: records the notifications scheduled (ELANManager.Scheduled) instead of posting them.
using System.Collections.Generic;
using UnityEngine.StandIn;

public static class ELANManager
{
	static int _lastId;

	// The notifications scheduled and not cancelled; delay in seconds.
	public static readonly List<(int id, string title, string message, long delay)> Scheduled = new List<(int, string, string, long)>();

	static ELANManager()
	{
		Engine.OnReset += () => Scheduled.Clear();
	}

	// Schedules a notification; returns its id.
	public static int SendNotification(string title, string message, long delay)
	{
		Scheduled.Add((++_lastId, title, message, delay));
		return _lastId;
	}

	public static void CancelAllNotifications()
	{
		Scheduled.Clear();
	}
}
