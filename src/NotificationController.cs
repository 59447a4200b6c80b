using UnityEngine;
using System;

/// <summary>
/// Wraps a Java local-notification plugin; every plugin call except checkStartedFromNotification
/// and getRewardData assumes Android, since the plugin class and activity are only created there.
/// </summary>
public class NotificationController : MonoBehaviour
{
    AndroidJavaClass pluginNotification;
    AndroidJavaObject activityNotification;

    public static NotificationController instance;
    [HideInInspector]
    public  bool isNotificationRegistered;
    // Use this for initialization
    void Awake()
    {
        // Only the first instance is kept as the static reference, but every instance still runs
        // InitNotification.
        if (instance == null)
        {
            instance = this;
        }
        InitNotification();
    }

    void InitNotification()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string className = "com.unity3d.player.UnityPlayerNativeActivity";
            
            // Notification Setup
            pluginNotification = new AndroidJavaClass("com.lannolin.androidunityplugin.LocalNotification");


            var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activityNotification = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

            // Pass Context to java side
            pluginNotification.CallStatic("initialize", activityNotification, className);
        }

        // Runs on every platform; off Android getRewardData answers "NA" without the plugin.
        getRewardData();
    }


    /// <summary>
    /// Set the notification according to time.
    /// </summary>
    /// <param name="timeInSeconds">Time in seconds.</param>
    /// <param name="title">Title of the notification</param>
    /// <param name="message">Message content.</param>
    /// <param name="tag">Tag for which notification will go.</param>
    /// <param name="notification_channel_id">Notification channel identifier.</param>
    /// <param name="notification_channel_name">Notification channel name.</param>
    public void setNotification(float timeInSeconds, string title, string message, string tag, string reward,string rewardType, string notification_channel_id, string notification_channel_name, int noti_id = 1, bool allowBadge = false)
    {
        // The delay is truncated to whole seconds and then moved out of night hours by setTime;
        // allowBadge is not passed on.
        pluginNotification.CallStatic("SetLocalNotification", setTime((int)timeInSeconds), title, message, tag, reward, rewardType, notification_channel_id, notification_channel_name, noti_id);
    }

    /// <summary>
    /// Returns the delay in seconds shifted so delivery avoids late hours, e.g. due at 22:15 gives
    /// adding = 24 - 22 + 9 = 11 hours, due at 07:40 gives 9 - 7 = 2 hours. Only whole hours are
    /// added, so the minutes of the due time are kept.
    /// </summary>
    float setTime(int timeToRun, bool isChangeTime = false)
    {
        DateTime tomorrow = DateTime.Now.AddSeconds(timeToRun);

        int hour = tomorrow.Hour;
        int adding = 0;

        // Hours 21 to 23 are pushed to the next morning; hours 0 to 9 are moved later.
        if (hour > 20)
        {
            if (isChangeTime)
            {
                // With isChangeTime, 21 and 22 give a negative adding and move the time earlier,
                // back toward 20:00.
                if (hour < 23)
                {
                    adding = 20 - hour;
                }
                else
                {
                    adding = 24 - hour + 9;
                }
            }
            else
            {
                adding = 24 - hour + 9;
            }
        }
        else if (hour < 10)
        {
            adding = 9 - hour;
        }

        timeToRun += 3600 * adding;

        return timeToRun;
    }


    public string getRewardData()
    {
        string rewardData = "NA";

        // The "NA" default is overwritten by the plugin's result, which exists only on Android.
        if (Application.platform == RuntimePlatform.Android)
        {
            rewardData = pluginNotification.CallStatic<string>("getRewardData", activityNotification);
        }

        return rewardData;
    }

    public bool checkStartedFromNotification()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Asks the plugin whether the current activity start came from a notification.
            bool hasCameFromNotification = pluginNotification.CallStatic<bool>("onStart", activityNotification);

            return hasCameFromNotification;
        }
        else
        {
            return false;
        }
    }

    public void resetNotification()
    {

    }

    void ShowLog(string msg)
    {
    }
}
