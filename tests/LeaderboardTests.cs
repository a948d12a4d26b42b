/*
 * Checks the leaderboard and achievement panel against a leaderboard JSON file in the session's
 * data folder, seeded with other players' scores. Ranked builds the shared starting point: stored
 * best scores, a combo total, the seeded file, and one brief game in each mode before returning
 * home. The tests read rank rows, tab contents, loading indicators and the log's load messages,
 * and also cover the paths where the panel stays shut when offline or signed out. Each test
 * disposes its session at the end.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The leaderboards and achievements panel.
    /// </summary>
    public class LeaderboardTests
    {
        /// <summary>
        /// A player with best scores who has played both modes this session and is back home;
        /// others have posted scores before.
        /// </summary>
        private static Play Ranked()
        {
            // The prefs give classic and adventure bests of 1600 and 300, 12 double lines, and
            // enough advanced-mode total to open adventure.
            Play play = Play.Returning(("HighestScoreClassic", 1600), ("HighestScoreAdventure", 300), ("TotalComboX2", 12), ("TotalScoreUnloclAdvancedMode", 100));
            // The seeded classic board holds three other scores, 5000, 3000 and 900, and the
            // adventure board holds one, 100.
            File.WriteAllText(Path.Combine(play.Data, "playgames.json"), "{\"Scores\":{\"YOUR_LEADERBOARD_ID_CLASSIC\":{\"Anna\":5000,\"Ben\":3000,\"Cleo\":900},\"YOUR_LEADERBOARD_ID_ADVENTURE\":{\"Dan\":100}}}");
            // Starting and leaving a game in each mode is what the tests rely on to have both
            // bests on their boards.
            play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnReturnHome", "wait 3");
            play.Do("click BtnPlayAdventure", "wait 2", "click BtnPauseGame", "click BtnReturnHome", "wait 3");
            return play;
        }

        [Fact]
        public void LeaderboardPostsTheBestAndRanksThePlayers()
        {
            using (Play play = Ranked())
            {
                // The 1600 falls between 3000 and 900, so the player is third with a bronze badge.
                // Row 1 is gold, row 4 is plain, and the user row repeats #3.
                play.Do("click BtnShowLeaderboard", "wait 0.5");
                string board = play.Screen();

                Assert.Contains("TxtTitle \"CLASSIC\"", board);
                Assert.Contains("Row1\n        ImgRank <Gold>\n        TxtRank \"#1\"\n        TxtName \"Anna\"\n        TxtScore \"5000\"", board);
                Assert.Contains("Row3\n        ImgRank <Bronze>\n        TxtRank \"#3\"\n        TxtName \"Player\"\n        TxtScore \"1600\"", board);
                Assert.Contains("Row4\n        ImgRank <Plain>", board);
                Assert.Contains("LeaderboardUser\n      ImgRank <Bronze>\n      TxtRank \"#3\"", board);
                // Posting the best also records a high-score achievement in the same file.
                Assert.Contains("\"YOUR_ACHIEVEMENT_ID_HIGHSCORE_4\"", File.ReadAllText(Path.Combine(play.Data, "playgames.json")));
            }
        }

        [Fact]
        public void TabsLoadOncePerOpening()
        {
            using (Play play = Ranked())
            {
                play.Do("click BtnShowLeaderboard", "wait 0.5", "click TabLeaderboardAdvanced", "wait 0.5");
                // On the adventure tab, the player's 300 beats the other 100 and takes #1.
                Assert.Contains("Row1\n        ImgRank <Gold>\n        TxtRank \"#1\"\n        TxtName \"Player\"\n        TxtScore \"300\"", play.Screen());
                play.Do("click TabAchievement", "wait 0.5");
                string achievements = play.Screen("ScrollViewAchievement");
                // Seven achievements are listed. The 2000-point one is 1600 out of 2000, so 80%
                // with three of four stars, and the double lines are 12 of 20, so 60%.
                Assert.Equal(7, Regex.Matches(achievements, "TxtDescription").Count);
                Assert.Contains("TxtDescription \"Get high Score 2000\"\n    PercentProcess (filled 80%)\n    StartScript\n      Star1 <Star>\n      Star2 <Star>\n      Star3 <Star>\n      Star4 (inactive)", achievements);
                Assert.Contains("TxtDescription \"Get 20 double lines\"\n    PercentProcess (filled 60%)", achievements);

                // The number of "loaded N scores" lines counts the loads. Returning to a tab
                // already loaded in this opening must not add one, while closing and reopening the
                // panel must.
                int loads = Regex.Matches(play.Log(), "loaded \\d+ scores").Count;
                play.Do("click TabLeaderboardClassic", "wait 0.5");
                Assert.Equal(loads, Regex.Matches(play.Log(), "loaded \\d+ scores").Count);
                play.Do("click BtnCloseLeaderboard");
                Assert.DoesNotContain("PanelLeaderboad", play.Screen());
                play.Do("click BtnShowLeaderboard", "wait 0.5");
                Assert.True(Regex.Matches(play.Log(), "loaded \\d+ scores").Count > loads);

                // Raising the best to 1700 and reporting again moves the 2000-point bar to
                // 1700/2000 = 85%.
                Engine.Invoke(() =>
                {
                    play.Logic.HighestScoreClassic = 1700;
                    MisaVan.Singleton<MisaVan.GameCenterManager>.Instance.ReportAchievement();
                });
                play.Do("click TabAchievement", "wait 0.5");
                Assert.Contains("TxtDescription \"Get high Score 2000\"\n    PercentProcess (filled 85%)", play.Screen("ScrollViewAchievement"));
            }
        }

        [Fact]
        public void ALoadShowsOnlyUnderItsOwnTab()
        {
            using (Play play = Ranked())
            {
                // Right after the tab click, and before any wait, the panel shows its loading row.
                // The names appear once 0.5 s have passed.
                play.Do("click BtnShowLeaderboard", "click TabLeaderboardClassic");
                Assert.Contains("  LoadingLeaderboard\n", play.Screen("PanelLeaderboad"));
                play.Do("wait 0.5");
                Assert.Contains("TxtName \"Anna\"", play.Screen());

                // A load started for the classic tab must not put its rows on the achievements tab
                // opened after reopening the panel.
                play.Do("click BtnCloseLeaderboard", "click BtnShowLeaderboard", "click TabAchievement", "wait 0.5");
                string screen = play.Screen();
                Assert.Contains("TxtTitle \"ACHIEVEMENTS\"", screen);
                Assert.DoesNotContain("TxtName \"Anna\"", screen);
            }
        }

        [Fact]
        public void OfflineOrSignedOutTheLeaderboardStaysShut()
        {
            // The data folder holds only two first-run flags, so the session starts without the
            // prefs Play.Returning would seed.
            string data = Play.NewFolder();
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"FirstTimePlayGame\":{\"int\":1},\"ShowVideoStory\":{\"int\":1}}");
            using (Play play = new Play(data))
            {
                // Offline, the button shows the connection message and the panel does not open.
                play.Do("offline", "wait 2", "click BtnShowLeaderboard");
                string offline = play.Screen();
                Assert.Contains("TxtConnection \"Check internet connection and try again.\"", offline);
                Assert.DoesNotContain("PanelLeaderboad", offline);

                // Back online but not signed in, a login message is shown instead, and the panel
                // only opens after BtnShowInfo has been clicked.
                play.Do("click BtnXConnection", "online", "click BtnShowLeaderboard");
                string signedOut = play.Screen();
                Assert.Contains("TxtShowInfo \"You have to login Google Play services first!\"", signedOut);
                Assert.DoesNotContain("PanelLeaderboad", signedOut);
                play.Do("click BtnShowInfo", "click BtnShowLeaderboard", "wait 0.5");
                Assert.Contains("PanelLeaderboad", play.Screen());
            }
        }
    }
}
