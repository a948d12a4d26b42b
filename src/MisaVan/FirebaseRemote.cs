/*
 * Loads Firebase Remote Config and applies it. Awake registers default values and Start fetches
 * with zero cache age. When the fetch status is Success, the values are activated, the Android ad
 * unit ids are copied into AdManager, and a CPC data refresh may start. The refresh coroutine
 * downloads the file named by cpc_data_url, writes it to FileUtils.CPC_DATA_FILE_PATH, stamps the
 * time in PlayerPrefs and caches per-country CPC floats for the running platform. Failed downloads
 * are reported through TrackingManager and retried, with three attempts in total. Every fetch that
 * is neither faulted nor cancelled ends by notifying EventBroadcast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Firebase.Extensions;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Networking;
using Util;
using XBlock;

namespace MisaVan {
    public class FirebaseRemote : Singleton<FirebaseRemote> {
        /// <summary>
        /// Defaults are registered before Start's fetch, so the getters have a value for the four
        /// keys in SetRemoteConfigDefault even if no fetch ever succeeds.
        /// </summary>
        public override void Awake () {
            base.Awake ();
            SetRemoteConfigDefault ();
        }

        // Use this for initialization
        public void Start () {
            FetchAndActive ();
        }

        /// <summary>
        /// Returns true when no timestamp is stored, when the stamp fails to parse, when more than
        /// 24 hours have passed, or when the data file is missing. For example, a stamp 25 hours
        /// old gives TotalHours 25 &gt; 24 and returns true before the file check.
        /// </summary>
        private bool needUpdateCPCData () {
            Debug.Log (" ---- needUpdateCPCData ----");
            // The string.Empty fallback marks a device that has never completed a download.
            string lastTime = PlayerPrefs.GetString ("last_cpc_data_time", string.Empty);
            if (lastTime.Equals (string.Empty)) {
                Debug.Log ("First time");
                return true;
            } else {
                DateTime lastDownloadTime;
                try {
                    // Parse reads the text written by DateTime.Now.ToString() after a successful
                    // download, and unparsable text is treated as stale.
                    lastDownloadTime = DateTime.Parse (lastTime);
                    Debug.Log ("Last time download cpc file:" + lastDownloadTime);
                } catch (Exception e) {
                    Debug.Log ("Can not parse last cpc data download time" + e);
                    return true;
                }
                Debug.Log ("Delta time: " + DateTime.Now.Subtract (lastDownloadTime).TotalHours);
                if (DateTime.Now.Subtract (lastDownloadTime).TotalHours > 24) {
                    return true;
                }
            }
            if (!File.Exists (FileUtils.CPC_DATA_FILE_PATH)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The loop index is forced to numberOfTry on success, so the loop stops after that pass;
        /// failed passes fall through to the next try.
        /// </summary>
        IEnumerator _downloadCPCFile () {
            Dictionary<string, object> parameters = new Dictionary<string, object> ();
            int numberOfTry = 3;
            for (int i = 0; i < numberOfTry; i++) {
                Debug.Log (i + " time try");
                ConfigValue cv = FirebaseRemoteConfig.GetValue ("cpc_data_url");
                Debug.Log ("Source : " + cv.Source);
                // A value whose Source is not RemoteValue came from the registered default and is
                // taken here as no connection, so that attempt is skipped with no wait.
                var hasConnection = cv.Source == ValueSource.RemoteValue;
                if (hasConnection) {
                    Debug.Log ("User has connection");
                } else {
                    Debug.Log ("User has no connection");
                    continue;
                }
                string url = cv.StringValue;
                using (UnityWebRequest www = new UnityWebRequest (url)) {
                    www.downloadHandler = new DownloadHandlerBuffer ();
                    // Send starts the request without blocking; completion is observed by the
                    // polling loop below.
                    www.Send ();

                    // Yielding a half-second wait lets the game keep running between checks while
                    // the request is in flight.
                    while (!www.isDone) {
                        Debug.Log ("Downloading " + www.isDone.ToString ());
                        if (www.isDone || www.isNetworkError || www.isHttpError) {
                            break;
                        }
                        yield return new WaitForSeconds (0.5f);
                    }

                    if (www.isNetworkError || www.isHttpError) {
                        parameters = new Dictionary<string, object> ();
                        parameters[ParameterTrackingName.SERVICE] = "download_cpc";
                        // URLs longer than 100 characters are split into two fields of up to 100
                        // characters each. A 250-character URL gives part 1 = chars 0–99 and part
                        // 2 = chars 100–199, and the rest is not sent. A 150-character URL gives
                        // part 2 = chars 100–149.
                        if (url.Length > 100) {
                            parameters[ParameterTrackingName.URL_PART_1] = url.Substring (0, 100);
                            parameters[ParameterTrackingName.URL_PART_2] =
                                url.Substring (100, url.Length > 200 ? 100 : url.Length - 100);
                        } else {
                            parameters[ParameterTrackingName.URL_PART_1] = url;
                        }

                        if (www.isHttpError) {
                            parameters[ParameterTrackingName.HTTP_ERROR_CODE] = www.responseCode;
                            parameters[ParameterTrackingName.ERROR_MESSAGE] = "HTTP error";
                        }

                        // This check comes after the HTTP branch, so if both flags were set this
                        // message replaces the HTTP one while the response code stays.
                        if (www.isNetworkError) {
                            parameters[ParameterTrackingName.ERROR_MESSAGE] = "Network error";
                        }

                        TrackingManager.TrackEvent (EventTrackingType.service_error, parameters,
                            TrackingManager.IgnoreAppflyerSDK);
                        Debug.Log ("Download cpc data file error:" + www.error);
                    } else {
                        // Setting i to numberOfTry ends retrying once this pass completes, even if
                        // the file write below throws.
                        i = numberOfTry;
                        try {
                            Debug.Log ("Writing file at " + FileUtils.CPC_DATA_FILE_PATH);
                            File.WriteAllText (FileUtils.CPC_DATA_FILE_PATH, www.downloadHandler.text);
                        } catch (Exception e) {
                            Debug.Log ("Error write cpc data file" + e);
                        }
                        // The timestamp is saved even when the write failed. needUpdateCPCData
                        // still returns true next time in that case, because it checks that the
                        // file exists.
                        PlayerPrefs.SetString ("last_cpc_data_time", DateTime.Now.ToString ());
                        Debug.Log ("Download successfully at " + PlayerPrefs.GetString ("last_cpc_data_time"));
                        // CPC values are stored per ad format for the running platform only; on
                        // any other platform, such as the editor, nothing is stored.
                        string country = NativeHelper.GetCountry ();
                        Debug.Log ("Country is : " + country);
                        if (Application.platform == RuntimePlatform.Android) {
                            float cpcBannerAndroid = TrackingManager.GetCPCByCountry (country, "Banner",
                                "Android");
                            PlayerPrefs.SetFloat ("cpc_value_banner_android", cpcBannerAndroid);

                            float cpcInterstitialAndroid = TrackingManager.GetCPCByCountry
                                 (country, "Interstitial", "Android");
                            PlayerPrefs.SetFloat ("cpc_value_interstitial_android", cpcInterstitialAndroid);

                            float cpcRewardedAndroid = TrackingManager.GetCPCByCountry
                                (country, "Rewarded video", "Android");
                            PlayerPrefs.SetFloat ("cpc_value_rewarded_video_android", cpcRewardedAndroid);
                        }

                        if (Application.platform == RuntimePlatform.IPhonePlayer) {
                            float cpcBannerIOS = TrackingManager.GetCPCByCountry
                                (country, "Banner", "iOS");
                            PlayerPrefs.SetFloat ("cpc_value_banner_ios", cpcBannerIOS);
                            Debug.Log ("CPC Banner ios is : " + cpcBannerIOS);

                            float cpcInterstitialIOS = TrackingManager.GetCPCByCountry
                                (country, "Interstitial", "iOS");
                            PlayerPrefs.SetFloat ("cpc_value_interstitial_ios", cpcInterstitialIOS);
                            Debug.Log ("CPC Interstitial ios is : " + cpcInterstitialIOS);

                            float cpcRewardedIOS = TrackingManager.GetCPCByCountry
                                (country, "Rewarded video", "iOS");
                            PlayerPrefs.SetFloat ("cpc_value_rewarded_video_ios", cpcRewardedIOS);
                            Debug.Log ("CPC rewarded video ios is : " + cpcRewardedIOS);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Logs and copies the three Android ad unit ids into AdManager. It then starts the CPC
        /// coroutine only if needUpdateCPCData reports stale or missing data. FetchAndActive calls
        /// this only on a Success fetch status.
        /// </summary>
        public void SetValueRemote () {
            string value = string.Empty;
            value += "\n===== VALUE REMOTE CONFIG =====";
            value += "\n== firebase_admob_banner_id_android : " + GetStringByKey ("firebase_admob_banner_id_android");
            value += "\n== firebase_admob_interstitial_id_android : " +
                GetStringByKey ("firebase_admob_interstitial_id_android");
            value += "\n== firebase_admob_video_rewarded_id_android : " +
                GetStringByKey ("firebase_admob_video_rewarded_id_android");
            value += "\n=========================";
            Debug.Log ("===FIREBASE=== \n" + value);
            // Setting
            Singleton<AdManager>.Instance.AdUnitIdBanner = GetStringByKey ("firebase_admob_banner_id_android");
            Singleton<AdManager>.Instance.AdUnitIdInterstitial = GetStringByKey (
                "firebase_admob_interstitial_id_android");
            Singleton<AdManager>.Instance.AdUnitIdVideoRewarded = GetStringByKey (
                "firebase_admob_video_rewarded_id_android");

            if (needUpdateCPCData ()) {
                StartCoroutine (_downloadCPCFile ());
            }
        }

        /// <summary>
        /// TimeSpan.Zero requests values regardless of cache age. ContinueWithOnMainThread runs the
        /// callback on Unity's main thread, so it can use PlayerPrefs, StartCoroutine and the
        /// singletons.
        /// </summary>
        public void FetchAndActive () {
            FirebaseRemoteConfig.FetchAsync (TimeSpan.Zero).ContinueWithOnMainThread (
                (Task taskResult) => {
                    if (!taskResult.IsFaulted && !taskResult.IsCanceled) {
                        Debug.Log (
                            "Firebase Remote Config: ActivateFetched: " + FirebaseRemoteConfig.ActivateFetched ()
                        );
                        ConfigInfo info = FirebaseRemoteConfig.Info;
                        // Only Success applies values to AdManager; the Failure and Pending
                        // branches only log.
                        switch (info.LastFetchStatus) {
                            case LastFetchStatus.Success:
                                FirebaseRemoteConfig.ActivateFetched ();
                                SetValueRemote ();
                                Debug.Log (
                                    String.Format (
                                        "Firebase Remote Config: Remote data loaded and ready (last fetch time {0}).",
                                        info.FetchTime
                                    )
                                );
                                break;
                            case LastFetchStatus.Failure:
                                switch (info.LastFetchFailureReason) {
                                    case FetchFailureReason.Error:
                                        Debug.Log (
                                            "Remote Config: Fetch failed for unknown reason"
                                        );
                                        break;

                                    case FetchFailureReason.Throttled:
                                        Debug.Log (
                                            "Remote Config: Fetch throttled until " + info.ThrottledEndTime
                                        );
                                        break;
                                }
                                break;
                            case LastFetchStatus.Pending:
                                Debug.Log (
                                    "Remote Config: Latest Fetch call still pending."
                                );
                                break;
                        }

                        // Activation and the broadcast run for every completed fetch, including
                        // Failure and Pending, so listeners are always told and read either
                        // fetched or default values.
                        FirebaseRemoteConfig.ActivateFetched ();
                        Singleton<EventBroadcast>.Instance.FirebaseFetchDataDone ();
                    } else {
                        // A faulted or cancelled fetch only logs, and EventBroadcast is not
                        // notified.
                        Debug.Log ("Remote Config: Fail with exception: " + taskResult.Exception);
                    }
                });
        }

        /// <summary>
        /// Returns the config's LongValue, so the result is a long.
        /// </summary>
        public long GetIntByKey (string key) {
            return FirebaseRemoteConfig.GetValue (key).LongValue;
        }

        public string GetStringByKey (string key) {
            return FirebaseRemoteConfig.GetValue (key).StringValue;
        }

        public bool GetBooleanByKey (string key) {
            return FirebaseRemoteConfig.GetValue (key).BooleanValue;
        }

        /// <summary>
        /// These are the values the getters return for these keys until fetched values are
        /// activated; SetDefaults receives the whole dictionary in one call.
        /// </summary>
        void SetRemoteConfigDefault () {
            Dictionary<string, object> defaults = new Dictionary<string, object> ();
            defaults.Add ("firebase_admob_banner_id_android", "YOUR_ADMOB_BANNER_AD_UNIT_ID");
            defaults.Add ("firebase_admob_interstitial_id_android", "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
            defaults.Add ("firebase_admob_video_rewarded_id_android", "YOUR_ADMOB_REWARDED_VIDEO_AD_UNIT_ID");
            defaults.Add ("cpc_data_url",
                "https://cpc-data.example/pub?output=csv");
            FirebaseRemoteConfig.SetDefaults (defaults);
        }

        /// <summary>
        /// Nothing calls this; developer mode loosens fetch throttling while testing.
        /// </summary>
        void enableDeveloperMode () {
            // Assigning a new ConfigSettings replaces the current Remote Config settings rather
            // than changing one flag on them.
            var settings = new ConfigSettings () {
                IsDeveloperMode = true
            };
            FirebaseRemoteConfig.Settings = settings;
        }
    }
}
