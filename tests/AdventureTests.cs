/*
 * Drives whole Adventure rounds through Play command strings and checks what the screen text,
 * PlayerPrefs and board cells show afterwards. Each test starts from the stored preferences handed
 * to Play.Returning, then clicks, drags and waits, and reads the outcome through play.Screen(),
 * play.Cell and play.Slot. The stored Classic total decides whether Adventure is locked, and Set
 * fills chosen cells and slots so that each drop has a known result.
 */
using MisaVan;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// Adventure mode: its lock, its unlock at 100 classic points, its tutorial and its 6x6 board.
    /// </summary>
    public class AdventureTests
    {
        [Fact]
        public void LockedAdventureTellsHowManyPointsAreMissing()
        {
            // With 35 stored points the notice asks for 100 - 35 = 65 more.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 35)))
            {
                play.Do("click BtnPlayAdventure");
                Assert.Contains("TxtContentLockAdvance \"Get 65 more score in Classic Mode to unlock Advanced Mode!\"", play.Screen());
                play.Do("click BtnXLockAdvanced");
                Assert.DoesNotContain("PanelLockAdvancedMode", play.Screen());
                play.Do("click BtnLockAdvanced");
                Assert.Contains("Get 65 more score", play.Screen());

                // The Classic guide repeats the same missing-points text, and opening it must
                // leave the mode on Classic.
                play.Do("click BtnXLockAdvanced", "click BtnPlayClassic", "wait 2", "click BtnGuide", "wait 0.5");
                Assert.Contains("Get 65 more score in Classic Mode", play.Screen("TxtGuide10"));
                Assert.True(GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC);
            }
        }

        [Fact]
        public void ClassicPointsUnlockAdventureFromAHundred()
        {
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 90)))
            {
                play.Do("click BtnPlayClassic", "wait 2");
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.DOWN);
                // Slot 1's ITEM1 is later dropped at 4 2, next to the two ITEM1 cells set at 4 0
                // and 4 1.
                Set(play.Cell(4, 0), ItemType.ITEM1);
                Set(play.Cell(4, 1), ItemType.ITEM1);
                Set(play.Slot(1), ItemType.ITEM1);
                Set(play.Slot(2), ItemType.ITEM2);
                play.Do("drag 1 4 2", "drag 2 0 0", "wait 3", "click BtnPauseGame");
                // 90 + 30 = 120: the round's points reach the stored total and pass the 100 that
                // unlocks Adventure.
                Assert.Equal(120, PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode"));

                play.Do("click BtnReturnHome", "wait 2");
                string home = play.Screen();
                Assert.Contains("Advanced Mode </color>unlocked!", home);
                Assert.DoesNotContain("BtnLockAdvanced", home);

                // After one visit to Adventure and back home, the unlock notice must not show a
                // second time.
                play.Do("click BtnPlayAdventure", "wait 2", "click PopupPause/BtnReturnHome");
                play.Do("click BtnPauseGame", "click BtnReturnHome", "wait 2");
                Assert.DoesNotContain("unlocked!", play.Screen());
            }
        }

        [Fact]
        public void AdventureTutorialRunsToItsEnd()
        {
            // ShowTutorialAdvanced at 0 makes the tutorial start, and the test expects it set to 1
            // once the tutorial ends.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100), ("ShowTutorialAdvanced", 0)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                Assert.Contains("Avast ye! There is something new...", play.Screen());
                play.Do("click Step1PanelGuid", "wait 1");
                Assert.Contains("highlighted: 1,2", play.Screen());
                // The two scripted drops clear row 4 for 30 points, after which the guide moves on
                // to its diagonal step.
                play.Do("drag 1 1 2", "wait 1", "drag 2 2 3", "wait 4");
                string wind = play.Screen();
                Assert.Contains("  4  .. .. .. .. .. ..", wind);
                Assert.Contains("TxtScore \"30\"", wind);
                Assert.Contains("Now ye can match gems in diagonal lines", wind);

                play.Do("click Step4PanelGuid", "wait 3");
                Assert.Equal(1, PlayerPrefs.GetInt("ShowTutorialAdvanced"));
                Assert.Contains("slots:  1: ", play.Screen());
                // Once the tutorial hands over, the third slot is shown.
                Assert.True(play.Slot(3).gameObject.activeSelf);
            }
        }

        [Fact]
        public void AdventurePlaysThreePiecesAndClearsDiagonals()
        {
            // HighestScoreClassic at 500 checks that Adventure points leave the Classic record
            // alone.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100), ("HighestScoreClassic", 500)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                Assert.Contains("board 6x6", play.Screen());
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.DOWN);
                Set(play.Cell(1, 1), ItemType.ITEM3);
                Set(play.Cell(2, 2), ItemType.ITEM3);
                Set(play.Slot(1), ItemType.ITEM3);
                Set(play.Slot(2), ItemType.ITEM1);
                Set(play.Slot(3), ItemType.ITEM2);
                play.Do("drag 1 3 3", "drag 2 5 0");
                // After two drops slot 3 is still shown, and the ITEM3 at 3 3 is still there after
                // a wait.
                Assert.True(play.Slot(3).gameObject.activeSelf);
                Assert.Equal(ItemType.ITEM3, play.Cell(3, 3).Items[0].Type);
                play.Do("wait 2");
                Assert.Equal(ItemType.ITEM3, play.Cell(3, 3).Items[0].Type);
                play.Do("drag 3 5 5", "wait 3");
                string screen = play.Screen();

                Assert.Contains("  3  .. .. .. .. .. ..", screen);
                Assert.Contains("TxtScore \"30\"", screen);
                Assert.Equal(500, PlayerPrefs.GetInt("HighestScoreClassic"));
                // Neither record moves during the round: Classic keeps 500 and the Adventure best
                // stays 0 although the score is 30.
                Assert.Equal(0, play.Logic.HighestScoreAdventure);
            }
        }

        [Fact]
        public void DiagonalThroughAnEmptyCellIsNoLine()
        {
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                Engine.Invoke(() => play.Logic.CurrentDirection = Direction.DOWN);
                // None of these cells and drops may count as a line: all three FULL_ITEM cells
                // must still be there and the score must stay 0.
                Set(play.Cell(0, 0), ItemType.ITEM1);
                Set(play.Cell(1, 1), ItemType.FULL_ITEM);
                Set(play.Cell(0, 5), ItemType.FULL_ITEM);
                Set(play.Cell(1, 4), ItemType.FULL_ITEM);
                Set(play.Slot(1), ItemType.ITEM2);
                Set(play.Slot(2), ItemType.ITEM3);
                Set(play.Slot(3), ItemType.ITEM4);
                play.Do("drag 1 5 1", "drag 2 5 3", "drag 3 5 5", "wait 3");

                Assert.Equal(ItemType.FULL_ITEM, play.Cell(1, 1).Items[0].Type);
                Assert.Equal(ItemType.FULL_ITEM, play.Cell(0, 5).Items[0].Type);
                Assert.Equal(ItemType.FULL_ITEM, play.Cell(1, 4).Items[0].Type);
                Assert.Equal(0, play.Logic.Score);
            }
        }
    }
}
