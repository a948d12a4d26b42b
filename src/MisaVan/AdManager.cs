/*
 * Runs the game's Google Mobile Ads banner, interstitial and rewarded video, and reports their
 * load, show, close and click events to TrackingManager. Start sets the ad unit ids, subscribes to
 * the rewarded video singleton and the Firebase fetch event, then requests all three formats; the
 * Firebase handler repeats the setup and requests again. Load failures schedule delayed retries:
 * the interstitial and rewarded video are capped by failure counters, while the banner always
 * retries. Showing a full-screen ad records which game action asked for it, pauses background
 * music, and the close or reward handlers then use that action to grant rewards, resume music and
 * preload the next ad. The class also maps adapter class names to network labels and looks up a
 * per-country value from a country code kept in PlayerPrefs.
 */
#region Using

using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using DG.Tweening;
using System.Collections;

#endregion

namespace MisaVan
{
    #region AdManager

    /// <summary>
    /// Unity component that owns every ad object and handler below; other game code reaches it
    /// through the inherited Instance and calls ShowBanner, HideBanner, ShowInterstitial and
    /// ShowRewardBasedVideo.
    /// </summary>
    public class AdManager : Singleton<AdManager>
    {
        /// <summary>
        /// Replaced by a new instance on every RequestBanner, so handlers are always moved from the
        /// old view to the new one.
        /// </summary>
        private BannerView bannerView;
        /// <summary>
        /// Recreated by each RequestInterstitial; IsLoaded is called on it in ShowInterstitial and
        /// HandleFirebaseFetchDataDone, so those rely on Start having created it first.
        /// </summary>
        private InterstitialAd interstitial;
        /// <summary>
        /// Shared rewarded video instance taken in Start; its handlers are added once and removed
        /// in OnDestroy.
        /// </summary>
        private RewardBasedVideoAd rewardBasedVideo;
        /// <summary>
        /// Game action that asked for the current rewarded video; HandleRewardWatchedVideo switches
        /// on it and then resets it to NONE.
        /// </summary>
        private AdsVideoAction adsVideoAction;
        /// <summary>
        /// Public so other code can read or set it but hidden in the Inspector; ShowInterstitial
        /// sets it before Show so the opening, close and click handlers can report it.
        /// </summary>
        [HideInInspector]
        public AdsInterstitialAction adsInterstitialAction;

        /// <summary>
        /// The three ids are overwritten by SetupAdUnitId in Start and again on the Firebase fetch
        /// event.
        /// </summary>
        private string adUnitIdBanner = string.Empty;
        private string adUnitIdInterstitial = string.Empty;
        private string adUnitIdVideoRewarded = string.Empty;
        /// <summary>
        /// Consecutive interstitial load failures; reset to 0 on a successful load and compared
        /// with timeLimitLoadAdsFailed before a retry is scheduled.
        /// </summary>
        private int countLoadInterstitialFailed = 0;
        private int countLoadVideoAdsFailed = 0;
        /// <summary>
        /// Retry cap: failures seen while the counter is 0, 1 or 2 schedule a retry, so a failure
        /// streak gets at most three timed retries.
        /// </summary>
        private int timeLimitLoadAdsFailed = 3;
        /// <summary>
        /// Delay in seconds before a failed interstitial or rewarded video load is requested again.
        /// </summary>
        private float timeCheckLoadAdVideos = 30f;
        /// <summary>
        /// Set while a rewarded video load is in flight so RequestRewardBasedVideo does not start a
        /// second one; it stays set after a successful load and is cleared only on failure, close
        /// or reward.
        /// </summary>
        private bool isRequestAdVideo;
        /// <summary>
        /// Set when an interstitial was shown from the reset-game button, so the close handler
        /// replays the block animations once.
        /// </summary>
        private bool isResetGame;
        /// <summary>
        /// True only when TurnOffMusic muted music that was on, so TurnOnMusic restores just what
        /// the ad turned off.
        /// </summary>
        private bool isAdTurnOffMusic;

        /// <summary>
        /// Write-only setters; because SetupAdUnitId runs in Start and on the Firebase event, a
        /// value set here beforehand is replaced by SetupAdUnitId.
        /// </summary>
        public string AdUnitIdBanner { set => adUnitIdBanner = value; }
        public string AdUnitIdInterstitial { set => adUnitIdInterstitial = value; }
        public string AdUnitIdVideoRewarded { set => adUnitIdVideoRewarded = value; }
        /// <summary>
        /// Read when a banner finishes loading: while true the new banner is hidden instead of
        /// shown.
        /// </summary>
        public bool IsPlayVideo { get; set; }

        /// <summary>
        /// PlayerPrefs key under which the country code used by the lookups at the end of the class
        /// is saved.
        /// </summary>
        private const string AD_MANAGER_BRANCH_COUNTRY = "ad_manager_branch_country";
        /// <summary>
        /// Values keyed by upper-case two-letter country codes; GetAvgAdValue reads it and
        /// ShouldTrackAdValue checks membership.
        /// </summary>
        private readonly Dictionary< string, float > avgAdValues = new Dictionary<string, float>
        { 
            { "US", 0.006051153f }, 
            { "AU", 0.005064132f }, 
            { "JP", 0.008267948f }, 
            { "CA", 0.004598169f }, 
            { "GB", 0.003308542f }, 
            { "FR", 0.002006501f }, 
            { "NL", 0.001759317f }, 
            { "IT", 0.00170214f }, 
            { "DE", 0.003203243f }, 
            { "CH", 0.003396945f }, 
            { "ES", 0.001421849f }, 
            { "SE", 0.002116664f }, 
            { "BE", 0.001798184f }, 
            { "DK", 0.002177028f }, 
            { "NO", 0.002282336f }, 
            { "AT", 0.001964894f }, 
            { "IE", 0.001247038f }, 
            { "NZ", 0.002475358f }, 
            { "MX", 0.002171858f }, 
            { "PT", 0.001374316f }, 
            { "FI", 0.00163504f }, 
            { "LU", 0.001954494f } 
        };

        #region Propeties Load Ads

        /// <summary>
        /// Assigns all three ad unit ids; it must run before any Request call, since the ids are
        /// read when the ads are built.
        /// </summary>
        private void SetupAdUnitId()
        {
            adUnitIdBanner = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
            adUnitIdInterstitial = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
            adUnitIdVideoRewarded = "YOUR_ADMOB_REWARDED_VIDEO_AD_UNIT_ID";
        }

        #endregion Propeties Load Ads

        #region Auto Called Functions

        /// <summary>
        /// Order matters: the ids are set before requests, and rewardBasedVideo is fetched before
        /// AddListener subscribes to its events.
        /// </summary>
        void Start()
        {
            SetupAdUnitId();
            AppLovin.InitializeSdk();
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;

            AddListener();
            RequestBanner();
            RequestInterstitial();
            RequestRewardBasedVideo();
        }

        /// <summary>
        /// Chooses the banner size from the physical screen diagonal in inches, width and height
        /// being pixels divided by dpi.
        /// </summary>
        private AdSize GetSizeBanner()
        {
            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            // Example: 1080x1920 pixels at 480 dpi gives 2.25 by 4 inches, about 4.6 inches
            // diagonally, so Banner; 1536x2048 at 264 dpi gives about 9.7, so Leaderboard. If
            // Screen.dpi reports 0, the float division yields infinity and the result is
            // Leaderboard.
            double screenSize = System.Math.Sqrt(screenWidth * screenWidth + screenHeight * screenHeight);
            if (screenSize > 7)
            {
                return AdSize.Leaderboard;
            }
            else
            {
                return AdSize.Banner;
            }
        }

        #region Add, Remove Event

        /// <summary>
        /// Subscribes this manager to the current interstitial; called right after each new
        /// InterstitialAd is created in RequestInterstitial.
        /// </summary>
        private void AddEventIntertitial()
        {
            this.interstitial.OnAdLoaded += HandleAdFullScreenLoaded;
            this.interstitial.OnAdOpening += HandleAdFullScreenOpening;
            this.interstitial.OnAdFailedToLoad += HandleAdFullScreenFailedToLoad;
            this.interstitial.OnAdClosed += HandleAdFullScreenClosed;
            this.interstitial.OnAdLeavingApplication += HandleFullScreenClicked;
        }

        /// <summary>
        /// Called on the old interstitial before it is destroyed, so a discarded instance can no
        /// longer call into this manager.
        /// </summary>
        private void RemoveEventIntertitial()
        {
            this.interstitial.OnAdLoaded -= HandleAdFullScreenLoaded;
            this.interstitial.OnAdOpening -= HandleAdFullScreenOpening;
            this.interstitial.OnAdFailedToLoad -= HandleAdFullScreenFailedToLoad;
            this.interstitial.OnAdClosed -= HandleAdFullScreenClosed;
            this.interstitial.OnAdLeavingApplication -= HandleFullScreenClicked;
        }

        /// <summary>
        /// Subscribes to the banner view just built in RequestBanner.
        /// </summary>
        private void AddEventBanner()
        {
            this.bannerView.OnAdLoaded += HandleAdBannerLoaded;
            this.bannerView.OnAdOpening += HandleAdBannerOpening;
            this.bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad;
            this.bannerView.OnAdClosed += HandleAdBannerClosed;
            this.bannerView.OnAdLeavingApplication += HandleAdBannerClicked;
        }

        /// <summary>
        /// Paired with AddEventBanner and called before the previous view is destroyed.
        /// </summary>
        private void RemoveEventBanner()
        {
            this.bannerView.OnAdLoaded -= HandleAdBannerLoaded;
            this.bannerView.OnAdOpening -= HandleAdBannerOpening;
            this.bannerView.OnAdFailedToLoad -= HandleBannerFailedToLoad;
            this.bannerView.OnAdClosed -= HandleAdBannerClosed;
            this.bannerView.OnAdLeavingApplication -= HandleAdBannerClicked;
        }

        /// <summary>
        /// Only the Firebase and rewarded video subscriptions live here; banner and interstitial
        /// handlers follow their objects through the Request methods.
        /// </summary>
        private void AddListener()
        {
            EventDispatcher.AddListener(EventID.FirebaseFetchDataDone, HandleFirebaseFetchDataDone);

            this.rewardBasedVideo.OnAdRewarded += HandleRewardWatchedVideo;
            this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpening;
            this.rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoClicked;
        }

        /// <summary>
        /// Undoes AddListener and destroys the current banner and interstitial; called from
        /// OnDestroy.
        /// </summary>
        private void RemoveListener()
        {
            EventDispatcher.RemoveListener(EventID.FirebaseFetchDataDone, HandleFirebaseFetchDataDone);

            this.rewardBasedVideo.OnAdRewarded -= HandleRewardWatchedVideo;
            this.rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpening;
            this.rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoClicked;

            this.bannerView.Destroy();
            this.interstitial.Destroy();
        }

        #endregion Add, Remove Event

        #region Listen Event

        /// <summary>
        /// Reloads the ad unit ids and asks for fresh ads once remote data arrives; the banner is
        /// always rebuilt, the other two only when not already loaded.
        /// </summary>
        void HandleFirebaseFetchDataDone()
        {
            Debug.Log("========= LOAD FIREBASE DONE ==========");
            SetupAdUnitId();
            RequestBanner();

            if (!interstitial.IsLoaded())
            {
                RequestInterstitial();
            }

            if (!rewardBasedVideo.IsLoaded())
            {
                // RequestRewardBasedVideo itself does nothing while isRequestAdVideo is set, so an
                // in-flight load is not duplicated.
                RequestRewardBasedVideo();
            }
        }

        /// <summary>
        /// Releases the subscriptions and native ad objects when the component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            RemoveListener();
        }

        #endregion

        #endregion Auto Called Functions

        #region AdBanner Delegate Function

        /// <summary>
        /// The loaded banner is shown at once unless a video is playing, then a success event with
        /// the network name is tracked.
        /// </summary>
        private void HandleAdBannerLoaded(object sender, System.EventArgs e)
        {
            // HandleAdBannerLoaded event received
            Debug.Log("Load banner: " + e);

            if (IsPlayVideo)
            {
                HideBanner();
            }
            else
            {
                ShowBanner();
            }

            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.LOAD_BANNER_SUCCESS,
                                             ParameterTrackingName.AD_NETWORK,
                                             GetNameAdNetwork(bannerView.MediationAdapterClassName()));
        }

        private void HandleAdBannerOpening(object sender, System.EventArgs e)
        {
            // HandleAdBannerOpening event received
            Debug.Log(" LoadBannerOpening: " + e);
        }

        /// <summary>
        /// Banner load failures are tracked, and a new banner is requested 30 s later.
        /// </summary>
        private void HandleBannerFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
        {
            // HandleAdBannerFailedToLoad event received with message
            Debug.Log("Load LoadBannerFailedToLoad: " + e.Message);

            // Banner failures have no counter, so every failure schedules another attempt.
            TrackingManager.TrackEvent(EventTrackingType.LOAD_BANNER_FAILED);
            StartCoroutine(WaitToRequestBanner());
        }

        /// <summary>
        /// Waits a fixed 30 seconds, not timeCheckLoadAdVideos, then rebuilds the banner.
        /// </summary>
        private IEnumerator WaitToRequestBanner()
        {
            yield return new WaitForSeconds(30f);
            RequestBanner();
        }

        private void HandleAdBannerClosed(object sender, System.EventArgs e)
        {
            // HandleAdBannerClosed event received
            Debug.Log("Banner close");
        }

        /// <summary>
        /// Counts the click in GameLogic and sends three tracking calls: a banner click event, a
        /// purchase-style event and an AppsFlyer revenue event. Each reads the banner value stored
        /// under the PlayerPrefs key, which is 0 when the key was never set.
        /// </summary>
        private void HandleAdBannerClicked(object sender, System.EventArgs e)
        {
            // HandleAdBannerClicked event received

            GameLogic.Instance.NumberClickBanner++;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict[ParameterTrackingName.AD_NETWORK] = GetNameAdNetwork(bannerView.MediationAdapterClassName());
            dict[ParameterTrackingName.SCREEN_ID] = GameLogic.Instance.CurrentScreenView.ToString();
            dict[ParameterTrackingName.CPC_VALUE] = PlayerPrefs.GetFloat("cpc_value_banner_android");

            //Analytics
            TrackingManager.TrackEvent(EventTrackingType.CLICK_BANNER, dict);

            Dictionary<string, object> dictEvent = new Dictionary<string, object>();
            dictEvent [ParameterTrackingName.CONTENT_ID] = "Ad_Banner";
            dictEvent [ParameterTrackingName.TOTAL_AMOUNT] = PlayerPrefs.GetFloat("cpc_value_banner_android");
            dictEvent [ParameterTrackingName.SOURCES] = GameLogic.Instance.CurrentScreenView.ToString();

            TrackingManager.TrackEvent(EventTrackingType.LOG_PURCHASE, dictEvent);

            TrackingManager.TrackAppsflyer(EventTrackingType.AD_CLICK);

            Dictionary<string, object> dictAf = new Dictionary<string, object>();
            dictAf[ParameterTrackingName.AF_REVENUE] = PlayerPrefs.GetFloat("cpc_value_banner_android");
            TrackingManager.TrackAppsflyer(EventTrackingType.CLICK_BANNER, dictAf);
        }

        #endregion AdBanner Delegate Function

        #region AdFullScreen Delegate Function

        /// <summary>
        /// Retries only while fewer than timeLimitLoadAdsFailed failures have been counted, then
        /// increments the counter in every case. Example: counts 0, 1 and 2 each schedule a retry
        /// after 30 seconds; the fourth failure sees 3 and stops until a load succeeds or another
        /// call requests again.
        /// </summary>
        private void HandleAdFullScreenFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
        {
            // HandleAdFullScreenFailedToLoad event received with message
            Debug.Log("Load LoadFullScreenFailedToLoad: " + e.Message);
            TrackingManager.TrackEvent(EventTrackingType.LOAD_INTERSTITIAL_FAILED);

            if (countLoadInterstitialFailed < timeLimitLoadAdsFailed)
            {
                StartCoroutine(WaitToRequestInterstitial());
            }

            countLoadInterstitialFailed++;
        }

        /// <summary>
        /// Waits timeCheckLoadAdVideos seconds before building and loading a new interstitial.
        /// </summary>
        private IEnumerator WaitToRequestInterstitial()
        {
            yield return new WaitForSeconds(timeCheckLoadAdVideos);
            RequestInterstitial();
        }

        private void HandleAdFullScreenOpening(object sender, System.EventArgs e)
        {
            // HandleAdFullScreenOpening event received
            Debug.Log("Load LoadFullScreenOpening: " + e);

            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.SHOW_INTERSTITIAL_SUCCESS,
                                             ParameterTrackingName.AD_NETWORK,
                                             GetNameAdNetwork(interstitial.MediationAdapterClassName()),
                                             ParameterTrackingName.ACTION_ID,
                                             adsInterstitialAction.ToString());
        }

        /// <summary>
        /// A successful load resets the failure streak so later failures get a full set of retries
        /// again.
        /// </summary>
        private void HandleAdFullScreenLoaded(object sender, System.EventArgs e)
        {
            countLoadInterstitialFailed = 0;
            // HandleAdFullScreenLoaded event received
            Debug.Log("Load LoadFullScreenDebug: " + e);
            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.LOAD_INTERSTITIAL_SUCCESS,
                                              ParameterTrackingName.AD_NETWORK,
                                              GetNameAdNetwork(interstitial.MediationAdapterClassName()));
        }

        /// <summary>
        /// Tracks the close with the action that showed the ad, replays the block animations if the
        /// reset button triggered it, restores music and preloads the next interstitial for the
        /// next ShowInterstitial.
        /// </summary>
        private void HandleAdFullScreenClosed(object sender, System.EventArgs e)
        {
            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.CLOSED_INTERSTITIAL,
                                              ParameterTrackingName.AD_NETWORK,
                                              GetNameAdNetwork(interstitial.MediationAdapterClassName()),
                                              ParameterTrackingName.ACTION_ID,
                                              adsInterstitialAction.ToString());

            // HandleAdFullScreenClosed event received
            Debug.Log("HandleAdFullScreenClosed ");
            if (isResetGame)
            {
                // Cleared before the coroutine starts so the animations run once per
                // reset-triggered ad.
                isResetGame = false;
                StartCoroutine(WaitInitBlock());
            }
            TurnOnMusic();
            RequestInterstitial();
        }

        /// <summary>
        /// After half a second, plays the init animation on Block1 and Block2, and on Block3 only
        /// in adventure mode; each block object must carry an InitSlot component.
        /// </summary>
        private IEnumerator WaitInitBlock()
        {
            yield return new WaitForSeconds(0.5f); 
            GameLogic.Instance.Block1.GetComponent<InitSlot>().PlayAnimationInitBlock();
            GameLogic.Instance.Block2.GetComponent<InitSlot>().PlayAnimationInitBlock();
            if(GameLogic.Instance.CurrentGameMode == GameMode.ADVENTURE)
            {
                GameLogic.Instance.Block3.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }
        }

        /// <summary>
        /// Same three tracking calls as the banner click, but with the interstitial value and the
        /// requesting action as source.
        /// </summary>
        private void HandleFullScreenClicked(object sender, System.EventArgs e)
        {
            GameLogic.Instance.NumberClickInterstitial++;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict[ParameterTrackingName.AD_NETWORK] = GetNameAdNetwork(interstitial.MediationAdapterClassName());
            dict[ParameterTrackingName.ACTION_ID] = adsInterstitialAction.ToString();
            dict[ParameterTrackingName.CPC_VALUE] = PlayerPrefs.GetFloat("cpc_value_interstitial_android");

            //Analytics
            TrackingManager.TrackEvent(EventTrackingType.CLICK_INTERSTITIAL, dict);

            Dictionary<string, object> dictEvent = new Dictionary<string, object>();
            dictEvent [ParameterTrackingName.CONTENT_ID] = "Ad_Interstitial";
            dictEvent [ParameterTrackingName.TOTAL_AMOUNT] = PlayerPrefs.GetFloat("cpc_value_interstitial_android");
            dictEvent [ParameterTrackingName.SOURCES] = adsInterstitialAction.ToString();
            TrackingManager.TrackEvent(EventTrackingType.LOG_PURCHASE, dictEvent);

            TrackingManager.TrackAppsflyer(EventTrackingType.AD_CLICK);
            Dictionary<string, object> dictAf = new Dictionary<string, object>();
            dictAf[ParameterTrackingName.AF_REVENUE] = PlayerPrefs.GetFloat("cpc_value_interstitial_android");
            TrackingManager.TrackAppsflyer(EventTrackingType.CLICK_INTERSTITIAL, dictAf);
        }

        #endregion AdFullScreen Delegate Function

        #region AdReward Delegate Function

        /// <summary>
        /// Tracks the close with the current adsVideoAction; when the reward event came first that
        /// value is already NONE. Then clears the in-flight flag so the preload can start, and
        /// resumes music.
        /// </summary>
        public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
        {
            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.CLOSED_VIDEO_REWARDED,
                                              ParameterTrackingName.AD_NETWORK,
                                              GetNameAdNetwork(rewardBasedVideo.MediationAdapterClassName()),
                                              ParameterTrackingName.ACTION_ID,
                                              adsVideoAction.ToString());

            // Handle the event.
            Debug.Log("Closed Videos");
            isRequestAdVideo = false;
            RequestRewardBasedVideo();
            TurnOnMusic();
        }

        /// <summary>
        /// Resets the rewarded failure streak; isRequestAdVideo stays set, so further requests are
        /// ignored until the ad is closed, rewarded or fails.
        /// </summary>
        private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs e)
        {
            countLoadVideoAdsFailed = 0;
            // Handle the event.
            Debug.Log("Videos loaded");
            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.LOAD_REWARDED_AD_SUCCESS,
                                              ParameterTrackingName.AD_NETWORK,
                                              GetNameAdNetwork(rewardBasedVideo.MediationAdapterClassName()));
        }

        private void HandleRewardBasedVideoOpening(object sender, System.EventArgs e)
        {
            //Analytics
            TrackingManager.TrackingGameEvent(EventTrackingType.SHOW_REWARDED_AD,
                                              ParameterTrackingName.AD_NETWORK,
                                              GetNameAdNetwork(rewardBasedVideo.MediationAdapterClassName()),
                                              ParameterTrackingName.ACTION_ID,
                                              adsVideoAction.ToString());
        }

        /// <summary>
        /// Clears the in-flight flag first so the scheduled retry can actually load, then applies
        /// the same three-retry cap as the interstitial.
        /// </summary>
        private void HandleRewardBasedVideoFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
        {
            Debug.Log("Load HandleRewardBasedVideoFailedToLoad: " + e.Message);
            isRequestAdVideo = false;

            if (countLoadVideoAdsFailed < timeLimitLoadAdsFailed)
            {
                StartCoroutine(WaitToRequestVideoRewarded());
            }
            countLoadVideoAdsFailed++;

            TrackingManager.TrackEvent(EventTrackingType.LOAD_VIDEO_REWARDED_FAILED);
        }

        /// <summary>
        /// Delay before retrying a failed rewarded video load.
        /// </summary>
        private IEnumerator WaitToRequestVideoRewarded()
        {
            yield return new WaitForSeconds(timeCheckLoadAdVideos);
            RequestRewardBasedVideo();
        }

        /// <summary>
        /// Logs a click on a rewarded video as a purchase-style event with the stored value and the
        /// requesting action.
        /// </summary>
        private void HandleRewardBasedVideoClicked(object sender, System.EventArgs e)
        {
            Dictionary<string, object> dictEvent = new Dictionary<string, object>();
            dictEvent[ParameterTrackingName.CONTENT_ID] = "Ad_Videos";
            dictEvent[ParameterTrackingName.TOTAL_AMOUNT] = PlayerPrefs.GetFloat("cpc_value_rewarded_video_android");
            dictEvent[ParameterTrackingName.SOURCES] = adsVideoAction.ToString();
            TrackingManager.TrackEvent(EventTrackingType.LOG_PURCHASE, dictEvent);
        }

        /// <summary>
        /// Grants the reward chosen by adsVideoAction through EventBroadcast; the type and amount
        /// sent by the ad network are read but do not affect the grant.
        /// </summary>
        public void HandleRewardWatchedVideo(object sender, GoogleMobileAds.Api.Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            switch (adsVideoAction)
            {
                case AdsVideoAction.BUYMORE_BOOSTER1:
                    EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER1, TypeBuyBooster.WATCH_VIDEO_ADS);
                    break;
                case AdsVideoAction.BUYMORE_BOOSTER2:
                    EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER2, TypeBuyBooster.WATCH_VIDEO_ADS);
                    break;
                case AdsVideoAction.BUYMORE_BOOSTER3:
                    EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER3, TypeBuyBooster.WATCH_VIDEO_ADS);
                    break;
                case AdsVideoAction.BUYMORE_BOOSTER4:
                    EventBroadcast.Instance.BuyMoreBooster(BoosterType.BOOSTER4, TypeBuyBooster.WATCH_VIDEO_ADS);
                    break;
                case AdsVideoAction.BUYMORE_UNDO:
                    EventBroadcast.Instance.BuyMoreUndo();
                    break;
                case AdsVideoAction.CONTINUE_PLAY_GAME:
                    EventBroadcast.Instance.OneMoreChange();
                    break;
                // NONE and any other action reach this branch and grant nothing, so a repeated
                // reward event after the reset below gives nothing.
                default:
                    break;
            }

            // The action name is kept before resetting so the tracking below still reports which
            // action was rewarded.
            string rewardedActionId = adsVideoAction.ToString();
            adsVideoAction = AdsVideoAction.NONE;
            isRequestAdVideo = false;

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict[ParameterTrackingName.AD_NETWORK] = GetNameAdNetwork(rewardBasedVideo.MediationAdapterClassName());
            dict[ParameterTrackingName.ACTION_ID] = rewardedActionId;
            dict[ParameterTrackingName.CPC_VALUE] = PlayerPrefs.GetFloat("cpc_value_rewarded_video_android");

            //Analytics
            TrackingManager.TrackEvent(EventTrackingType.COMPLETED_REWARDED_AD, dict);

            TrackingManager.TrackAppsflyer(EventTrackingType.AD_CLICK);
            Dictionary<string, object> dictAf = new Dictionary<string, object>();
            dictAf[ParameterTrackingName.AF_REVENUE] = PlayerPrefs.GetFloat("cpc_value_rewarded_video_android");
            TrackingManager.TrackAppsflyer(EventTrackingType.CLICK_VIDEO_ADS, dictAf);
        }

        #endregion AdReward Delegate Function

        #region Request Ad Funtion

        /// <summary>
        /// Any existing banner is unsubscribed and destroyed before a new bottom-anchored one is
        /// built, so at most one banner view exists at a time.
        /// </summary>
        private void RequestBanner()
        {
            if (bannerView != null)
            {
                RemoveEventBanner();
                bannerView.Destroy();
            }
            bannerView = new BannerView(adUnitIdBanner, GetSizeBanner(), AdPosition.Bottom);
            AddEventBanner();
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();

            // Load the banner with the request.
            bannerView.LoadAd(request);
        }

        /// <summary>
        /// Each call throws away the current interstitial, even a loaded one, and starts a fresh
        /// load with the current unit id.
        /// </summary>
        private void RequestInterstitial()
        {
            if (interstitial != null)
            {
                RemoveEventIntertitial();
                interstitial.Destroy();
            }
            Debug.Log("Request Interstitial");

            // Initialize an InterstitialAd.
            this.interstitial = new InterstitialAd(adUnitIdInterstitial);
            AddEventIntertitial();

            this.interstitial.LoadAd(createAdInterstitialRequest());
        }

        /// <summary>
        /// Starts a load only when none is flagged in flight; the flag is cleared by the failure,
        /// close and reward handlers.
        /// </summary>
        private void RequestRewardBasedVideo()
        {
            if (!isRequestAdVideo)
            {
                isRequestAdVideo = true;
                this.rewardBasedVideo.LoadAd(createAdRewardBasedVideoRequest(), adUnitIdVideoRewarded);
            }
        }

        private AdRequest createAdBannerRequest()
        {
            AdRequest request = new AdRequest.Builder()
                .Build();
            return request;
        }

        /// <summary>
        /// The Vungle placement extras are built, but the request returned is a plain one built
        /// without them.
        /// </summary>
        private AdRequest createAdInterstitialRequest()
        {
            GoogleMobileAds.Api.Mediation.Vungle.VungleInterstitialMediationExtras extra = new GoogleMobileAds.Api.Mediation.Vungle.VungleInterstitialMediationExtras();
            extra.SetAllPlacements(new string[]{"YOUR_VUNGLE_INTERSTITIAL_PLACEMENT_ID", "YOUR_VUNGLE_VIDEO_PLACEMENT_ID"});


            AdRequest request = new AdRequest.Builder()
                .Build();
            return request;
        }

        /// <summary>
        /// Builds the rewarded request the same way as the interstitial one: the Vungle extras
        /// object is created and the request is built separately.
        /// </summary>
        private AdRequest createAdRewardBasedVideoRequest()
        {
            GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras extra = new GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras();
            extra.SetAllPlacements(new string[] {"YOUR_VUNGLE_INTERSTITIAL_PLACEMENT_ID", "YOUR_VUNGLE_VIDEO_PLACEMENT_ID"});

            AdRequest request = new AdRequest.Builder()
                .Build();
            return request;
        }

        #endregion Request Ad Funtion

        #region Show Ad Function

        /// <summary>
        /// Shows the current banner if one exists and logs two AppsFlyer show events; calling it
        /// before any banner is built does nothing.
        /// </summary>
        public void ShowBanner()
        {
            if (bannerView != null)
            {
                bannerView.Show();
                TrackingManager.TrackAppsflyer(EventTrackingType.show_ad);
                TrackingManager.TrackAppsflyer(EventTrackingType.show_banner);
            }
        }

        /// <summary>
        /// Hides without destroying, so ShowBanner can display the same view again.
        /// </summary>
        public void HideBanner()
        {
            if (bannerView != null)
            {
                bannerView.Hide();
            }
        }

        /// <summary>
        /// When the ad is ready, records the requesting action and the reset flag before Show,
        /// since the opening, close and click handlers read them. When it is not ready, a new load
        /// starts and nothing is shown.
        /// </summary>
        public void ShowInterstitial(AdsInterstitialAction interstitialAction, bool isBtnResetGame = false)
        {
            if (interstitial.IsLoaded())
            {
                if (isBtnResetGame)
                {
                    isResetGame = true;
                }
                adsInterstitialAction = interstitialAction;
                interstitial.Show();
                TurnOffMusic();
                TrackingManager.TrackAppsflyer(EventTrackingType.show_ad);
                TrackingManager.TrackAppsflyer(EventTrackingType.show_interstitial);
            }
            else
            {
                RequestInterstitial();
                print("Interstitial is not ready yet.");
            }
        }

        /// <summary>
        /// Checks the connection first and reports a failure through EventBroadcast without
        /// touching the ad. Otherwise it shows a loaded video tagged with the action, or asks for a
        /// load and tells the player to try later.
        /// </summary>
        public void ShowRewardBasedVideo(AdsVideoAction typeAction)
        {
            if (!GameLogic.Instance.IsInternetConnection())
            {
                EventBroadcast.Instance.InternetConnectionFailed();
                return;
            }

            if (rewardBasedVideo.IsLoaded())
            {
                adsVideoAction = typeAction;
                rewardBasedVideo.Show();
                TurnOffMusic();
                TrackingManager.TrackAppsflyer(EventTrackingType.show_ad);
                TrackingManager.TrackAppsflyer(EventTrackingType.show_interstitial);
            }
            else
            {
                RequestRewardBasedVideo();
                print("Reward based video ad is not ready yet.");
                EventBroadcast.Instance.ShowInfo("No ads to show, please try later.");
            }
        }
        #endregion Show Ad Function

        #region Using for ads

        /// <summary>
        /// Mutes only music that is on: the flag records that the ad did it. On the home screen the
        /// sources are not paused, only IsBGSongOff is set.
        /// </summary>
        private void TurnOffMusic()
        {
            if (!SoundManager.Instance.IsBGSongOff)
            {
                isAdTurnOffMusic = true;
                SoundManager.Instance.IsBGSongOff = true;
                if (GameLogic.Instance.CurrentScreenView != ScreenView.Scr_Home)
                {
                    SoundManager.Instance.BGAudioSource.Pause();
                    SoundManager.Instance.BGAudioSourceWaves.Pause();
                }
            }
        }

        /// <summary>
        /// Undoes TurnOffMusic only when the ad muted the music; on the home screen the home song
        /// is started again, elsewhere the paused sources resume.
        /// </summary>
        private void TurnOnMusic()
        {
            if (isAdTurnOffMusic)
            {
                isAdTurnOffMusic = false;
                SoundManager.Instance.IsBGSongOff = false;
                if (GameLogic.Instance.CurrentScreenView == ScreenView.Scr_Home)
                {
                    SoundManager.Instance.PlaySongHomeScreen();
                }
                else
                {
                    SoundManager.Instance.BGAudioSource.UnPause();
                    SoundManager.Instance.BGAudioSourceWaves.UnPause();
                }
            }
        }

        /// <summary>
        /// Maps a mediation adapter class name to a network label by substring, checking in order
        /// and returning the first match. Example: "GADMAdapterVungleInterstitial" gives "Vungle";
        /// null gives an empty string and an unknown name is returned unchanged.
        /// </summary>
        public string GetNameAdNetwork(string data)
        {
            if (data == null)
                return string.Empty;
            if (data.Contains("GADMAdapterGoogleAdMobAds"))
            {
                return "Google";
            }
            if (data.Contains("GADMAdapterVungle"))
            {
                return "Vungle";
            }
            if (data.Contains("GADMAdapterAppLovin"))
            {
                return "Applovin";
            }
            if (data.Contains("GADMAdapterUnity"))
            {
                return "UnityAds";
            }
            if (data.Contains("GADMAdapterFacebook"))
            {
                return "Facebook";
            }
            if (data.Contains("GADMAdapterChartboost"))
            {
                return "Chartboost";
            }

            return data;
        }

        /// <summary>
        /// Returns the saved country code, or an empty string when none was stored.
        /// </summary>
        public string GetBranchCountry()
        {
            return PlayerPrefs.GetString(AD_MANAGER_BRANCH_COUNTRY, string.Empty);
        }

        /// <summary>
        /// Saves the code as given; the readers upper-case it, so "us" and "US" behave alike.
        /// </summary>
        public void SetBranchCountry( string branchCountry )
        {
            PlayerPrefs.SetString( AD_MANAGER_BRANCH_COUNTRY, branchCountry );
        }

        /// <summary>
        /// The code is upper-cased before lookup, as in GetAvgAdValue.
        /// </summary>
        public bool ShouldTrackAdValue()
        {
            var countryCode = GetBranchCountry().ToUpper();
            // Example: a stored "jp" becomes "JP" and returns true; an empty or unlisted code
            // returns false.
            return avgAdValues.ContainsKey( countryCode );
        }

        /// <summary>
        /// Returns the table value for the saved country, or 0.001 when the code is missing or
        /// unlisted. Example: "gb" yields 0.003308542, while "BR" yields 0.001.
        /// </summary>
        public float GetAvgAdValue()
        {
            var avgAdValue = 0.001f;
            var countryCode = GetBranchCountry().ToUpper();
            if (avgAdValues.ContainsKey(countryCode))
            {
                avgAdValue = avgAdValues[countryCode];
            }
            return avgAdValue;
        }

        #endregion Using for ads
    }

    #endregion AdManager
}
