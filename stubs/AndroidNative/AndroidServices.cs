// Stand-in for the Android native plug-in's message box, share and local notifications: each prints
// what it would show, share or schedule.
using System;
using UnityEngine;

public class AndroidMessage
{
	public static AndroidMessage Create(string a_title, string a_message)
	{
		Console.WriteLine("message box: " + a_title + ": " + a_message);
		return new AndroidMessage();
	}
}

public class AndroidSocialGate
{
	public static void StartShareIntent(string a_caption, string a_message, Texture2D a_texture, string a_packageNamePattern = "")
	{
		Console.WriteLine("share (" + a_packageNamePattern + "): " + a_message + " [picture " + a_texture.width + "x" + a_texture.height + "]");
	}
}

public class AndroidNotificationManager
{
	private static AndroidNotificationManager m_instance = new AndroidNotificationManager();
	private int m_lastId;

	public static AndroidNotificationManager instance
	{
		get { return m_instance; }
	}

	public void CancelAllLocalNotifications()
	{
		Console.WriteLine("notifications: all cancelled");
	}

	public int ScheduleLocalNotification(string a_title, string a_message, int a_seconds)
	{
		// Prints whole days by integer division, so 3600 seconds shows as 0 days; nothing is
		// scheduled.
		Console.WriteLine("notification in " + (a_seconds / 86400) + " days: " + a_title + ": " + a_message);
		return ++m_lastId;
	}
}
