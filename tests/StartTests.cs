/*
 * These tests drive the game through Play, scripting clicks, drags and waits and then checking the
 * text dump from Screen(), cell and slot contents, GameLogic fields and PlayerPrefs. A new Play
 * shows the story with BtnSkip first. The tests using Play.Returning click BtnPlayClassic straight
 * away. Board state is set up before each drag through the static Set helper and Engine.Invoke.
 * The expected board rows read one cell per column, bottom gem then top gem, with '.' for an empty
 * gem.
 */
using MisaVan;
using UnityEngine;
using static Tests.Play;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A new player starts the game, plays the classic tutorial and then classic games.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// During the intro, no GameLogic exists yet and no banner shows. Skipping the story leads
        /// to the home panel with a best score of 0 and the banner.
        /// </summary>
        [Fact]
        public void NewPlayerSailsToTheIslandWatchesTheStoryAndGetsHome()
        {
            using (Play play = new Play())
            {
                // First throws if no object is named "Boat", so a renamed intro object fails here
                // rather than at the position check.
                Transform boat = System.Linq.Enumerable.First(Engine.Objects, o => o.name == "Boat").transform;
                play.Do("wait 0.3");
                Assert.True(boat.localPosition.x > -4);
                Assert.True(GameLogic.Instance == null);
                play.Do("wait 2");
                string video = play.Screen();
                Assert.Contains("BtnSkip [button]", video);
                Assert.DoesNotContain("banner shown", video);

                play.Do("click BtnSkip", "wait 2");
                string home = play.Screen();
                Assert.DoesNotContain("BtnSkip", home);
                Assert.Contains("TxtHighestScore \"0\"", home);
                Assert.Contains("BtnPlayClassic [button]", home);
                Assert.Contains("BtnPlayAdventure [button]", home);
                Assert.Contains("banner shown", home);
            }
        }

        /// <summary>
        /// Walks through every tutorial step in order; each drag only counts if it matches the
        /// highlighted target.
        /// </summary>
        [Fact]
        public void ClassicTutorialRunsToItsEnd()
        {
            using (Play play = new Play())
            {
                play.Do("wait 2", "click BtnSkip", "wait 2", "click BtnPlayClassic", "wait 2");
                Assert.Contains("highlighted: 2,2", play.Screen());
                // Slot 2 is dragged onto the highlighted cell, and the cell must stay empty, so
                // the tutorial ignores a drag from the wrong slot.
                play.Do("drag 2 2 2");
                Assert.Equal(ItemType.NONE, play.Cell(2, 2).Items[0].Type);
                play.Do("drag 1 2 2", "wait 1");
                Assert.Contains("highlighted: 2,2 2,3", play.Screen());
                // After this placement, row 1 must show bottom gems B at columns 2 and 3, and the
                // wind hint must appear.
                play.Do("drag 2 2 3", "wait 3");
                string wind = play.Screen();
                Assert.Contains("  1  .. .. B. B. ..", wind);
                Assert.Contains("Keep an eye", wind);
                play.Do("click Step5PanelGuid", "wait 2");
                string left = play.Screen();
                Assert.Contains("flag left", left);
                Assert.Contains("fall to the LEFT side", left);
                // The first click closes the left-flag explanation. The two drags then finish the
                // tutorial, and the long wait gives the closing guide time to appear.
                play.Do("click Step5PanelGuid", "wait 1", "drag 1 2 1", "wait 1", "drag 2 1 1", "wait 5");
                string rules = play.Screen();
                Assert.Contains("TxtGuide1 \"In yer turn", rules);
                // Finishing must both clear IsTutorial and store ShowTutorial = 1. A test that
                // starts from stored prefs depends on that key.
                Assert.False(play.Logic.IsTutorial);
                Assert.Equal(1, PlayerPrefs.GetInt("ShowTutorial"));

                // Closing the guide must leave an ordinary game with slot 1 dealt.
                play.Do("click PanelGuide/BtnX", "wait 2");
                Assert.Contains("slots:  1: ", play.Screen());
                Assert.True(play.Slot(1).gameObject.activeSelf);
            }
        }
    
        [Fact]
        public void ClassicRoundPlacesBlowsClearsAndDealsAgain()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // The flag is forced DOWN and the board and slots are filled by hand, so the
                // outcome does not depend on random deals.
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.DOWN);
                Set(play.Cell(4, 0), ItemType.ITEM1);
                Set(play.Cell(4, 1), ItemType.ITEM1);
                Set(play.Slot(1), ItemType.ITEM1, ItemType.ITEM1);
                Set(play.Slot(2), ItemType.ITEM2, ItemType.ITEM2);

                // (4,0) is already filled, so this drop is refused: slot 1 stays and the misplaced
                // sound plays.
                play.Do("drag 1 4 0");
                Assert.True(play.Slot(1).gameObject.activeSelf);
                Assert.Contains("SfxMisplacedChecker", play.Screen());
                // Slot 1 (two ITEM1 gems) goes to (4,2), completing three ITEM1 bottoms in row 4.
                // Slot 2 (two ITEM2 gems) goes to (1,1), which shows as BB before the wind acts.
                play.Do("drag 1 4 2", "drag 2 1 1");
                Assert.Contains("  1  .. BB .. .. ..", play.Screen());
                play.Do("wait 5");
                string after = play.Screen();

                // After 5 seconds, column 1 holds a single bottom B in rows 1 and 2, and row 4
                // keeps one gem at column 2. The score is 30, the flag has changed from down, and
                // both slots are refilled.
                Assert.Contains("  1  .. B. .. .. ..", after);
                Assert.Contains("  2  .. B. .. .. ..", after);
                Assert.Contains("  4  .. .. G. .. ..", after);
                Assert.Contains("TxtScore \"30\"", after);
                Assert.DoesNotContain("flag down", after);
                Assert.True(play.Slot(1).gameObject.activeSelf && play.Slot(2).gameObject.activeSelf);
            }
        }

        [Fact]
        public void RowAndColumnAtOnceScoreAsDoubleLines()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.DOWN);
                // Two ITEM1 cells in row 4 and two in column 2 meet at (4,2). One placement there
                // completes a row and a column at once.
                foreach ((int row, int col) in new[] { (4, 0), (4, 1), (2, 2), (3, 2) })
                {
                    Set(play.Cell(row, col), ItemType.ITEM1);
                }
                Set(play.Slot(1), ItemType.ITEM1, ItemType.NONE);
                Set(play.Slot(2), ItemType.ITEM2, ItemType.NONE);
                // Slot 2 is dropped at (0,0), away from both lines, so that the round ends and the
                // clear is scored.
                play.Do("drag 1 4 2", "drag 2 0 0", "wait 2");
                string screen = play.Screen();

                Assert.Contains("TxtMultiLines \"Double Lines\"", screen);
                // The double clear scores 150 and empties all of row 4, against 30 for the single
                // line in the previous test.
                Assert.Contains("TxtScore \"150\"", screen);
                Assert.Contains("  4  .. .. .. .. ..", screen);
            }
        }

        [Fact]
        public void NewBestScoreIsSavedAndShownOnHome()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // The score is set to 40 before the board fills, so 40 is the value that must
                // become the new best.
                Engine.Invoke(() => play.Logic.Score = 40);
                play.FillUp().Do("wait 6");
                Assert.Contains("PanelGameOver", play.Screen());
                // Declines the offer on the game-over panel and walks back to home, where the best
                // score is read.
                play.Do("click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 2", "click BtnHome", "wait 2");

                Assert.Equal(40, PlayerPrefs.GetInt("HighestScoreClassic"));
                Assert.Contains("TxtHighestScore \"40\"", play.Screen("PanelHome"));
            }
        }
    
        [Fact]
        public void ShowPrintsTheBoardSlotsScoreFlagAndOpenPanels()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // The flag is set UP so that the header line ends with "flag up".
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.UP);
                Set(play.Cell(3, 4), ItemType.ITEM3, ItemType.FULL_ITEM);
                Set(play.Slot(1), ItemType.ITEM4, ItemType.ITEM2);
                play.Do("wait 1.5", "click BtnPauseGame");
                string screen = play.Screen();

                Assert.Contains("board 5x5 (bottom and top gem per cell), flag up", screen);
                // Cell (3,4) prints RS: ITEM3 as the bottom gem, FULL_ITEM as the top.
                Assert.Contains("  3  .. .. .. .. RS", screen);
                // Slot 1 holding ITEM4 below ITEM2 prints YB. The empty slot 2 prints nothing
                // after its number.
                Assert.Contains("slots:  1: YB  2: ", screen);
                Assert.Contains("TxtScore \"0\"", screen);
                // Open panels print as an indented tree, two spaces per level, with buttons marked
                // [button].
                Assert.Contains("PanelGamePause\n  PopupPause\n    BtnContinue [button]", screen);
            }
        }
    }
}
