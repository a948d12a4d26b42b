/*
 * Checks that each mode's game in progress is written to the data folder on pause, on going home
 * from the pause menu, or on quit, and comes back when that mode is opened again. The comeback is
 * checked both later in the same run and in a new Play over the same folder. Tests that span two
 * runs keep the first Play's folder path and hand it to the second, so the second reads what the
 * first wrote before it was disposed. Setup changes game fields inside Engine.Invoke and puts gems
 * on pieces with Play.Set before dragging a piece onto the board.
 */
using System.IO;
using MisaVan;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// Games are saved when the app goes to the background or home, and come back.
    /// </summary>
    public class SaveTests
    {
        [Fact]
        public void PauseSavesTheModesGame()
        {
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                play.Do("click BtnPlayAdventure", "wait 2");
                // Game fields are written inside Engine.Invoke, as Play.Set does, so they are in
                // place before the save.
                Engine.Invoke(() =>
                {
                    play.Logic.Score = 70;
                    play.Logic.TimeHelpRemoveItem = 1;
                    play.Logic.StepBuyMoreBooster3 = StepBuyMoreBooster.WATCH_VIDEO;
                });
                Set(play.Slot(2), ItemType.ITEM4, ItemType.ITEM5);
                // Puts slot 2's piece at row 4, column 3. Pause then writes both adventure-mode
                // files.
                play.Do("drag 2 4 3", "pause");
                string data = File.ReadAllText(Path.Combine(play.Data, "dataGameJsonAdvancedMode.json"));
                string info = File.ReadAllText(Path.Combine(play.Data, "infoGameJsonAdvancedMode.json"));

                // 39 entries are expected, written as 3 + 36. That fits three slot pieces plus a
                // board six cells wide and six rows high, the shape the adventure board shows in
                // ANewStartBringsBackEachModesGame.
                Assert.Equal(3 + 36, System.Text.RegularExpressions.Regex.Matches(data, "Item1Type").Count);
                Assert.Contains("{\"Item1Type\":7,\"Item2Type\":7,\"Row\":0,\"Col\":0}", data);
                // The piece given two gems on slot 2 is saved at row 4, column 3 with those two
                // gem numbers.
                Assert.Contains("{\"Item1Type\":4,\"Item2Type\":5,\"Row\":4,\"Col\":3}", data);
                Assert.Contains("\"Score\":70", info);
                Assert.Contains("\"CurrentDirection\":" + (int)play.Logic.CurrentDirection, info);
                // The undo record keeps the slot the piece came from (2), the cell it went to (4,
                // 3) and one placed block.
                Assert.Contains("\"UndoPosition\":2", info);
                Assert.Contains("\"CellUndoRow\":4,\"CellUndoCol\":3,\"CountPutBlock\":1", info);
                Assert.Contains("\"StepBuyMoreBooster3\":1", info);
                // The booster count set through TimeHelpRemoveItem is saved under the key
                // TimeBoosterRemoveItems.
                Assert.Contains("\"TimeBoosterRemoveItems\":1", info);
                // Only adventure was played, so no classic info file is written.
                Assert.False(File.Exists(Path.Combine(play.Data, "infoGameJson.json")));
            }
        }

        [Fact]
        public void HomeFromPauseSavesAndPlayBringsTheBoardBack()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnPlayClassic", "wait 2");
                Engine.Invoke(() => play.Logic.Score = 40);
                Set(play.Slot(1), ItemType.ITEM3, ItemType.ITEM4);
                // Going home through the pause menu saves the classic game without pausing the
                // app.
                play.Do("drag 1 1 3", "click BtnPauseGame", "click BtnReturnHome", "wait 2");
                // The home screen draws no board, so the board seen next must have been loaded
                // again.
                Assert.DoesNotContain("board 5x5", play.Screen());
                play.Do("click BtnPlayClassic", "wait 2");
                string back = play.Screen();

                // Row 1 shows the two-gem piece at column 3, as it was placed before going home.
                Assert.Contains("  1  .. .. .. RY ..", back);
                // Slot 1 stays empty after the restore, while slot 2 still holds its piece.
                Assert.Contains("slots:  1: --  2: ", back);
                Assert.Contains("TxtScore \"40\"", back);
                // The undo counter reads 3 after coming back.
                Assert.Contains("TxtTimeUndo \"3\"", back);
            }
        }

        [Fact]
        public void ANewStartBringsBackEachModesGame()
        {
            string data;
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                data = play.Data;
                play.Do("click BtnPlayClassic", "wait 2");
                Set(play.Slot(1), ItemType.ITEM1, ItemType.ITEM2);
                // Leaving classic for home saves it, then adventure is opened in the same run.
                play.Do("drag 1 0 0", "click BtnPauseGame", "click BtnReturnHome", "wait 2", "click BtnPlayAdventure", "wait 2");
                Set(play.Slot(3), ItemType.ITEM6, ItemType.ITEM5);
                // The adventure piece goes to the far corner, row 5, column 5. Pause saves it, and
                // disposing ends the first run.
                play.Do("drag 3 5 5", "pause");
            }
            // A plain Play over the saved folder, not Returning, so it waits on its own to reach
            // the home screen.
            using (Play play = new Play(data))
            {
                play.Do("wait 2", "click BtnPlayClassic", "wait 2");
                // Classic's piece is back at the top-left cell after a full restart.
                Assert.Contains("  0  GB .. .. .. ..", play.Screen());
                play.Do("click BtnPauseGame", "click BtnReturnHome", "wait 2", "click BtnPlayAdventure", "wait 2");
                string adventure = play.Screen();
                // Adventure's corner piece is back, and slot 3, which it came from, stays empty.
                Assert.Contains("  5  .. .. .. .. .. WV", adventure);
                Assert.Contains("slots:  1: ", adventure);
                Assert.Contains("3: --", adventure);
            }
        }

        [Fact]
        public void AChosenWindIsSavedAndComesBack()
        {
            string data;
            // The wind can be changed only with UnlockChangeDirection set.
            using (Play play = Play.Returning(("UnlockChangeDirection", 1)))
            {
                data = play.Data;
                play.Do("click BtnPlayClassic", "wait 2");
                Assert.Contains("flag right", play.Screen());
                // 1.5 seconds lets the wind change finish before pause saves it.
                play.Do("click BtnChangeDirection", "click BtnLeft", "wait 1.5", "pause");
            }
            using (Play play = new Play(data))
            {
                play.Do("wait 2", "click BtnPlayClassic", "wait 2");
                Assert.Contains("flag left", play.Screen());
                // The wind stays left after a second round trip through home within the new run,
                // not only after the restart.
                play.Do("click BtnPauseGame", "click BtnReturnHome", "wait 2", "click BtnPlayClassic", "wait 2");
                Assert.Contains("flag left", play.Screen());
            }
        }

        [Fact]
        public void PlacedAdventureSlotsStayHiddenAfterARestart()
        {
            string data;
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 100)))
            {
                data = play.Data;
                // The pieces on slots 1 and 2 are whatever the default seed deals, dropped without
                // setting gems.
                play.Do("click BtnPlayAdventure", "wait 2", "drag 1 0 0", "drag 2 5 5", "pause");
            }
            using (Play play = new Play(data))
            {
                play.Do("wait 2", "click BtnPlayAdventure", "wait 2");
                // Slots that were used before the restart stay empty, and only slot 3 still shows
                // a piece.
                Assert.Contains("slots:  1: --  2: --  3: ", play.Screen());
            }
        }

        [Fact]
        public void ASavedFullBoardStartsAFreshGame()
        {
            string data;
            using (Play play = Play.Returning())
            {
                data = play.Data;
                play.Do("click BtnPlayClassic", "wait 2");
                // FillBoard with no empty cells leaves a full board with no line.
                play.FillBoard();
                play.Do("pause");
            }
            using (Play play = new Play(data))
            {
                play.Do("wait 2", "click BtnPlayClassic", "wait 2");
                // A saved full board is not restored. Row 2 is empty and the score starts at 0.
                Assert.Contains("  2  .. .. .. .. ..", play.Screen());
                Assert.Equal(0, play.Logic.Score);

                play.FillBoard();
                // The same holds when the full board was saved by going home rather than by pause.
                play.Do("click BtnPauseGame", "click BtnReturnHome", "wait 3", "click BtnPlayClassic", "wait 2");
                Assert.Contains("  2  .. .. .. .. ..", play.Screen());
            }
        }

        [Fact]
        public void SettingsAndCountersSurviveARestart()
        {
            string data;
            using (Play play = Play.Returning(("UnlockRainbow", 1)))
            {
                data = play.Data;
                // Music is switched off in the settings before the round, so that setting has to
                // outlive the restart.
                play.Do("click BtnSetting", "click BtnSettingMusic", "click PanelSetting/BtnX", "click BtnPlayClassic", "wait 2");
                // The highest score after the restart is 560, above this 260. What is kept is the
                // score reached by the round's end, not this value.
                Engine.Invoke(() => play.Logic.Score = 260);
                // The round ends on FillUp's full board, then quit closes the game from the home
                // screen.
                play.FillUp().Do("wait 6", "click BtnPanelCancelOMC", "click BtnReturnHomeOMC", "wait 6", "quit");
            }
            using (Play play = new Play(data))
            {
                play.Do("wait 2", "click BtnSetting");
                string home = play.Screen();

                Assert.Contains("TxtHighestScore \"560\"", home);
                Assert.Contains("ImgMusic <MusicOff>", home);
                Assert.True(SoundManager.Instance.IsBGSongOff);
                // BtnSkip belongs to the story video. Its absence shows the seen-video flag
                // outlived the restart.
                Assert.DoesNotContain("BtnSkip", home);
                play.Do("click PanelSetting/BtnX", "click BtnPlayClassic", "wait 2");
                // The tutorial flag and the rainbow unlock seeded in the first run are both still
                // in effect.
                Assert.False(play.Logic.IsTutorial);
                Assert.True(play.Logic.IsUnlockBoosterRainbow);
            }
        }
    }
}
