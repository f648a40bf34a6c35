// Stand-in for the Android LocalNotification plug-in: there is no notification area, so a scheduled notification is only logged.
using UnityEngine;

public class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact = 0,
    }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        Debug.Log("LocalNotification " + id + " in " + delayMs + ": " + title + " - " + message);
    }
}
