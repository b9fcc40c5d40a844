using System;
using System.Collections.Generic;

/// <summary>
/// Local (device) notifications. There is no device notifier here: a scheduled notification is
/// kept in a table and logged. One notification per type: its id is kept in
/// MenuCommon.Option.NotificationIDs[type] (-1 for none) and saved with the options.
/// </summary>
public static class Notification
{
	public class Entry
	{
		public int id;
		public DateTime fireTime;
		public string title;
		public string message;
		public string ticker;
		public UserData.Option.NotificationType type;
	}

	static readonly Dictionary<int, Entry> mEntries = new Dictionary<int, Entry>();
	static int mNextId = 1;

	/// <summary>
	/// Schedules a notification seconds from now (the type's previous one is replaced) and
	/// returns its id.
	/// </summary>
	public static int SetScheduleNotification(long seconds, string title, string message, string ticker, UserData.Option.NotificationType type)
	{
		CancelScheduleNotification(type);
		Entry e = new Entry();
		e.id = mNextId++;
		e.fireTime = DateTime.Now.AddSeconds(seconds);
		e.title = title;
		e.message = message;
		e.ticker = ticker;
		e.type = type;
		mEntries[e.id] = e;
		SetId(type, e.id);
		Utility.Log("Notification: set " + type + " id " + e.id + " at " + e.fireTime.ToString("yyyy/MM/dd HH:mm:ss") + " \"" + title + "\" " + message);
		return e.id;
	}

	/// <summary>
	/// Cancels the pending notification of type, if any.
	/// </summary>
	public static void CancelScheduleNotification(UserData.Option.NotificationType type)
	{
		int id = GetId(type);
		if (id < 0)
		{
			return;
		}
		mEntries.Remove(id);
		SetId(type, -1);
		Utility.Log("Notification: cancel " + type + " id " + id);
	}

	static int GetId(UserData.Option.NotificationType type)
	{
		UserData.Option op = MenuCommon.Option;
		int index = (int)type;
		if (op == null || op.NotificationIDs == null || index < 0 || index >= op.NotificationIDs.Length)
		{
			foreach (Entry e in mEntries.Values)
			{
				if (e.type == type)
				{
					return e.id;
				}
			}
			return -1;
		}
		return op.NotificationIDs[index];
	}

	static void SetId(UserData.Option.NotificationType type, int id)
	{
		UserData.Option op = MenuCommon.Option;
		int index = (int)type;
		if (op == null || op.NotificationIDs == null || index < 0 || index >= op.NotificationIDs.Length)
		{
			return;
		}
		op.NotificationIDs[index] = id;
		MenuCommon.SaveOption();
	}
}
