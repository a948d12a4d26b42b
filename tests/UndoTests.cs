/*
 * These tests check the undo booster: the remaining count on BtnUndo, how many placements of a
 * round can still be undone, and the refill by video. The refill is allowed once per game and
 * leads to PanelNoMoreUndo after that. Every test starts from Play.Returning, and the adventure
 * test also stores a score pref that opens that mode.
 */
using MisaVan;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Taking back a placement, and more undos by video.
    /// </summary>
    public class UndoTests
    {
        /// <summary>
        /// In classic mode, only the first placement of a round can be undone. Undoing it costs one
        /// of three uses and puts the gem pair back in slot 1.
        /// </summary>
        [Fact]
        public void UndoTakesBackTheFirstPlacementOfTheRound()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2", "drag 1 2 2");
                Assert.Contains("TxtTimeUndo \"3\"", play.Screen("BtnUndo"));
                play.Do("click BtnUndo", "wait 1");

                Assert.Equal(ItemType.NONE, play.Cell(2, 2).Items[0].Type);
                Assert.True(play.Slot(1).gameObject.activeSelf);
                Assert.DoesNotContain("BtnUndo", play.Screen());
                Assert.Equal(2, play.Logic.TimeUndo);
                // Once the first placement is undone, a new placement brings the button back
                // showing 2. A second placement hides it again.
                play.Do("drag 1 3 3");
                Assert.NotEqual(ItemType.NONE, play.Cell(3, 3).Items[0].Type);
                Assert.Contains("TxtTimeUndo \"2\"", play.Screen("BtnUndo"));
                play.Do("drag 2 0 0");
                Assert.DoesNotContain("BtnUndo", play.Screen());
            }
        }

        [Fact]
        public void AdventureKeepsTheUndoForTwoPlacements()
        {
            // Sets TotalScoreUnloclAdvancedMode to 100 so that BtnPlayAdventure is available.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                // In adventure mode, the undo button is still shown after two placements and is
                // gone after the third.
                play.Do("click BtnPlayAdventure", "wait 2", "drag 1 0 0", "drag 2 5 5");
                Assert.Contains("BtnUndo [button]", play.Screen());
                play.Do("drag 3 2 2");
                Assert.DoesNotContain("BtnUndo", play.Screen());
            }
        }

        [Fact]
        public void WithNoUndoLeftAVideoGivesThreeMoreOnce()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // With the count at 0, a placement shows the buy-more marker instead of a count.
                // BtnUndo then opens PanelUndo with the video button.
                Engine.Invoke(() => play.Logic.TimeUndo = 0);
                play.Do("drag 1 2 2");
                Assert.Contains("BtnBuyMoreUndo <BuyMore>", play.Screen());
                play.Do("click BtnUndo");
                Assert.Contains("BtnBuyUndo [button]", play.Screen("PanelUndo"));
                // The 4-second wait covers the video. After it, the count is 3 and PanelUndo is
                // closed.
                play.Do("click BtnBuyUndo", "wait 4");
                Assert.Equal(3, play.Logic.TimeUndo);
                Assert.Contains("TxtTimeUndo \"3\"", play.Screen("BtnUndo"));
                Assert.DoesNotContain("PanelUndo", play.Screen());

                // The count is emptied again in the same game. A second refill request now shows
                // PanelNoMoreUndo without BtnBuyUndo, and closing it still leaves the board
                // playable.
                Engine.Invoke(() => play.Logic.TimeUndo = 0);
                play.Do("click BtnUndo", "wait 1", "drag 1 2 2", "click BtnUndo");
                string none = play.Screen();
                Assert.Contains("  PanelNoMoreUndo\n    TxtNoMore \"You can only refill this booster once every game.\"", none);
                Assert.DoesNotContain("BtnBuyUndo", none);
                play.Do("click PanelUndo/BtnX", "drag 2 4 4");
                Assert.NotEqual(ItemType.NONE, play.Cell(4, 4).Items[0].Type);
            }
        }
    }
}
