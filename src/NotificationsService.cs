/*
 * Schedules and clears local notifications by calling a static native helper, passing the method
 * names held in the two constants. The same resource id offset argument is given to both calls.
 */
using UnityEngine;
using System;

public class NotificationsService : Singleton<NotificationsService>
{
    public const string SET_NOTIFICATION = "SetLocalNotification";
    public const string CLEAR_NOTIFICATION = "ClearLocalNotification";

    public NotificationsService () {}

    void Start() {	}

    public void SetNotification (TimeSpan timespan, string body, string title = null, int andResourceIdOffset = 0, string iOSAction = null) {
        // One minute is added to every requested delay, so a span of 2 hours becomes 7260 seconds.
        // The int cast then drops any fractional seconds.
        timespan = timespan.Add(TimeSpan.FromMinutes(1));

        SMApplicationHelper.sharedClass.CallStatic(SET_NOTIFICATION,
                (int)timespan.TotalSeconds, // delay in seconds
                title, // title
                body, // message
                "push_notif_icon", // icon
                "drawable",
                "app_icon",
                "drawable",
                /* AndResourceIdOffset */ andResourceIdOffset);
    }

    public void ClearNotification (int andResourceIdOffset = 0)
    {
        SMApplicationHelper.sharedClass.CallStatic(CLEAR_NOTIFICATION, andResourceIdOffset);
    }
}
