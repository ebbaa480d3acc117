/*
 * On start, when notifications are enabled, measures the whole hours since a tick count saved in
 * PlayerPrefs. It sends one Android local notification when that gap is 24 or 48 hours, and it
 * also checks the current time against two fixed moments. Each notification uses the same title,
 * colour and icon, with body text looked up by a key that getNotif picks at random.
 */
using UnityEngine;

public class NotificationSystem : MonoBehaviour
{
    void Start()
    {
        // A missing setting counts as enabled, because the default passed is 1.
        if (PlayerPrefs.GetInt("notificationEnabled", 1) == 1)
        {
            if (!PlayerPrefs.HasKey("timeNotif"))
            {
                // The reference is written only when the key is absent, so later gaps are measured
                // from this first run.
                PlayerPrefs.SetString("timeNotif", System.DateTime.Now.Ticks.ToString());
            }
            else
            {
                // The saved string is parsed back to ticks; a value that is not a valid long makes
                // Convert throw.
                long oldTicks = System.Convert.ToInt64(PlayerPrefs.GetString("timeNotif"));
                long diffTicks = System.DateTime.Now.Ticks - oldTicks;

                System.TimeSpan Result = System.TimeSpan.FromTicks(diffTicks);

                // The cast truncates, so a gap of 24 h 59 min counts as 24 hours.
                int hours = (int)Result.TotalHours;
                Debug.Log("Horas ultima notif " + hours);
                // With whole hours, 23 < hours < 25 matches only 24, and the branch below matches
                // only 48. A launch at 25 or 47 hours sends nothing.
                if (hours > 23 && hours < 25)
                {
                    LocalNotificationAndroid.SendNotification(
                               1,
                               0,
                               "Stampede Rampage",
                               GameControll.instance.HashTableLang.GetUITextTutorial(getNotif()),
                               new Color32(43, 216, 230, 255),
                               true,
                               true,
                               true,
                               "notify_icon_big",
                               LocalNotificationAndroid.NotificationExecuteMode.Inexact);
                }
                else if (hours > 47 && hours < 49)
                {
                    LocalNotificationAndroid.SendNotification(
                               1,
                               0,
                               "Stampede Rampage",
                               GameControll.instance.HashTableLang.GetUITextTutorial(getNotif()),
                               new Color32(43, 216, 230, 255),
                               true,
                               true,
                               true,
                               "notify_icon_big",
                               LocalNotificationAndroid.NotificationExecuteMode.Inexact);
                }
            }

            System.DateTime timeNotif1 = new System.DateTime(2017, 12, 24, 5, 12, 00);
            System.DateTime timeNotif2 = new System.DateTime(2017, 12, 31, 5, 12, 00);
            if (System.DateTime.Now == timeNotif1)
            {
                LocalNotificationAndroid.SendNotification(
                                              1,
                                              0,
                                              "Stampede Rampage",
                                              GameControll.instance.HashTableLang.GetUITextTutorial(getNotif()),
                                              new Color32(43, 216, 230, 255),
                                              true,
                                              true,
                                              true,
                                              "notify_icon_big",
                                              LocalNotificationAndroid.NotificationExecuteMode.Inexact);
            }

            if (System.DateTime.Now == timeNotif2)
            {
                LocalNotificationAndroid.SendNotification(
                                               1,
                                               0,
                                               "Stampede Rampage",
                                               GameControll.instance.HashTableLang.GetUITextTutorial(getNotif()),
                                               new Color32(43, 216, 230, 255),
                                               true,
                                               true,
                                               true,
                                               "notify_icon_big",
                                               LocalNotificationAndroid.NotificationExecuteMode.Inexact);
            }

        }
    }

    void Update()
    {

    }
    /// <summary>
    /// Picks one of the keys notif1 to notif8 for the localized notification text.
    /// </summary>
    public string getNotif()
    {
        // The integer Range excludes its upper bound, giving 0 to 8. A roll of 0 hits no case and
        // keeps the notif1 default, so notif1 comes up 2 times in 9 and each other key 1 time in
        // 9.
        int rand = Random.Range(0, 9);
        string notif = "notif1";
        switch (rand)
        {
            case 1:
                notif = "notif1";
                break;
            case 2:
                notif = "notif2";
                break;
            case 3:
                notif = "notif3";
                break;
            case 4:
                notif = "notif4";
                break;
            case 5:
                notif = "notif5";
                break;
            case 6:
                notif = "notif6";
                break;
            case 7:
                notif = "notif7";
                break;
            case 8:
                notif = "notif8";
                break;
        }
        return notif;
    }
}
