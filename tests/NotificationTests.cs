/*
 * Drives a returning player through finished rounds to see when the reminder permission popup
 * appears, what each of its buttons stores in PlayerPrefs, and that a stored allow flag leads to a
 * messaging token at the next start. It also checks that sending the app to the background
 * schedules weekly reminders and that resuming cancels them. Each test starts from Play.Returning,
 * which marks the story video and tutorials as done and waits on the home screen. ToFinalScreen
 * expects a round to be under way and relies on FillUp to end it on a full board.
 */
using System.Linq;
using MisaVan;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// The reminder permission popup, the weekly reminders and push messaging.
    /// </summary>
    public class NotificationTests
    {
        /// <summary>
        /// Ends the current round through FillUp and waits 6 seconds for its end. It then closes
        /// the panel that follows and steps on to the final screen, waiting 0.5 seconds more.
        /// </summary>
        private static void ToFinalScreen(Play play)
        {
            play.FillUp().Do("wait 6", "click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 0.5");
        }

        [Fact]
        public void TheFirstFinalScreenAsksForRemindersOnce()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                ToFinalScreen(play);
                // At 0.5 seconds after the last click the popup is still absent, and 0.2 seconds
                // later it is shown. Its delay therefore falls between 0.5 and 0.7 seconds.
                Assert.DoesNotContain("PanelNotification", play.Screen());
                play.Do("wait 0.2");
                string popup = play.Screen();
                // Only the start of TxtNotify's quoted text is matched, so its wording may change
                // without breaking this check.
                Assert.Contains("PanelNotification\n  TxtNotify \"", popup);
                Assert.Contains("TxtDescription \"Allow us to inform you about yer progression?\"", popup);

                play.Do("click BtnAllow");
                Assert.DoesNotContain("PanelNotification", play.Screen());
                // Allow stores 1 and leaves the player on the final screen, not the home screen.
                Assert.Equal(1, PlayerPrefs.GetInt("IsAllowNotification"));
                Assert.Equal(ScreenView.Scr_GameOver_Classic, play.Logic.CurrentScreenView);

                play.Do("click BtnPlayAgain", "wait 2");
                ToFinalScreen(play);
                // The second final screen is watched for 1.5 seconds, well past the first popup's
                // delay, and shows no popup, so it is asked only once.
                play.Do("wait 1");
                Assert.DoesNotContain("PanelNotification", play.Screen());
            }
        }

        [Fact]
        public void NotNowClosesThePopupForGood()
        {
            // A total of 100 unlocks adventure. With 40, the rules panel in SettingsTests still
            // asks for 60 more.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                // Same steps as ToFinalScreen, but with a full second of waiting so the popup is
                // up before Don't Allow is clicked.
                play.FillUp().Do("wait 6", "click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 1", "click BtnDontAllow");

                Assert.DoesNotContain("PanelNotification", play.Screen());
                // The popup is marked as seen while the allow flag stays 0, so declining is
                // remembered apart from allowing.
                Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeNotification"));
                Assert.Equal(0, PlayerPrefs.GetInt("IsAllowNotification"));
                Assert.Equal(ScreenView.Scr_GameOver_Advanced, play.Logic.CurrentScreenView);
            }
        }

        [Fact]
        public void GoingToTheBackgroundSchedulesTheWeeklyReminders()
        {
            using (Play play = Play.Returning())
            {
                play.Do("pause");
                // Pausing schedules 12 reminders. Two of them are checked by id, weekday, time and
                // title.
                Assert.Equal(12, AndroidJavaObject.Reminders.Count);
                Assert.Contains(Engine.Notices, n => n.StartsWith("reminder 2: every MON at 08:30 \"WindPi\" "));
                Assert.Contains(Engine.Notices, n => n.StartsWith("reminder 1: every SUN at 20:30 \"WindPi\" "));
                // Resuming clears every scheduled reminder and logs the cancellation as the latest
                // notice.
                play.Do("resume");
                Assert.Empty(AndroidJavaObject.Reminders);
                Assert.Equal("reminders cancelled", Engine.Notices.Last());
            }
        }

        [Fact]
        public void AllowedRemindersSubscribeToMessagingAtTheNextStart()
        {
            // Each Play gets its own folder. Without the allow flag, no registration token is
            // logged at start.
            using (Play play = Play.Returning())
            {
                Assert.DoesNotContain("Received Registration Token", play.Log());
            }
            // With IsAllowNotification at 1 in the prefs from the start, the game subscribes and
            // logs a token beginning "fcm-".
            using (Play play = Play.Returning(("IsAllowNotification", 1)))
            {
                Assert.Contains("Received Registration Token: fcm-", play.Log());
            }
        }
    }
}
