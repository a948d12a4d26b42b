/*
 * Checks the shared framework pieces directly, without clicking through the game UI. The tests
 * cover the event dispatcher's listener list and nested broadcasts, and which analytics SDK each
 * tracking call reaches, as seen in the log. They also cover the object pool skipping a destroyed
 * copy, the CPC lookup from a CSV file on disk, and the value types the JSON decoder returns. The
 * tests that need a running engine open a session with Play.Returning and dispose it at the end.
 */
using System.Collections.Generic;
using System.IO;
using Cloud;
using Framework.Analytics;
using MisaVan;
using UnityEngine;
using Xunit;
using XBlock;

namespace Tests
{
    /// <summary>
    /// The game's own framework pieces that every job rests on: the event bus, the object pool and the analytics calls.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void EventDispatcherKeepsEveryListenerAndRemovesByDelegate()
        {
            // Listeners record what they hear into this list, so the final order shows both who
            // was called and when.
            List<string> heard = new List<string>();
            System.Action<int> first = n => heard.Add("first " + n);
            // When this listener hears 1, it broadcasts 2 from inside its own handler. The nested
            // broadcast reaches both listeners before the outer one returns, which gives the order
            // first 1, second 1, first 2, second 2.
            System.Action<int> second = n =>
            {
                heard.Add("second " + n);
                if (n == 1)
                {
                    EventDispatcher.Broadcast(EventID.ShowHighestScore, 2);
                }
            };
            // A broadcast with no listeners is expected to do nothing, which is why 0 never
            // appears in the list.
            EventDispatcher.Broadcast(EventID.ShowHighestScore, 0);
            EventDispatcher.AddListener(EventID.ShowHighestScore, first);
            EventDispatcher.AddListener(EventID.ShowHighestScore, second);
            EventDispatcher.Broadcast(EventID.ShowHighestScore, 1);
            // Removal is by delegate, so after first is removed only second hears 3. After both
            // are removed, 4 reaches nobody.
            EventDispatcher.RemoveListener(EventID.ShowHighestScore, first);
            EventDispatcher.Broadcast(EventID.ShowHighestScore, 3);
            EventDispatcher.RemoveListener(EventID.ShowHighestScore, second);
            EventDispatcher.Broadcast(EventID.ShowHighestScore, 4);

            Assert.Equal(new[] { "first 1", "second 1", "first 2", "second 2", "second 3" }, heard);
        }

        [Fact]
        public void TrackingReachesTheSdksUnderTheEnumNames()
        {
            using (Play play = Play.Returning())
            {
                // A screen view also sets CurrentScreenView. A button tap goes to one analytics
                // SDK, and the show_banner event goes to the attribution SDK only.
                TrackingManager.TrackingScreenView(ScreenView.Scr_Guide);
                TrackingManager.TrackingTapButton(TapButtonName.btn_guide);
                TrackingManager.TrackAppsflyer(EventTrackingType.show_banner);
                // The ignore flag keeps this event away from the attribution SDK, while the other
                // SDK still logs it.
                TrackingManager.TrackEvent(EventTrackingType.service_error, null, TrackingManager.IgnoreAppflyerSDK);
                string log = play.Log();

                Assert.Equal(ScreenView.Scr_Guide, play.Logic.CurrentScreenView);
                Assert.Contains("[Firebase] event SCREEN_VIEW SCREEN_ID=Scr_Guide", log);
                Assert.Contains("[Flurry] event btn_guide", log);
                Assert.Contains("[AppsFlyer] event show_banner", log);
                Assert.DoesNotContain("[Firebase] event show_banner", log);
                Assert.Contains("[Firebase] event service_error", log);
                Assert.DoesNotContain("[AppsFlyer] event service_error", log);
            }
        }

        [Fact]
        public void APoolPassesOverADestroyedCopy()
        {
            using (Play play = Play.Returning())
            {
                PoolObject pool = null;
                GameObject made = null;
                Engine.Invoke(() =>
                {
                    // Destroying the copy at index 1 leaves a dead entry in the list. CreateObject
                    // must pass over it and return the entry at index 2.
                    pool = new PoolObject(new GameObject("Gem"), 2);
                    Object.DestroyImmediate(pool.ListObject[1]);
                    made = pool.CreateObject();
                });

                Assert.Same(pool.ListObject[2], made);
            }
        }

        [Fact]
        public void CpcComesFromTheStoredCsvByItsHeader()
        {
            using (Play play = Play.Returning())
            {
                // The CSV columns are found by their header names. The lookup matches rows on
                // platform, format and country, and the country is matched without regard to case:
                // "us" finds the iOS Banner row at 0.4.
                File.WriteAllText(FileUtils.CPC_DATA_FILE_PATH, "platform,Country,format,CPC\nAndroid,US,Banner,0.25\nAndroid,US,Interstitial,1.5\niOS,US,Banner,0.4\n");

                Assert.Equal(1.5f, TrackingManager.GetCPCByCountry("US", "Interstitial", "Android"));
                Assert.Equal(0.4f, TrackingManager.GetCPCByCountry("us", "Banner", "iOS"));
                // A country with no row gives 0, and so does any lookup after the file is deleted.
                Assert.Equal(0f, TrackingManager.GetCPCByCountry("FR", "Banner", "Android"));
                File.Delete(FileUtils.CPC_DATA_FILE_PATH);
                Assert.Equal(0f, TrackingManager.GetCPCByCountry("US", "Banner", "Android"));
            }
        }

        [Fact]
        public void JsonDecodesToPlainValuesAndReadsNestedErrors()
        {
            // The errorMessage value is itself a JSON string, escaped inside the outer document,
            // so it must be decoded a second time.
            Dictionary<string, object> decoded = (Dictionary<string, object>)GenericsJSONParser.JsonDecode("{\"a\":[1,2.5,\"x\",true,null],\"errorMessage\":\"{\\\"code\\\":401}\"}");
            List<object> list = (List<object>)decoded["a"];

            // Whole numbers decode as long (1L), decimals as double, and true and null as
            // themselves.
            Assert.Equal(new object[] { 1L, 2.5, "x", true, null }, list);
            // parseJsonString returns the nested code as the string "401", even though the JSON
            // holds a number. It returns null for a missing key, and JsonDecode returns null for
            // text that is not JSON.
            Assert.Equal("401", GenericsJSONParser.JsonDecode((string)decoded["errorMessage"]).parseJsonString("code"));
            Assert.Null(decoded.parseJsonString("missing"));
            Assert.Null(GenericsJSONParser.JsonDecode("not json"));
        }
    }
}
