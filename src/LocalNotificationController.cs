using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The reward a local notification carries (shown when the app is opened from it).
/// </summary>
public class LocalNotificationRewardData
{
    public RewardData _Reward;
}

/// <summary>
/// Local notifications: set when the app is suspended (the day-1 reminder, when enabled) and
/// cleared on resume, through the device plugin (NotificationsService).
/// </summary>
public class LocalNotificationController : Singleton<LocalNotificationController>
{
    public void SetLocalNotifications()
    {
        if (SMApplicationHelper.IsOnDevice() && Config.NOTIFICATION_DAY1_ENABLED)
        {
            Singleton<NotificationsService>.Instance.SetNotification(TimeSpan.FromDays(1),
                MasterText.GetText((int)FRTextContainer.TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY1_BODY),
                MasterText.GetText((int)FRTextContainer.TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY1_TITLE));
        }
    }

    public void ClearLocalNotifications()
    {
        if (SMApplicationHelper.IsOnDevice())
        {
            Singleton<NotificationsService>.Instance.ClearNotification();
        }
    }

    /// <summary>
    /// Null: only a device opens the app from a notification, so there is never a reward here.
    /// </summary>
    public LocalNotificationRewardData getLocalNotificationRewardData()
    {
        return null;
    }

    public void showOfferPopup(LocalNotificationRewardData data)
    {
        Hashtable screenData = new Hashtable();
        screenData.Add(RewardCompleteScreen.REWARD_DATA_KEY, data._Reward);
        ScreenManager.GetInstance().PushScreen(ScreenPrefabs.ID_REWARD_COMPLETE, screenData);
    }
}
