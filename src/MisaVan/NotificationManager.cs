/*
 * Builds the text of player notifications from GameLogic's running statistics, and on Start calls
 * the registration and calendar methods when a stored preference allows it. GetContent picks a
 * UIText.Notification.Content template by index and fills it with a count. When the matching
 * statistic is zero, it recurses into another index, so each request follows a chain that ends in
 * a filled template or the fixed "You are great player!" line. The day of the week and a random
 * pick decide which statistic some indexes use.
 */
using UnityEngine;

namespace MisaVan
{
    /// <summary>
    /// A singleton, so other code reaches this through the shared instance rather than by creating
    /// its own.
    /// </summary>
    public class NotificationManager : Singleton<NotificationManager>
    {
        void Start()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so a player who never set the
            // preference gets no registration or calendar call here.
            if (PlayerPrefs.GetInt("IsAllowNotification") > 0)
            {
                RegisterNotificationSettings();
                SetCalendarNotify();
            }
        }
        public void SetNotificationWeekday(string message, int daysDelay, System.TimeSpan delayTime,int badgeNumber=1)
        {
        }

        public void SetNotificationWeekend(string message, int daysDelay, System.TimeSpan delayTime, int badgeNumber = 1)
        {
        }

        public void RegisterNotificationSettings()
        {

        }

        public void CancelAllNotifications()
        {
        }

        public  void SetCalendarNotify()
        {
        }

        /// <summary>
        /// The index selects both the branch and the template slot. A fallback call passes its own
        /// index, so the text comes from that slot, not the one first asked for. The chains end
        /// because each one reaches case 6, 7 or the default, and none of these recurse.
        /// </summary>
        public string GetContent(int index)
        {
            switch (index)
            {
                // Fallback chain when counts are zero: 0 goes to 2, then 3, then 4, then 6, and 6
                // ends in the fixed line. For example, with no gems cleared but 5 rainbows
                // created, index 0 returns the slot-2 template filled with 5.
                case 0://totalgem per day

                    if (GameLogic.Instance.TotalGemCleared > 0)
                    {
                        // Slot 0 takes two arguments: gems cleared and games finished.
                        return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGemCleared, GameLogic.Instance.TotalGameDone);
                    }
                    return GetContent(2);
                case 1://combo per day
                    // Monday to Friday each pick one combo tier and pass its label as the second
                    // argument. Saturday and Sunday match no case and reach the return below.
                    switch (System.DateTime.Today.DayOfWeek)
                    {
                        case System.DayOfWeek.Monday:
                            if (GameLogic.Instance.TotalCombo2 > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalCombo2, "Double");
                            }
                            GetContent(7);
                            break;
                        case System.DayOfWeek.Tuesday:
                            if (GameLogic.Instance.TotalCombo3 > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalCombo3, "Triple");
                            }
                            GetContent(7);
                            break;
                        case System.DayOfWeek.Wednesday:
                            if (GameLogic.Instance.TotalCombo4 > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalCombo4, "Quadra");
                            }
                            GetContent(7);
                            break;
                        case System.DayOfWeek.Thursday:
                            if (GameLogic.Instance.TotalCombo5 > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalCombo5, "Penta");
                            }
                            GetContent(7);
                            break;
                        case System.DayOfWeek.Friday:
                            if (GameLogic.Instance.TotalComboMega > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalComboMega, "Mega");
                            }
                            GetContent(7);
                            break;
                    }
                    // Reached on weekends or when that day's combo count is zero, so the text
                    // comes from the colour branch of index 7.
                    return GetContent(7);
                case 2:

                    if (GameLogic.Instance.TotalRainbowCreated > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalRainbowCreated);
                    }
                    return GetContent(3);
                case 3://multi color per day

                    if (GameLogic.Instance.TotalMultiColorMade > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalMultiColorMade);
                    }
                    return GetContent(4);
                case 4://achievement

                    // The second argument is passed as a fixed string alongside the achievement
                    // count.
                    if (GameLogic.Instance.TotalAchievementGot > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalAchievementGot, "44");
                    }
                    return GetContent(6);
                // Only index 5 breaks out of the outer switch. It is the only way to reach the
                // per-game average code below.
                case 5:
                    break;
                case 6://totalmultiline

                    if (GameLogic.Instance.TotalMultiLines > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalMultiLines);
                    }
                    // End of the zero-count chain; no further fallback.
                    return "You are great player!";
                case 7://best color per day
                    // Unity's integer Random.Range excludes the upper bound, so this draws 0 to 6.
                    // A draw of 6 has no case and returns the fixed line below.
                    switch (Random.Range(0, 7))
                    {
                        case 0:
                            if (GameLogic.Instance.TotalGems1Cleared > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGems1Cleared, "Green");
                            }
                            return "You are great player!";
                        case 1:
                            if (GameLogic.Instance.TotalGems2Cleared > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGems2Cleared, "Blue");
                            }
                            return "You are great player!";
                        case 2:
                            if (GameLogic.Instance.TotalGems3Cleared > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGems3Cleared, "Red");
                            }
                            return "You are great player!";
                        case 3:
                            if (GameLogic.Instance.TotalGems4Cleared > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGems4Cleared, "Yellow");
                            }
                            return "You are great player!";
                        case 4:
                            if (GameLogic.Instance.TotalGems5Cleared > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGems5Cleared, "Violet");
                            }
                            // Unlike the other colours, a zero count here breaks out and reaches
                            // the same fixed line through the return after the switch.
                            break;
                        case 5:
                            if (GameLogic.Instance.TotalGems6Cleared > 0)
                            {
                                return string.Format(UIText.Notification.Content[index], GameLogic.Instance.TotalGems6Cleared, "White");
                            }
                            return "You are great player!";
                    }
                    return "You are great player!";
                default:
                    return "You are great player!";
            }
            int totalGame = GameLogic.Instance.TotalGameDone;
            // Guards the divisions below against a zero divisor. With no finished games, the text
            // comes from index 0 instead.
            if (totalGame <= 0)
            {
                return GetContent(0);
            }

            // Integer division gives the whole-number combos per game for the day's tier. For
            // example, on Tuesday with 7 triples over 3 games, 7 / 3 = 2 fills the slot-5 template
            // with 2 and "Triple". With 2 triples over 3 games the result is 0, so the fixed line
            // is returned.
            switch (System.DateTime.Today.DayOfWeek)
            {
                case System.DayOfWeek.Monday:
                    int count2 = GameLogic.Instance.TotalCombo2 / totalGame;
                    if (count2 > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], count2, "Double");
                    }
                    return "You are great player!";
                case System.DayOfWeek.Tuesday:
                    int count3 = GameLogic.Instance.TotalCombo3 / totalGame;
                    if (count3 > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], count3, "Triple");
                    }
                    return "You are great player!";
                case System.DayOfWeek.Wednesday:
                    int count4 = GameLogic.Instance.TotalCombo4 / totalGame;
                    if (count4 > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], count4, "Quadra");
                    }
                    return "You are great player!";
                case System.DayOfWeek.Thursday:
                    int count5 = GameLogic.Instance.TotalCombo5 / totalGame;
                    if (count5 > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], count5, "Penta");
                    }
                    return "You are great player!";
                case System.DayOfWeek.Friday:
                    int countMega = GameLogic.Instance.TotalComboMega / totalGame;
                    if (countMega > 0)
                    {
                        return string.Format(UIText.Notification.Content[index], countMega, "Mega");
                    }
                    return "You are great player!";
                // Weekends have no combo tier, so they reuse index 0's gem summary and its
                // fallback chain.
                default:
                    return GetContent(0);
            }

        }
    }
}
