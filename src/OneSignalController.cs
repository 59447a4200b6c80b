/*
 * Decides whether OneSignal push notifications are used and starts them. Init sets
 * Constants.isOneSignalEnable and calls EnableOneSignal only when the flag stays true.
 * EnableOneSignal and SetTag both check the flag again, so they do nothing while it is false. The
 * user id is cached in PlayerPrefs under OneSignalUserId.
 */
using UnityEngine;
public class OneSignalController : Singleton<OneSignalController>
{
    string OneSignal_Key = "YOUR_ONESIGNAL_APP_ID";
    [HideInInspector]
    public string Userid = "NA";
    [HideInInspector]
    public string OneSignalNotificationId = string.Empty;

    void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    public void Init()
    {
        Constants.isOneSignalEnable = true;
        // The short-circuit || means IpAddressManager.Instance is read only when the first two
        // checks are false. Any one of the three conditions turns the flag off.
        if (GameEditor.withCreator || UnityEngine.Debug.isDebugBuild || IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            Constants.isOneSignalEnable = false;
        }
        if (Constants.isOneSignalEnable)
        {
            EnableOneSignal();
        }
    }


    public void EnableOneSignal()
    {
        if (Constants.isOneSignalEnable)
        {
            Userid = PlayerPrefs.GetString("OneSignalUserId", "NA");
            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);
            OneSignal.StartInit(OneSignal_Key).HandleNotificationReceived(HandleNotificationReceived).HandleNotificationOpened(HandleNotificationOpened).
                InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification).EndInit();
            OneSignal.IdsAvailable((userId, pushToken) =>
            {
                // Ids of five characters or fewer are ignored, so Userid keeps its cached value or
                // "NA".
                if (userId.Length > 5)
                {
                    Userid = userId;
                    PlayerPrefs.SetString("OneSignalUserId", userId);
                }
            });
            OneSignal.ClearOneSignalNotifications();
        }
    }

    private void HandleNotificationReceived(OSNotification notification)
    {
        Debug.Log("Notification :::  HandleNotificationReceived :");
    }

    private void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }

    public void SetTag(string key, string value)
    {
        if (Constants.isOneSignalEnable)
        {
            OneSignal.SendTag(key, value);
        }
    }
}
