/*
 * Schedules weekly repeating reminders through a Java plugin class and removes them around app
 * pauses. Every pause or resume first cancels everything, and only a pause then books twelve
 * reminders: two on each weekday, at 8:30 and 16:30, and one each on Saturday and Sunday at 20:30,
 * with text from NotificationManager.GetContent. Cancel and schedule share one lazily created
 * class handle in reminder, so either can be the first call.
 */
using UnityEngine;

namespace MisaVan
{
    public class AndroidNotification : MonoBehaviour
    {
        /// <summary>
        /// Passed to AndroidJavaClass, so the named Java class must expose static CancelAll and
        /// SetRepeatingNotificationEveryWeek methods that match the calls below.
        /// </summary>
        private static string fullClassName = "notification.com.obmelor.androidnotification.AndroidNotification";
        /// <summary>
        /// Stays null until the first cancel or schedule call, then holds the class handle that
        /// later static calls reuse.
        /// </summary>
        private AndroidJavaObject reminder = null;

        /// <summary>
        /// Unity calls this with true when the app goes to the background and false when it
        /// returns, so reminders exist only while the app is paused and are rebuilt from current
        /// content each time.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            CancelAllNotif();

            if (pause)
            {
                Debug.Log("==========APPICATION PAUSE NOTIFICATION===========");
                SetNotification();
            }
        }

        /// <summary>
        /// Each call has its own id: weekday mornings use 2–6 with content 2, weekday afternoons
        /// 12–16 with content 1, and Sunday 1 and Saturday 7 use content 6. For example, id 14 is
        /// Wednesday at 16:30.
        /// </summary>
        public void SetNotification()
        {
            SetNotification(2, WeekDay.MON, "WindPi", Singleton<NotificationManager>.Instance.GetContent(2), 8, 30);
            SetNotification(12, WeekDay.MON, "WindPi", Singleton<NotificationManager>.Instance.GetContent(1), 16, 30);

            SetNotification(3, WeekDay.TUE, "WindPi", Singleton<NotificationManager>.Instance.GetContent(2), 8, 30);
            SetNotification(13, WeekDay.TUE, "WindPi", Singleton<NotificationManager>.Instance.GetContent(1), 16, 30);

            SetNotification(4, WeekDay.WED, "WindPi", Singleton<NotificationManager>.Instance.GetContent(2), 8, 30);
            SetNotification(14, WeekDay.WED, "WindPi", Singleton<NotificationManager>.Instance.GetContent(1), 16, 30);

            SetNotification(5, WeekDay.THU, "WindPi", Singleton<NotificationManager>.Instance.GetContent(2), 8, 30);
            SetNotification(15, WeekDay.THU, "WindPi", Singleton<NotificationManager>.Instance.GetContent(1), 16, 30);

            SetNotification(6, WeekDay.FRI, "WindPi", Singleton<NotificationManager>.Instance.GetContent(2), 8, 30);
            SetNotification(16, WeekDay.FRI, "WindPi", Singleton<NotificationManager>.Instance.GetContent(1), 16, 30);

            SetNotification(7, WeekDay.SAT, "WindPi", Singleton<NotificationManager>.Instance.GetContent(6), 20, 30);
            SetNotification(1, WeekDay.SUN, "WindPi", Singleton<NotificationManager>.Instance.GetContent(6), 20, 30);
        }

        /// <summary>
        /// Sets the notification.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="wDay">Week day.</param>
        /// <param name="title">Title.</param>
        /// <param name="content">Content.</param>
        /// <param name="h">Hour.</param>
        /// <param name="m">Minute.</param>
        /// <param name="s">Second.</param>
        private void SetNotification(int id, WeekDay wDay, string title = "Title",
            string content = "Content", int h = 12, int m = 0, int s = 0)
        {
            // No caller passes seconds, so s stays 0.
            ScheduleNotif(id, wDay, title, content, h, m, s);
        }

        /// <summary>
        /// Cancels all notif.
        /// </summary>
        public void CancelAllNotif()
        {
            reminder = reminder ?? new AndroidJavaClass(fullClassName);
            reminder.CallStatic("CancelAll");
        }

        /// <summary>
        /// Schedules the notif.
        /// </summary>
        /// <param name="idNotification">ID Notification</param>
        /// <param name="weekDay">Reminder Week day.</param>
        /// <param name="title">Notification title.</param>
        /// <param name="content">Notification content.</param>
        /// <param name="h">Hour.</param>
        /// <param name="m">Minute.</param>
        /// <param name="s">Second.</param>
        private void ScheduleNotif(int idNotification, WeekDay weekDay = WeekDay.SUN, string title = "Title", string content = "Content", int h = 0, int m = 0, int s = 0)
        {
            reminder = reminder ?? new AndroidJavaClass(fullClassName);
            // The enum crosses over as its int value, and the arguments go in this order, which
            // must match the Java method's parameter list.
            reminder.CallStatic("SetRepeatingNotificationEveryWeek", idNotification, (int) weekDay, h, m, s, title, content);
        }
    }
}
