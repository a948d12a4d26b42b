/*
 * Plays games to their end by filling the board with FillUp, then follows the timed stages that
 * come after, checking the screen text at each wait. The tests cover the no-moves display and the
 * game-over panel, the one-more-chance video that clears the inner board, and the decline path
 * that adds the booster bonus and saves the best score. They finish with the play-again, home and
 * share buttons. Scores are set inside Engine.Invoke before filling, so the expected totals come
 * from those values.
 */
using System.IO;
using MisaVan;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// The end of a game: no moves, one more chance, the final screen.
    /// </summary>
    public class GameOverTests
    {
        [Fact]
        public void AFullBoardEndsTheRoundWithNoMoves()
        {
            using (Play play = Play.Returning(("HighestScoreClassic", 300)))
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // A score of 120 below the stored best of 300 gives the "Keep playing!" status and
                // keeps 300 as the high score.
                Engine.Invoke(() => play.Logic.Score = 120);
                play.FillUp();
                // After 3 s the whole board is highlighted and the no-moves panel shows. At 5 s
                // the panel does not show the score yet, and by 6.5 s the highlight is gone and
                // the full panel is up.
                play.Do("wait 3");
                string noMoves = play.Screen();
                Assert.Contains("highlighted: the whole board", noMoves);
                Assert.Contains("PanelNoMoves\n  ImgBlur <Blur>\n  AnimationNoSpace (animation animation)", noMoves);
                play.Do("wait 2");
                Assert.DoesNotContain("TxtScore \"120\"", play.Screen("PanelGameOver"));
                play.Do("wait 1.5");
                string over = play.Screen();

                Assert.DoesNotContain("highlighted", over);
                Assert.Contains("TxtStatusGameOver \"Keep playing!\"\n  TxtScore \"120\"\n  TxtHighScore \"300\"", over);
                Assert.Contains("BtnOneMoreChance [button]", over);
            }
        }

        [Fact]
        public void OneMoreChanceClearsTheInnerBoardAndTheGameGoesOn()
        {
            // The pref gives a total of 100 toward the advanced mode, which lets BtnPlayAdventure
            // start a game.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                Engine.Invoke(() => play.Logic.Score = 70);
                play.FillUp();
                // Taking one more chance plays a rewarded video. Once it ends, the panel is gone,
                // the score is kept, slot 3 is active and the chance is marked as used.
                play.Do("wait 6", "click BtnOneMoreChance", "wait 5");
                string screen = play.Screen();

                Assert.Contains("rewarded video open", Engine.Notices);
                Assert.DoesNotContain("PanelGameOver", screen);
                // Row 2 keeps its edge cells while the four cells between them are cleared.
                Assert.Contains("  2  R. .. .. .. .. G.", screen);
                Assert.Equal(70, play.Logic.Score);
                Assert.True(play.Slot(3).gameObject.activeSelf);
                Assert.True(play.Logic.IsOneMoreChanceDone);
            }
        }

        [Fact]
        public void DecliningGivesTheBonusRaisesAndSavesTheBestAndPostsIt()
        {
            using (Play play = Play.Returning(("UnlockChangeDirection", 1)))
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // The change of wind is unlocked with its uses unspent, so declining adds the
                // bonus: 1300 plus 300 gives 1600.
                Engine.Invoke(() => play.Logic.Score = 1300);
                play.FillUp();
                // The home button on the chance panel is still missing at 6 s and appears by 10 s.
                play.Do("wait 6");
                Assert.DoesNotContain("BtnReturnHomeOMC", play.Screen());
                play.Do("wait 4");
                Assert.Contains("BtnReturnHomeOMC [button]", play.Screen());
                play.Do("click BtnReturnHomeOMC", "wait 8");
                string final = play.Screen("PanelGameOver");

                Assert.Contains("BtnPlayAgain [button]", final);
                Assert.Contains("BtnHome [button]", final);
                // Declining disables the chance on the final panel. The new best is saved to prefs
                // and to the leaderboard file, and reaching it sets UnlockSwitchItems to 1.
                Assert.Contains("BtnOneMoreChance (inactive)", final);
                Assert.Contains("TxtHighScore \"1600\"", final);
                Assert.Equal(1600, PlayerPrefs.GetInt("HighestScoreClassic"));
                Assert.Equal(1, PlayerPrefs.GetInt("UnlockSwitchItems"));
                string board = File.ReadAllText(Path.Combine(play.Data, "playgames.json"));
                Assert.Matches("\"YOUR_LEADERBOARD_ID_CLASSIC\": \\{\\s*\"[^\"]+\": 1600", board);
            }
        }

        [Fact]
        public void FinalScreenPlaysAgainGoesHomeAndShares()
        {
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                Engine.Invoke(() => play.Logic.Score = 50);
                play.FillUp();
                // A score of 50 with no stored best gives the "Great job!" status. Cancelling the
                // offer and declining reach the final panel within 3 s.
                play.Do("wait 6", "click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 3");
                Assert.Contains("TxtStatusGameOver \"Great job!\"", play.Screen());
                Assert.DoesNotContain("BtnReturnHomeOMC [button]", play.Screen());
                play.Do("click BtnShareFacebook", "wait 0.1");
                Assert.Contains("facebook share: https://play.google.com/store/apps/details?id=com.example.windpi", Engine.Notices);

                // Play again starts a fresh 6x6 board at score 0, and the row-0 line shows only
                // empty cells.
                play.Do("click BtnPlayAgain", "wait 2");
                string again = play.Screen();
                Assert.DoesNotContain("PanelGameOver", again);
                Assert.Contains("board 6x6", again);
                Assert.Contains("  0  .. .. .. .. .. ..", again);
                Assert.Equal(0, play.Logic.Score);

                play.FillUp();
                // Home leaves the board for the main menu, with the play button back and the
                // game-over panel closed.
                play.Do("wait 6", "click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 3", "click BtnHome", "wait 2");
                string home = play.Screen();
                Assert.Contains("BtnPlayClassic [button]", home);
                Assert.DoesNotContain("board 6x6", home);
                Assert.DoesNotContain("PanelGameOver", home);
            }
        }
    }
}
