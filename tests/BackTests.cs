/*
 * Presses the Android back key (the "back" command) over each screen and popup and checks through
 * play.Screen() which panel it closes or opens. Back closes the topmost notice or panel first,
 * gives only a warning on the rating and game-over screens, and asks to quit when nothing else is
 * open. Confirming the quit saves the round to dataGameJson.json under play.Data.
 */
using System.IO;
using MisaVan;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// The Android back key.
    /// </summary>
    public class BackTests
    {
        [Fact]
        public void BackClosesANoticeFirst()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnLockAdvanced", "back");
                Assert.DoesNotContain("PanelLockAdvancedMode", play.Screen());
                // Offline, the leaderboard button brings up the connection panel instead, and back
                // closes that as well.
                play.Do("offline", "click BtnShowLeaderboard", "back");
                Assert.DoesNotContain("PanelConnection", play.Screen());
                play.Do("online", "click BtnPlayClassic", "wait 2");
                // The info popup is raised during the round and pause is opened after it; back
                // must close only the info popup and leave the pause panel on screen.
                Engine.Invoke(() => EventBroadcast.Instance.ShowInfo("No ads to show, please try later."));
                play.Do("click BtnPauseGame", "back");
                string screen = play.Screen();
                Assert.DoesNotContain("PanelShowInfo", screen);
                Assert.Contains("PanelGamePause", screen);
            }
        }

        [Fact]
        public void BackClosesThePanelOnTheScreen()
        {
            // UnlockSwitchItems at 1 lets BtnSwitchItems open its panel later in this test.
            using (Play play = Play.Returning(("UnlockSwitchItems", 1), ("HighestScoreClassic", 100)))
            {
                play.Do("click BtnSetting", "back");
                Assert.DoesNotContain("PanelSetting", play.Screen());
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnReturnHome", "wait 3", "click BtnShowLeaderboard", "wait 0.5", "back");
                Assert.DoesNotContain("PanelLeaderboad", play.Screen());

                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "back");
                Assert.DoesNotContain("PanelGamePause", play.Screen());
                play.Do("click BtnGuide", "wait 0.2", "back");
                Assert.DoesNotContain("PanelGuide", play.Screen());
                play.Do("click ChangeWind/BtnLock", "back");
                Assert.DoesNotContain("PanelBuyTimeUse", play.Screen());
                Set(play.Cell(1, 1), ItemType.ITEM1, ItemType.ITEM2);
                play.Do("click BtnSwitchItems", "back");
                Assert.DoesNotContain("PanelSwitchItems", play.Screen());
                // With every panel closed, back falls through to the quit question.
                play.Do("back");
                Assert.Contains("PanelQuitGame", play.Screen());
            }
        }

        [Fact]
        public void BackOnTheRatingAndGameOverScreens()
        {
            using (Play play = Play.Returning(("TimePlayRating", 3), ("HighestScoreClassic", 500)))
            {
                // TimePlayRating at 3 brings up the rating popup after the reset, and back there
                // only shows the can't-back warning.
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2", "back");
                Assert.Contains("TxtWarningCantBack \"You can't back on this screen\"", play.Screen());
                play.Do("click BtnXRateForUs", "wait 2");

                // FillUp and six seconds end the round; on game over, back opens PanelCantBack
                // instead of leaving.
                play.FillUp().Do("wait 6", "back");
                Assert.Contains("PanelCantBack", play.Screen());
                // At home, back first closes the notification and stores FirstTimeNotification as
                // 1; the next back clears the game-over screen and leaves the home buttons.
                play.Do("click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 1", "back");
                Assert.DoesNotContain("PanelNotification", play.Screen());
                Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeNotification"));
                play.Do("back", "wait 2");
                string home = play.Screen();
                Assert.DoesNotContain("PanelGameOver", home);
                Assert.Contains("BtnPlayClassic [button]", home);
            }
        }

        [Fact]
        public void BackAsksToQuitOnceTheRatingPopupIsClosed()
        {
            using (Play play = Play.Returning(("TimePlayRating", 3), ("HighestScoreClassic", 500)))
            {
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2");
                play.Do("click BtnXRateForUs", "back");
                Assert.Contains("PanelQuitGame", play.Screen());

                // Moving DateStartCountRating seven days back brings the rating popup up again
                // after the next reset; after a five-star rating and 1.7 seconds, back again
                // reaches the quit question.
                PlayerPrefs.SetString("DateStartCountRating", System.DateTime.UtcNow.AddDays(-7).ToString());
                play.Do("click BtnCancelQuitGame", "click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2");
                play.Do("click BtnStar5", "wait 1.7", "back");
                Assert.Contains("PanelQuitGame", play.Screen());
            }
        }

        [Fact]
        public void BackAsksBeforeQuittingAndOkSavesTheGame()
        {
            using (Play play = Play.Returning())
            {
                play.Do("back");
                Assert.Contains("TxtQuitGame \"Do you want to quit game?\"", play.Screen());
                play.Do("click BtnCancelQuitGame");
                Assert.DoesNotContain("PanelQuitGame", play.Screen());

                // A piece is dropped at 3 3 before quitting so the saved file has a known cell to
                // look for.
                play.Do("click BtnPlayClassic", "wait 2", "drag 1 3 3", "back");
                Assert.Contains("PanelQuitGame", play.Screen());
                // The OK click is expected to return false from Execute, and the save must then
                // hold that piece with Row 3, Col 3 and item types within 0 to 6 and 0 to 7.
                Assert.False(play.Game.Execute("click BtnOkQuitGame"));
                Assert.Matches("\"Item1Type\":[0-6],\"Item2Type\":[0-7],\"Row\":3,\"Col\":3", File.ReadAllText(Path.Combine(play.Data, "dataGameJson.json")));
            }
        }
    }
}
