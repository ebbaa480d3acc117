// Stand-in for Android local notifications (plain; see README).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps each notification sent in Sent, in order.</summary>
public static class LocalNotificationAndroid
{
    public enum NotificationExecuteMode { Inexact }

    public class Notification
    {
        public string title;
        public string message;
    }

    /// host side: every notification sent
    public static readonly List<Notification> Sent = new List<Notification>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Sent.Add(new Notification { title = title, message = message });
    }
}
