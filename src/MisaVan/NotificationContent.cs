/*
 * Static tables hold three reminder times of day, three sets of notification content indices and
 * ascending achievement thresholds.
 */
using System;

namespace MisaVan
{
    public static class NotificationVar
    {
        /// <summary>
        /// These are the same 8:30, 16:30 and 20:30 times that AndroidNotification passes as
        /// literals, so changing them here alone does not move those reminders.
        /// </summary>
        public static TimeSpan Morning = new TimeSpan(8, 30, 0);
        public static TimeSpan Afternoon = new TimeSpan(16, 30, 0);
        public static TimeSpan Night = new TimeSpan(20, 30, 0);

        public static readonly int[] ChooseContentDaily2 = {0, 2, 3, 4, 6};
        public static readonly int[] ChooseContentDaily1 = {1, 7};
        public static readonly int[] ChooseContentWeekend = {0, 2, 3, 4, 6, 7};
    }

    public static class AchievementCondiction
    {
        /// <summary>
        /// Each array lines up by index with the matching text in UIText.Achievements. For example,
        /// HighScore[4] is 3500 and Highscore[4] reads Get high Score 3500. Lengths are 9 for high
        /// score, 6 for each line kind and 5 for rainbow gems.
        /// </summary>
        public static readonly int[] HighScore = {500, 800, 1500, 2000, 3500, 6000, 9000, 15000, 20000};
        public static readonly int[] DoubleLines = {10, 20, 30, 50, 80, 130};
        public static readonly int[] TripleLines = {10, 20, 30, 50, 80, 130};
        public static readonly int[] QuadroLines = {10, 20, 30, 50, 80, 130};
        public static readonly int[] PentaLines = {10, 20, 30, 50, 80, 130};
        public static readonly int[] MegaLines = {10, 20, 30, 50, 80, 130};
        public static readonly int[] RainbowGems = {1, 3, 5, 7, 9};
    }
}
