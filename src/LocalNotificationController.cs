/*
 * Schedules local notifications from the player's wait state and cancels all scheduled ones, only
 * once the notification system is initialized.
 */
using System.Collections.Generic;
using Touchten.NativeNotification;
using UnityEngine;

public class LocalNotificationController
{

    static List<INativeNotificationResult> locNotif;

    public static void SetupLocalNotif()
    {
        // A fresh list each call, so notifications from a previous call are not dispatched again.
        locNotif = new List<INativeNotificationResult>();

        if (!TTNativeNotification.isInited)
            return;

        //For Unlocking Level

        if (PlayerData.hasWait)
        {
            var timeLeft = (float)PlayerData.waitTimeLeft;

            if (timeLeft > 0)
            {
                // Notification id 0 fires when the level wait ends; id 1 below is a fixed reminder
                // with delay 3600, and both are dispatched together.
                locNotif.Add(TTNativeNotification.CreateNotification(0, "Unlocked", "Level Unlocked", timeLeft));
            }
        }

        //For Comeback

        locNotif.Add(TTNativeNotification.CreateNotification(1, "Play", "Don't forget to play", 3600));

        TTNativeNotification.Dispatch(locNotif);
    }

    public static void CancelNotification()
    {
        if (!TTNativeNotification.isInited)
            return;

        TTNativeNotification.CancelAllScheduledNotification();

        if (Debug.isDebugBuild)
        {
            Debug.Log("<color=blue>Cancel All Notif</color>");
        }
    }
}
