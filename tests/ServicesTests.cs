/*
 * Follows ads, analytics and remote config through Player.log, Engine.Notices and the screen while
 * the game runs. The offline and online commands make network loads fail or succeed. Count reads
 * the whole log each time, so its counts add up over a run. Several tests run a second Play over
 * the same folder to see what a later start does differently.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MisaVan;
using UnityEngine;
using Util;
using XBlock;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Ads, analytics and remote config, through the SDK stand-ins.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Play.Log first lets 0.02 seconds of game time pass, then returns the whole log so far.
        /// The text is escaped so brackets match literally, and the count covers the run up to now.
        /// </summary>
        private static int Count(Play play, string text)
        {
            return Regex.Matches(play.Log(), Regex.Escape(text)).Count;
        }

        [Fact]
        public void AdsShowWhereTheGameAsksAndMuteTheMusic()
        {
            // A fresh folder means a first start, so the story video plays and no banner appears
            // until it is skipped.
            string data = Play.NewFolder();
            using (Play play = new Play(data))
            {
                play.Do("wait 2");
                Assert.DoesNotContain("banner shown", Engine.Notices);
                play.Do("click BtnSkip", "wait 2");
                // The latest banner notice is checked, not merely any of them.
                Assert.Equal("banner shown", Engine.Notices.Last(n => n.StartsWith("banner")));
            }
            using (Play play = Play.Returning())
            {
                // An interstitial opens after the pause menu's return home, here after one
                // continue in between.
                play.Do("click BtnPlayClassic", "wait 2", "click BtnPauseGame", "click BtnContinue", "click BtnPauseGame", "click BtnReturnHome");
                Assert.Contains("interstitial ad open", play.Output.ToString());
                // Music is off while the ad is open and is back 3 seconds later, with the home
                // song and waves playing.
                Assert.True(SoundManager.Instance.IsBGSongOff);
                play.Do("wait 3");
                Assert.False(SoundManager.Instance.IsBGSongOff);
                Assert.Contains("sounds: SongHomeScreen, SoundWaves", play.Screen());

                play.Do("click BtnPlayClassic", "wait 2");
                // With no undos left, buying one asks for a rewarded video.
                Engine.Invoke(() => play.Logic.TimeUndo = 0);
                play.Do("drag 1 2 2", "click BtnUndo", "click BtnBuyUndo");
                Assert.Contains("rewarded video open", Engine.Notices);
                // The second request, right after, finds no ad and shows a message. Offline, it
                // shows the connection panel instead.
                play.Do("click PanelUndo/BtnX", "click BtnUndo", "click BtnBuyUndo");
                Assert.Contains("TxtShowInfo \"No ads to show, please try later.\"", play.Screen());
                play.Do("click BtnShowInfo", "offline", "click BtnBuyUndo");
                Assert.Contains("PanelConnection", play.Screen());
            }
        }

        [Fact]
        public void AFailedAdLoadIsTriedThreeTimesMore()
        {
            string data = Play.ReturningData();
            using (Play play = new Play(data))
            {
                // Offline from the start, the interstitial load fails 2 times, then 4 after 30
                // seconds and 5 after 60. Going online and waiting 60 more adds none, and no load
                // succeeds.
                play.Do("offline", "wait 2");
                Assert.Equal(2, Count(play, "[Firebase] event LOAD_INTERSTITIAL_FAILED"));
                play.Do("wait 30");
                Assert.Equal(4, Count(play, "[Firebase] event LOAD_INTERSTITIAL_FAILED"));
                play.Do("wait 30");
                Assert.Equal(5, Count(play, "[Firebase] event LOAD_INTERSTITIAL_FAILED"));
                play.Do("online", "wait 60");
                Assert.Equal(5, Count(play, "[Firebase] event LOAD_INTERSTITIAL_FAILED"));
                Assert.Equal(0, Count(play, "LOAD_INTERSTITIAL_SUCCESS"));
            }
        }

        [Fact]
        public void ABannerThatFailedOfflineShowsOnceOnline()
        {
            using (Play play = new Play(Play.ReturningData()))
            {
                // The banner fails offline and is shown within 30 seconds of coming back online.
                play.Do("offline", "wait 2");
                Assert.DoesNotContain("banner shown", Engine.Notices);
                play.Do("online", "wait 30");
                Assert.Contains("banner shown", Engine.Notices);
            }
        }

        [Fact]
        public void AnalyticsFollowTheGameToEverySdk()
        {
            using (Play play = new Play())
            {
                // A new player skips the video and opens the settings, then waits past the
                // one-minute mark.
                play.Do("wait 2", "click BtnSkip", "wait 2", "click BtnSetting", "wait 61");
                string log = play.Log();
                // Every one of the five SDKs gets the first launch, the day's first session and
                // the settings screen view.
                foreach (string sdk in new[] { "Flurry", "Facebook", "Firebase", "Fabric", "AppsFlyer" })
                {
                    Assert.Contains("[" + sdk + "] event FIRST_LAUNCH", log);
                    Assert.Contains("[" + sdk + "] event SESSION_START SESSION_OF_DAY=1", log);
                    Assert.Contains("[" + sdk + "] event SCREEN_VIEW SCREEN_ID=Scr_HomeSetting", log);
                }
                Assert.Contains("[Firebase] event btn_skip_video_story", log);
                Assert.Contains("[Firebase] event MIN_1_MARK SCREEN_ID=Scr_HomeSetting NUM_GAME=0 HIGH_SCORE=0", log);
                // show_banner goes to AppsFlyer but not to Firebase, so events are not sent to
                // every SDK.
                Assert.Contains("[AppsFlyer] event show_banner", log);
                Assert.DoesNotContain("[Firebase] event show_banner", log);

                play.Do("pause", "resume");
                // A short pause and resume still leaves 5 session starts, one per SDK, so no new
                // session begins.
                Assert.Equal(5, Count(play, "event SESSION_START"));
                // The stored end of the last session is moved back 10 minutes. Unpausing then logs
                // a session end and starts a new session on all five SDKs, for 10 in total.
                PlayerPrefs.SetString("TIME_TEMP_END_SESSION", DateTime.Now.AddMinutes(-10).ToString());
                Engine.Invoke(() => Engine.SetPaused(false));
                Assert.Contains("[Firebase] event SESSION_END DURATION=", play.Log());
                Assert.Equal(10, Count(play, "event SESSION_START"));
            }
        }

        [Fact]
        public void ThePlayerComingBackTheNextDayIsTrackedOnce()
        {
            string data = Play.ReturningData(("TimePlayGame", 4), ("HighestScoreClassic", 300));
            using (Play play = new Play(data))
            {
                // FirstDatePlay is set to yesterday at noon before start-up finishes, so this
                // start counts as a return on the next day. The seeded game count and high score
                // appear in the event.
                PlayerPrefs.SetString("FirstDatePlay", DateTime.Today.AddDays(-1).AddHours(12).ToString());
                play.Do("wait 2");
                Assert.Contains("[Firebase] event DAY_1_RETURN DAY_0_TIME_SPEND=0 NUM_GAME=4 HIGH_SCORE=300", play.Log());
            }
            // A second start over the same folder logs no return event, so it is tracked once.
            using (Play play = new Play(data))
            {
                play.Do("wait 2");
                Assert.DoesNotContain("DAY_1_RETURN", play.Log());
            }
        }

        [Fact]
        public void RemoteConfigPublishesAdUnitsAndTheCpcData()
        {
            string dir = Play.NewFolder();
            string csv = Path.Combine(dir, "cpc.csv");
            // The CSV has one banner row and one interstitial row for the device's own country.
            File.WriteAllText(csv, "country,platform,format,cpc\n" + NativeHelper.GetCountry() + ",Android,Banner,0.12\n" + NativeHelper.GetCountry() + ",Android,Interstitial,0.5\n");
            string published = Path.Combine(dir, "remote.json");
            // The published config sets only the banner unit and the CSV's file URI.
            File.WriteAllText(published, "{\"firebase_admob_banner_id_android\":\"ca-app-pub-test/banner\",\"cpc_data_url\":\"" + new Uri(csv) + "\"}");
            string data = Play.ReturningData();
            using (Play play = new Play(data, remoteConfig: published))
            {
                play.Do("wait 3");
                string log = play.Log();

                Assert.Contains("== firebase_admob_banner_id_android : ca-app-pub-test/banner", log);
                // The interstitial unit is not published, so its default value is logged.
                Assert.Contains("== firebase_admob_interstitial_id_android : YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID", log);
                // The downloaded CSV is written out as-is, and each format's value lands in its
                // own pref. Rewarded video has no row and reads 0.
                Assert.Equal(File.ReadAllText(csv), File.ReadAllText(FileUtils.CPC_DATA_FILE_PATH));
                Assert.Equal(0.12f, PlayerPrefs.GetFloat("cpc_value_banner_android"));
                Assert.Equal(0.5f, PlayerPrefs.GetFloat("cpc_value_interstitial_android"));
                Assert.Equal(0f, PlayerPrefs.GetFloat("cpc_value_rewarded_video_android"));
            }
            // On a second start over the same folder nothing is written, so the stored CSV is
            // reused.
            using (Play play = new Play(data, remoteConfig: published))
            {
                play.Do("wait 3");
                Assert.DoesNotContain("Writing file", play.Log());
            }
            // When the CSV is missing, a fresh folder with nothing stored logs 3 service errors to
            // Firebase and none to AppsFlyer.
            File.WriteAllText(published, "{\"cpc_data_url\":\"" + new Uri(Path.Combine(dir, "missing.csv")) + "\"}");
            using (Play play = new Play(Play.ReturningData(), remoteConfig: published))
            {
                play.Do("wait 3");
                Assert.Equal(3, Count(play, "[Firebase] event service_error"));
                Assert.Equal(0, Count(play, "[AppsFlyer] event service_error"));
            }
        }
    }
}
