/*
 * Checks the pause menu and restart, the music and sound toggles, replaying the story video, and
 * paging of the rules panel. It also covers idle hints, a loading overlay left after coming back,
 * and the layout on a taller screen. Each test drives one or two Plays through clicks, drags,
 * swipes and waits, then reads the printed screen, PlayerPrefs or GameLogic.Instance. The fixed
 * waits pin the game's timings, so changing a delay means changing these numbers.
 */
using System.Linq;
using MisaVan;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The pause menu, the settings, the story video, the rules panel, the idle hints and the screen's shape.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void PauseHoldsTheBoardAndRestartKeepsTheBest()
        {
            using (Play play = Play.Returning(("HighestScoreClassic", 50)))
            {
                // A drag while paused places nothing, and the same drag after continuing does.
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "drag 1 2 2");
                Assert.Equal(ItemType.NONE, play.Cell(2, 2).Items[0].Type);
                play.Do("click BtnContinue", "drag 1 2 2");
                Assert.NotEqual(ItemType.NONE, play.Cell(2, 2).Items[0].Type);

                play.Do("click BtnPauseGame", "click BtnResetGame");
                Assert.Contains("TxtContentResetGame \"Restart game will reset the current progress. Do you want to continue?\"", play.Screen());
                // Cancelling the reset closes the pause panel as well as the question.
                play.Do("click BtnCancelResetGame");
                Assert.DoesNotContain("PanelGamePause", play.Screen());
                Engine.Invoke(() => play.Logic.Score = 80);
                // Confirming the reset shows an interstitial, saves 80 as the best over the seeded
                // 50, and clears the board and score.
                play.Do("click BtnPauseGame", "click BtnResetGame", "click BtnConfirmResetGame", "wait 2");

                Assert.Contains("interstitial ad open", Engine.Notices);
                Assert.Equal(80, PlayerPrefs.GetInt("HighestScoreClassic"));
                Assert.Equal(ItemType.NONE, play.Cell(2, 2).Items[0].Type);
                Assert.Equal(0, play.Logic.Score);
            }
        }

        [Fact]
        public void MusicAndSoundTogglesChangeTheIconAndTheSound()
        {
            using (Play play = Play.Returning())
            {
                play.Do("click BtnSetting", "click BtnSettingMusic");
                Assert.Contains("ImgMusic <MusicOff>", play.Screen());
                Assert.DoesNotContain("SongHomeScreen", play.Screen());
                Assert.Equal(1, PlayerPrefs.GetInt("SettingMusicOff"));
                // Turning music back on takes up to 2 seconds before the home song is listed
                // again.
                play.Do("click BtnSettingMusic", "wait 2");
                Assert.Contains("sounds: SongHomeScreen", play.Screen());

                // In the pause menu both toggles are turned off, so no sound at all is listed.
                play.Do("click PanelSetting/BtnX", "click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnSettingSfx", "click BtnSettingMusic");
                string paused = play.Screen();
                Assert.Contains("BtnSettingMusic [button] <MusicOff>\n    BtnSettingSfx [button] <SoundOff>", paused);
                Assert.Contains("sounds: \n", paused);
                play.Do("click BtnContinue", "drag 1 2 2");
                // With effects off, placing a piece plays no effect sound.
                Assert.DoesNotContain("Sfx", play.Screen());
                // Music comes back on with the gameplay song and waves, while effects stay off.
                play.Do("click BtnPauseGame", "click BtnSettingMusic", "wait 2");
                Assert.Contains("sounds: SongGamePlay, SoundWaves", play.Screen());
            }
        }

        [Fact]
        public void StoryVideoPlaysAgainFromTheSettings()
        {
            using (Play play = Play.Returning())
            {
                // The video replays from the settings, and after 22 seconds it returns to the home
                // screen without a skip button.
                play.Do("click BtnSetting", "click BtnWatchVideoStory", "wait 1");
                Assert.Contains("TextureVideo <VideoFrame>", play.Screen());
                play.Do("wait 22");
                string home = play.Screen();
                Assert.DoesNotContain("BtnSkip", home);
                Assert.Contains("BtnPlayClassic [button]", home);
                // The settings panel is still open after the video and closes here.
                play.Do("click PanelSetting/BtnX");
                Assert.DoesNotContain("PanelSetting", play.Screen());
            }
        }

        [Fact]
        public void RulesPanelPagesByDragAndStopsTheSparkle()
        {
            // A total of 40 leaves "Get 60 more score" in TxtGuide10, against the 100 other tests
            // seed to open adventure.
            using (Play play = Play.Returning(("TotalScoreUnloclAdvancedMode", 40)))
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // The guide button sparkles until the rules are opened.
                Assert.Contains("BtnGuide [button] (playing Sparkle)", play.Screen());
                play.Do("click BtnGuide", "wait 0.5");
                string first = play.Screen();
                Assert.Contains("Page1\n        TxtTitle \"Rules\"\n        TxtGuide1", first);
                Assert.Contains("Dot1 <DotChosen>", first);
                // Swiping by -500 moves to page 2, a zero swipe stays put, and +500 goes back to
                // page 1.
                play.Do("swipe TranformGuide -500", "wait 0.5");
                string second = play.Screen();
                Assert.Contains("TxtGuide2", second);
                Assert.DoesNotContain("TxtGuide1", second);
                Assert.Contains("Dot2 <DotChosen>", second);
                play.Do("swipe TranformGuide 0", "wait 0.5");
                Assert.Contains("Dot2 <DotChosen>", play.Screen());
                play.Do("swipe TranformGuide 500", "wait 0.5");
                Assert.Contains("Dot1 <DotChosen>", play.Screen());
                Assert.Contains("Get 60 more score", play.Screen("TxtGuide10"));

                // Closing the rules stops the sparkle and stores ShowParticleGuide 1.
                play.Do("click PanelGuide/BtnX");
                string closed = play.Screen();
                Assert.DoesNotContain("PanelGuide", closed);
                Assert.Contains("BtnGuide [button]\n", closed);
                Assert.Equal(1, PlayerPrefs.GetInt("ShowParticleGuide"));
            }
        }

        [Fact]
        public void IdleSlotsAndEmptyBoostersGiveHints()
        {
            using (Play play = Play.Returning(("UnlockChangeDirection", 1)))
            {
                play.Do("click BtnPlayClassic", "wait 2");
                // No help is left for changing the wind, so the plus hint on its booster is
                // expected.
                Engine.Invoke(() => play.Logic.TimeHelpChangeDirection = 0);
                // After a placement, slot 2 starts its idle animation between 9.5 and 9.9 seconds,
                // and the wind text follows within 0.8 seconds more.
                play.Do("drag 1 2 2", "wait 9.5");
                Assert.DoesNotContain("BlockRelax", play.Screen());
                play.Do("wait 0.4");
                Assert.Contains("slots:  1: --  2: BB (playing BlockRelax)", play.Screen());
                play.Do("wait 0.8");
                Assert.Contains("leaves are blowing in the wind", play.Screen());
                // Checks the screen 35 times, 0.2 seconds apart, for 7 seconds in all, passing if
                // any check shows the plus hint playing.
                Assert.Contains(Enumerable.Range(0, 35).Select(_ => play.Do("wait 0.2").Screen()), s => s.Contains("BtnPlusHelp [button] (playing PlusHelp)"));
            }
        }

        [Fact]
        public void ALoadingOverlayLeftAfterComingBackIsHidden()
        {
            using (Play play = Play.Returning())
            {
                // The overlay is shown directly and still shows after 12 seconds.
                Engine.Invoke(() => EventBroadcast.Instance.ShowLoading(true));
                play.Do("wait 12");
                Assert.Contains("TxtLoading \"Loading...\"", play.Screen());
                // After a pause and resume the overlay goes away between 9.5 and 10.5 seconds.
                play.Do("pause", "resume", "wait 9.5");
                Assert.Contains("TxtLoading", play.Screen());
                play.Do("wait 1");
                Assert.DoesNotContain("TxtLoading", play.Screen());
            }
        }

        [Fact]
        public void ANarrowScreenMovesTheLayout()
        {
            // At 1080x1920 the slots row sits at x 0.
            using (Play wide = new Play(width: 1080, height: 1920))
            {
                wide.Do("wait 2");
                Assert.Equal(0f, SlotsX());
            }
            // At 1080x2160, a taller shape, the slots move to x -1 and the pause button uses the
            // PauseTop image.
            using (Play narrow = new Play(width: 1080, height: 2160))
            {
                narrow.Do("wait 2");
                Assert.Equal(-1f, SlotsX());
                Assert.Contains("BtnPauseGame [button] <PauseTop>", narrow.Screen("BtnPauseGame"));
            }
        }

        /// <summary>
        /// Reads the local x of the first object named InitSlots. First throws if there is none.
        /// </summary>
        private static float SlotsX()
        {
            return Engine.Objects.First(o => o.name == "InitSlots").transform.localPosition.x;
        }
    }
}
