/*
 * Checks when the rating popup appears, what each star choice leads to, and how the feedback form
 * validates and sends its text. Rating tests seed the TimePlayRating counter and a best score,
 * then finish a game by pausing, resetting and confirming. Results are read from PlayerPrefs and
 * the notices the engine records. Feedback tests start a FeedbackServer on a loopback port picked
 * by FreeAddress, point the session at it, and read the server's stored JSON lines back from a
 * file.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using CloudServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rating popup and the feedback form, with the feedback server stand-in on this machine.
    /// </summary>
    public class FeedbackTests
    {
        /// <summary>
        /// Binding to port 0 lets the operating system choose a free port. The listener is stopped
        /// again, so only its number is kept for the server and the session.
        /// </summary>
        private static string FreeAddress()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>
        /// At more than 40 characters, this text passes the form's length check. It is also the
        /// text later looked for in the store file and in the failure log event.
        /// </summary>
        private const string Long = "The wind keeps blowing my gems the wrong way, please add a hint.";

        [Fact]
        public void RatingPopupComesAfterTheFourthCountedGame()
        {
            // The counter starts at 3. Starting the game does not bring the popup, and neither
            // does the first second after the reset.
            using (Play play = Play.Returning(("TimePlayRating", 3), ("HighestScoreClassic", 500)))
            {
                play.Do("click BtnPlayClassic", "wait 2");
                Assert.DoesNotContain("PanelRateForUs", play.Screen());
                play.Do("click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 1");
                Assert.DoesNotContain("PanelRateForUs", play.Screen());
                // The popup appears between 1 and 1.5 s after the reset, and by then the counter
                // has reached 5.
                play.Do("wait 0.5");
                string popup = play.Screen();

                Assert.Contains("TxtContent \"How much do you enjoy WindPi?\"", popup);
                Assert.Contains("BtnStar5 [button]", popup);
                Assert.Equal(5, PlayerPrefs.GetInt("TimePlayRating"));
                // Two stars lead to the feedback form after 0.9 s instead of the store.
                play.Do("click BtnStar2", "wait 0.9");
                Assert.Contains("PanelInputFeedBack\n      TxtMail [input]", play.Screen());
            }
        }

        [Fact]
        public void RatingPopupComesBackAWeekLater()
        {
            using (Play play = Play.Returning(("TimePlayRating", 5), ("HighestScoreClassic", 500)))
            {
                // With the count already at 5 but its start only six days back, no popup appears.
                PlayerPrefs.SetString("DateStartCountRating", System.DateTime.UtcNow.AddDays(-6).ToString());
                play.Do("click BtnPlayClassic", "wait 2");
                Assert.DoesNotContain("PanelRateForUs", play.Screen());

                // Moving the start a month back lets the popup appear after the next reset, so
                // enough time must pass since counting began.
                PlayerPrefs.SetString("DateStartCountRating", System.DateTime.UtcNow.AddMonths(-1).ToString());
                play.Do("click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2");
                Assert.Contains("PanelRateForUs", play.Screen());
            }
        }

        [Fact]
        public void FourOrFiveStarsOpenTheStorePage()
        {
            using (Play play = Play.Returning(("TimePlayRating", 3), ("HighestScoreClassic", 500)))
            {
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2");
                // Four stars show the thank-you text first. The store page opens 0.8 s later,
                // IsRating is saved as 1 and the popup closes.
                play.Do("click BtnStar4", "wait 0.9");
                Assert.Contains("TxtContent \"We are so happy!\"", play.Screen());
                play.Do("wait 0.8");

                Assert.Contains("open market://details?id=com.example.windpi", Engine.Notices);
                Assert.Equal(1, PlayerPrefs.GetInt("IsRating"));
                Assert.DoesNotContain("PanelRateForUs", play.Screen());
            }
        }

        [Fact]
        public void ClosingTheRatingPopupDropsTheStarsNextStep()
        {
            using (Play play = Play.Returning(("TimePlayRating", 3), ("HighestScoreClassic", 500)))
            {
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2");
                // Closing right after picking five stars cancels the step that would open the
                // store, so IsRating stays 0.
                play.Do("click BtnStar5", "click BtnXRateForUs", "wait 2");

                Assert.DoesNotContain("open market://details?id=com.example.windpi", Engine.Notices);
                Assert.Equal(0, PlayerPrefs.GetInt("IsRating"));
            }
        }

        [Fact]
        public void FeedbackIsCheckedSentAndStored()
        {
            string address = FreeAddress();
            string store = Path.Combine(Play.NewFolder(), "feedback.jsonl");
            using (FeedbackServer server = new FeedbackServer(address, store))
            using (Play play = new Play(Play.ReturningData(), cloud: address))
            {
                server.Start();
                // The email is checked before the length. A malformed address is reported even
                // though the text is long enough.
                play.Do("wait 2", "click BtnFeedbackMainMenu", "type TxtMail bob", "type TxtFeedback " + Long, "click BtnSubmitFeedback");
                Assert.Contains("TxtNotify \"Email is invalid.\"", play.Screen());
                play.Do("type TxtMail bob@example.com", "type TxtFeedback too short", "click BtnSubmitFeedback");
                Assert.Contains("TxtNotify \"Feedback should be more than 40 characters\"", play.Screen());
                // Only after both checks pass is the text sent. The server stores it as a JSON
                // line, and the success event is logged.
                play.Do("type TxtFeedback " + Long, "click BtnSubmitFeedback", "wait 0.2");

                Assert.Contains("TxtThanks \"Thank you for your feedback!\"", play.Screen());
                Assert.Contains("\"Email\":\"bob@example.com\",\"Feedback\":\"" + Long + "\"", File.ReadAllText(store));
                Assert.Contains("[Firebase] event SERVER_CONFIRMED_FEEDBACK_SUCCESS", play.Log());
            }
        }

        [Fact]
        public void AnExpiredTokenFailsOnceAndANewOneServesLaterRequests()
        {
            string address = FreeAddress();
            string store = Path.Combine(Play.NewFolder(), "feedback.jsonl");
            // The session is pointed at the address before any server runs there. Each server
            // instance is disposed before the next one starts on the same address and store file.
            using (Play play = new Play(Play.ReturningData(), cloud: address))
            {
                play.Do("wait 2");
                using (FeedbackServer server = new FeedbackServer(address, store))
                {
                    server.Start();
                    Send(play, "first@example.com");
                }
                using (FeedbackServer restarted = new FeedbackServer(address, store))
                {
                    restarted.Start();
                    // The first send to the restarted server fails and is logged with the text as
                    // its content. The test then expects the next send to succeed.
                    Send(play, "second@example.com");
                    Assert.Contains("[Firebase] event SERVER_CONFIRMED_FEEDBACK_FAILED CONTENT_ID=" + Long, play.Log());
                    Send(play, "third@example.com");
                }
                string stored = File.ReadAllText(store);

                // The stored file shows that only the failed send is missing.
                Assert.Contains("first@example.com", stored);
                Assert.DoesNotContain("second@example.com", stored);
                Assert.Contains("third@example.com", stored);
            }
        }

        /// <summary>
        /// Opens the form from the main menu, submits the long text with the given address, and
        /// waits 0.2 s for the reply. It closes the form afterwards so the next call starts from
        /// the menu again.
        /// </summary>
        private static void Send(Play play, string mail)
        {
            play.Do("click BtnFeedbackMainMenu", "type TxtMail " + mail, "type TxtFeedback " + Long, "click BtnSubmitFeedback", "wait 0.2", "click BtnXFeedback");
        }

        [Fact]
        public void FeedbackButtonsOpenTheFormAndXClosesIt()
        {
            // The main-menu button opens the form with the 40-character hint, and its X closes it.
            using (Play play = Play.Returning())
            {
                play.Do("click BtnFeedbackMainMenu");
                Assert.Contains("TxtHintFeedback \"Feedback should be contain at least 40 characters\"", play.Screen());
                play.Do("click BtnXFeedback");
                Assert.DoesNotContain("PanelRateForUs", play.Screen());

                play.Do("click BtnPlayClassic", "wait 2");
                // The game-over screen has its own feedback button, which opens the same form.
                play.FillUp().Do("wait 6", "click BtnFeedbackGameOver");
                Assert.Contains("PanelInputFeedBack\n      TxtMail [input]", play.Screen());
            }
        }
    }
}
