// Stand-in for Android local notifications (plain; see README).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps each notification sent in Sent, in order.</summary>
public static class LocalNotificationAndroid
{
    public enum NotificationExecuteMode { Inexact }

    public class Notification
    {
        public int id;
        public long delay;
        public string title;
        public string message;
        public Color32 bgColor;
        public bool sound;
        public bool vibrate;
        public bool lights;
        public string bigIcon;
        public NotificationExecuteMode executeMode;
    }

    /// host side: every notification sent
    public static readonly List<Notification> Sent = new List<Notification>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Sent.Add(new Notification
        {
            id = id, delay = delay, title = title, message = message, bgColor = bgColor,
            sound = sound, vibrate = vibrate, lights = lights, bigIcon = bigIcon, executeMode = executeMode
        });
    }
}
