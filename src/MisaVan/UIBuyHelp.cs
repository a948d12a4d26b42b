/*
 * Drives the panel for one booster: showing it as locked, unlocking it by purchase, and refilling
 * it within a game by rewarded video or purchase. Init fills the texts, PlayerPrefs key, tracking
 * names and screen names for the chosen booster, then calls HandleResetHelp. AddListener must run
 * after Init so that buttons and dispatcher events reach the handlers, and RemoveListener undoes
 * it. Opening the panel reads this booster's refill step from GameLogic to pick an offer, and the
 * success handlers advance that step, set the GameLogic count to 3 and close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MisaVan
{
    /// <summary>
    /// Serializable, so Unity shows these fields inside the component that holds an instance. The
    /// class is abstract with no abstract members, so a subclass supplies the instance and may
    /// override the virtual handlers.
    /// </summary>
    [System.Serializable]
    public abstract class UIBuyHelp
    {
        [SerializeField]
        public GameObject PanelIgnoreClick;

        [SerializeField]
        public Text TxtDesEmptyBoard;

        [SerializeField]
        public ParticleSystem ParticleBonusScore;

        [SerializeField]
        public GameObject PanelBonusGameOver;

        [SerializeField]
        public GameObject ObjectImgBooster;

        /// <summary>
        /// Whatever is assigned here in the inspector is replaced when Init calls SetupPool.
        /// </summary>
        [SerializeField]
        public PoolObject PoolBoosterImg;

        [SerializeField]
        public Transform PositionPanelScore;

        [SerializeField]
        public Text TxtTitle;

        [SerializeField]
        public Text TxtDescription;

        [SerializeField]
        public Text TxtDesBonusBooster;

        [SerializeField]
        public Text TxtDesUnlock;

        [SerializeField]
        public Text TxtUnlockNow;

        [SerializeField]
        public Text TxtCostUnlock;

        [SerializeField]
        public Text TxtWatchVideo;

        [SerializeField]
        public Text TxtNumberBoosterWatchVideo;

        [SerializeField]
        public Text TxtNumberBoosterIAP;

        [SerializeField]
        public Text TxtCostBuyMore;

        [SerializeField]
        public Button BtnLock;

        [SerializeField]
        public Button BtnPlusHelp;

        [SerializeField]
        public Text TimeUseHelp;

        [SerializeField]
        public GameObject BGTimeUseHelp;

        [SerializeField]
        public Button BtnCancelBuy;

        [SerializeField]
        public Button BtnUnlockHelpIAP;

        [SerializeField]
        public Button BtnBuyMoreAds;

        [SerializeField]
        public Button BtnBuyMoreIAP;

        [SerializeField]
        public Text TxtPointsUnlock;

        [SerializeField]
        public GameObject PanelBuyTimeUse;

        /// <summary>
        /// PlayerPrefs key for this booster's unlock state, chosen in Init. A stored value above 0
        /// means unlocked. HandleBuyBoosterIAPSuccess writes it, and HandleSetTimeHelp and
        /// HandleResetHelp read it, so Init must run before any of them.
        /// </summary>
        private string keyHelp;

        /// <summary>
        /// Set at the end of Init. Every event handler compares the incoming booster type against
        /// this value, because the dispatcher delivers every booster's events to every instance.
        /// </summary>
        private BoosterType boosterType;

        /// <summary>
        /// Tracking names for each button. Init assigns them per booster, and the tap handlers pass
        /// them to TrackingManager.
        /// </summary>
        private TapButtonName btnLockBoosterType;
        private TapButtonName btnBuyMoreType;
        private TapButtonName btnUnLockBoosterType;
        private TapButtonName btnBuyMoreIAPBoosterType;
        private TapButtonName btnBuyMoreAdsBoosterType;
        private TapButtonName btnCloseBoosterType;

        /// <summary>
        /// Screen names sent to TrackingManager when the panel opens in lock mode or in refill
        /// mode.
        /// </summary>
        private ScreenView screenLockBooster;
        private ScreenView screenRefillBooster;

        /// <summary>
        /// The two lambdas are stored so that RemoveListener can pass these same delegate
        /// instances; a newly written lambda would not match the registered one and would stay
        /// attached.
        /// </summary>
        private UnityAction showBuyMoreAction;
        private UnityAction showUnlockAction;

        [SerializeField]
        public Text TxtNoMore;

        /// <summary>
        /// Builds a new pool from ObjectImgBooster each time Init runs, replacing any earlier pool.
        /// </summary>
        void SetupPool()
        {
            PoolBoosterImg = new PoolObject(ObjectImgBooster, -1, -1);
        }

        /// <summary>
        /// Empty hook subscribed to PlusBonusBooster in AddListener. Subclasses override it to
        /// react to that event.
        /// </summary>
        public virtual void HandleBonusBoosterGameOver()
        {
        }

        /// <summary>
        /// Order matters here. The switch must set keyHelp before HandleResetHelp reads it at the
        /// end. A booster type that no case matches leaves keyHelp, the tracking names and the
        /// screens at their earlier values, which are unset on a first call.
        /// </summary>
        public void Init(BoosterType boosterType)
        {
            SetupPool();

            TxtDesEmptyBoard.text = "The board must not be empty";
            TxtUnlockNow.text = "Unlock Now!";
            TxtWatchVideo.text = "Watch Video";
            TxtNumberBoosterWatchVideo.text = "GET 3";
            TxtNumberBoosterIAP.text = "GET 3";
            TxtCostBuyMore.text = "$0.99";
            TxtNoMore.text = "You can refill this booster only once every game.";
            TxtDesBonusBooster.text = "Unused boosters will be converted to score when game is over";
            // Example: BOOSTER3 sets the title "Seagull", the price "$2.99" and the key
            // "UnlockDestroyItems". While GameLogic reports it still locked, the points label
            // reads "Unlock: 4000 points". The point costs per case are 500, 1500, 4000 and 8000.
            switch (boosterType)
            {
                case BoosterType.BOOSTER1:
                    {
                        TxtTitle.text = "Change of Wind";
                        TxtDescription.text = "Change direction of the wind.";
                        TxtDesUnlock.text = "Change direction of the wind.";
                        TxtCostUnlock.text = "$0.99";
                        keyHelp = "UnlockChangeDirection";
                        // Once GameLogic reports this booster unlocked, the points label switches
                        // to "No Booster Left" instead of a cost.
                        if (!GameLogic.Instance.IsUnlockBoosterChangeDirection)
                        {
                            TxtPointsUnlock.text = string.Format("Unlock: {0} points", 500);
                        }
                        else
                        {
                            TxtPointsUnlock.text = "No Booster Left";
                        }

                        btnLockBoosterType = TapButtonName.btn_lock_booster1;
                        btnUnLockBoosterType = TapButtonName.btn_unlock_booster1;
                        btnBuyMoreIAPBoosterType = TapButtonName.btn_buymoreIAP_booter1;
                        btnBuyMoreAdsBoosterType = TapButtonName.btn_buymoreAds_booster1;
                        btnCloseBoosterType = TapButtonName.btn_close_booster1;
                        btnBuyMoreType = TapButtonName.btn_panel_buymore_booster1;
                        screenLockBooster = ScreenView.Scr_Booster1_Lock;
                        screenRefillBooster = ScreenView.Scr_Booster1_Refill;

                        break;
                    }
                case BoosterType.BOOSTER2:
                    {
                        TxtTitle.text = "Volcano";
                        TxtDescription.text = "Swap position of the selected gems.";
                        TxtDesUnlock.text = "Swap position of the selected gems.";
                        TxtCostUnlock.text = "$1.99";
                        keyHelp = "UnlockSwitchItems";
                        if (!GameLogic.Instance.IsUnlockBoosterSwitchItems)
                        {
                            TxtPointsUnlock.text = string.Format("Unlock: {0} points", 1500);
                        }
                        else
                        {
                            TxtPointsUnlock.text = "No Booster Left";
                        }
                        btnLockBoosterType = TapButtonName.btn_lock_booster2;
                        btnUnLockBoosterType = TapButtonName.btn_unlock_booster2;
                        btnBuyMoreIAPBoosterType = TapButtonName.btn_buymoreIAP_booter2;
                        btnBuyMoreAdsBoosterType = TapButtonName.btn_buymoreAds_booster2;
                        btnCloseBoosterType = TapButtonName.btn_close_booster2;
                        btnBuyMoreType = TapButtonName.btn_panel_buymore_booster2;
                        screenLockBooster = ScreenView.Scr_Booster2_Lock;
                        screenRefillBooster = ScreenView.Scr_Booster2_Refill;

                        break;
                    }
                case BoosterType.BOOSTER3:
                    {
                        TxtTitle.text = "Seagull";
                        TxtDescription.text = "Pick one gem and remove it from the board.";
                        TxtDesUnlock.text = "Pick one gem and remove it from the board.";
                        TxtCostUnlock.text = "$2.99";
                        keyHelp = "UnlockDestroyItems";
                        if (!GameLogic.Instance.IsUnlockBoosterRemoveItem)
                        {
                            TxtPointsUnlock.text = string.Format("Unlock: {0} points", 4000);
                        }
                        else
                        {
                            TxtPointsUnlock.text = "No Booster Left";
                        }
                        btnLockBoosterType = TapButtonName.btn_lock_booster3;
                        btnUnLockBoosterType = TapButtonName.btn_unlock_booster3;
                        btnBuyMoreIAPBoosterType = TapButtonName.btn_buymoreIAP_booter3;
                        btnBuyMoreAdsBoosterType = TapButtonName.btn_buymoreAds_booster3;
                        btnCloseBoosterType = TapButtonName.btn_close_booster3;
                        btnBuyMoreType = TapButtonName.btn_panel_buymore_booster3;
                        screenLockBooster = ScreenView.Scr_Booster3_Lock;
                        screenRefillBooster = ScreenView.Scr_Booster3_Refill;
                        break;
                    }
                case BoosterType.BOOSTER4:
                    {
                        TxtTitle.text = "Magic Star";
                        TxtDescription.text = "Turn the selected gem and 3 gems of the same color to Magic Star gems.";
                        TxtDesUnlock.text = "Turn the selected gem and 3 gems of the same color to Magic Star gems.";
                        TxtCostUnlock.text = "$3.99";
                        keyHelp = "UnlockRainbow";
                        if (!GameLogic.Instance.IsUnlockBoosterRainbow)
                        {
                            TxtPointsUnlock.text = string.Format("Unlock: {0} points", 8000);
                        }
                        else
                        {
                            TxtPointsUnlock.text = "No Booster Left";
                        }
                        btnLockBoosterType = TapButtonName.btn_lock_booster4;
                        btnUnLockBoosterType = TapButtonName.btn_unlock_booster4;
                        btnBuyMoreIAPBoosterType = TapButtonName.btn_buymoreIAP_booter4;
                        btnBuyMoreAdsBoosterType = TapButtonName.btn_buymoreAds_booster4;
                        btnCloseBoosterType = TapButtonName.btn_close_booster4;
                        btnBuyMoreType = TapButtonName.btn_panel_buymore_booster4;
                        screenLockBooster = ScreenView.Scr_Booster4_Lock;
                        screenRefillBooster = ScreenView.Scr_Booster4_Refill;
                        break;
                    }
            }

            // Stored only after the switch, which reads the parameter; the field drives the event
            // filters and the panel logic from here on.
            this.boosterType = boosterType;

            // Puts the lock button or the counter background on screen according to the stored
            // unlock key.
            HandleResetHelp();
        }

        // Set lang nghe su kien
        public virtual void AddListener()
        {
            // The plus button opens the panel in refill mode (true) and the lock button opens it
            // in unlock mode (false); both go through HandleShowPaneBuyHelp.
            showBuyMoreAction = () =>
            {
                this.HandleShowPaneBuyHelp(true);
            };
            BtnPlusHelp.onClick.AddListener(showBuyMoreAction);

            showUnlockAction = () =>
            {
                this.HandleShowPaneBuyHelp(false);
            };
            BtnLock.onClick.AddListener(showUnlockAction);

            // Method groups on the same target compare equal, so the matching RemoveListener calls
            // detach these handlers.
            BtnCancelBuy.onClick.AddListener(this.HandleCancelBuyHelp);
            BtnUnlockHelpIAP.onClick.AddListener(this.HandleUnlockHelp);
            BtnBuyMoreAds.onClick.AddListener(this.HandleBuyMoreHelpAds);
            BtnBuyMoreIAP.onClick.AddListener(this.HandleBuyMoreHelpIAP);


            // These dispatcher subscriptions are shared by all booster instances;
            // HandleBuyBoosterIAPSuccess and HandleBuyMoreBoosterSuccess ignore events for other
            // boosters.
            EventDispatcher.AddListener(EventID.ResetGame, HandleResetHelp);
            EventDispatcher.AddListener<BoosterType>(EventID.UnlockBooster, HandleBuyBoosterIAPSuccess);
            EventDispatcher.AddListener<BoosterType, TypeBuyBooster>(EventID.BuyMoreBooster, HandleBuyMoreBoosterSuccess);
            EventDispatcher.AddListener(EventID.PlusBonusBooster, HandleBonusBoosterGameOver);
        }

        // Huy bo lang nghe su kien
        public virtual void RemoveListener()
        {
            // These delegates are null if AddListener never ran, so the lambda removals are
            // skipped in that case.
            if (showBuyMoreAction != null)
            {
                BtnPlusHelp.onClick.RemoveListener(showBuyMoreAction);
            }

            if (showUnlockAction != null)
            {
                BtnLock.onClick.RemoveListener(showUnlockAction);
            }

            BtnCancelBuy.onClick.RemoveListener(this.HandleCancelBuyHelp);
            BtnUnlockHelpIAP.onClick.RemoveListener(this.HandleUnlockHelp);
            BtnBuyMoreAds.onClick.RemoveListener(this.HandleBuyMoreHelpAds);
            BtnBuyMoreIAP.onClick.RemoveListener(this.HandleBuyMoreHelpIAP);

            EventDispatcher.RemoveListener(EventID.ResetGame, HandleResetHelp);
            EventDispatcher.RemoveListener<BoosterType>(EventID.UnlockBooster, HandleBuyBoosterIAPSuccess);
            EventDispatcher.RemoveListener<BoosterType, TypeBuyBooster>(EventID.BuyMoreBooster, HandleBuyMoreBoosterSuccess);
            EventDispatcher.RemoveListener(EventID.PlusBonusBooster, HandleBonusBoosterGameOver);
        }

        /// <summary>
        /// Sends tracking for the mode, restores the description, then chooses which buttons are
        /// visible before showing the panel and passing false to SetBlockInitCanClick. The cancel
        /// and success handlers later pass true.
        /// </summary>
        public virtual void HandleShowPaneBuyHelp(bool isBuyMore)
        {
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);

            if (isBuyMore)
            {
                TrackingManager.TrackingTapButton(btnBuyMoreType);
                TrackingManager.TrackingScreenView(screenRefillBooster);
            }
            else
            {
                TrackingManager.TrackingTapButton(btnLockBoosterType);
                TrackingManager.TrackingScreenView(screenLockBooster);
            }

            // The description is reset on every opening because the WATCH_VIDEO branch below
            // replaces it with the reset notice; without this, an unlock view opened later would
            // keep that notice.
            switch (boosterType)
            {
                case BoosterType.BOOSTER1:
                    {
                        TxtDesUnlock.text = "Change direction of the wind.";
                        break;
                    }
                case BoosterType.BOOSTER2:
                    {
                        TxtDesUnlock.text = "Swap position of the selected gems.";
                        break;
                    }
                case BoosterType.BOOSTER3:
                    {
                        TxtDesUnlock.text = "Pick one gem and remove it from the board.";
                        break;
                    }
                case BoosterType.BOOSTER4:
                    {
                        TxtDesUnlock.text = "Turn the selected gem and 3 gems of the same color to Magic Star gems.";
                        break;
                    }
            }

            if (isBuyMore)
            {
                // Stays NONE if the booster type matches no case, which offers the ad refill.
                var currentStep = StepBuyMoreBooster.NONE;
                switch (boosterType)
                {
                    case BoosterType.BOOSTER1:
                        {
                            currentStep = GameLogic.Instance.StepBuyMoreBooster1;
                            break;
                        }
                    case BoosterType.BOOSTER2:
                        {
                            currentStep = GameLogic.Instance.StepBuyMoreBooster2;
                            break;
                        }
                    case BoosterType.BOOSTER3:
                        {
                            currentStep = GameLogic.Instance.StepBuyMoreBooster3;
                            break;
                        }
                    case BoosterType.BOOSTER4:
                        {
                            currentStep = GameLogic.Instance.StepBuyMoreBooster4;
                            break;
                        }
                }

                // The offer follows the refill step: NONE shows only the video button; WATCH_VIDEO
                // shows only the purchase button with the current-game notice; IAP shows only the
                // "no more" text. Example: after a video refill, HandleBuyMoreBoosterSuccess
                // stores WATCH_VIDEO, so the next refill view offers only the purchase.
                switch (currentStep)
                {
                    case StepBuyMoreBooster.NONE:
                        {
                            TxtNoMore.gameObject.SetActive(false);
                            BtnBuyMoreAds.gameObject.SetActive(true);
                            BtnBuyMoreIAP.gameObject.SetActive(false);
                            break;
                        }
                    case StepBuyMoreBooster.WATCH_VIDEO:
                        {
                            TxtNoMore.gameObject.SetActive(false);
                            BtnBuyMoreAds.gameObject.SetActive(false);
                            BtnBuyMoreIAP.gameObject.SetActive(true);
                            TxtDesUnlock.text = "Your purchased items only available in this current game and will be reset if you start a new one.";
                            break;
                        }
                    case StepBuyMoreBooster.IAP:
                        {
                            TxtNoMore.gameObject.SetActive(true);
                            BtnBuyMoreAds.gameObject.SetActive(false);
                            BtnBuyMoreIAP.gameObject.SetActive(false);
                            break;
                        }
                }

                // The unlock purchase button appears only in lock mode, never next to the refill
                // offers.
                BtnUnlockHelpIAP.gameObject.SetActive(false);
            }
            else
            {
                TxtNoMore.gameObject.SetActive(false);
                BtnBuyMoreAds.gameObject.SetActive(false);
                BtnBuyMoreIAP.gameObject.SetActive(false);
                BtnUnlockHelpIAP.gameObject.SetActive(true);
            }

            // Shown only after all visibility is set, so the panel never appears with stale
            // buttons.
            PanelBuyTimeUse.SetActive(true);
            EventBroadcast.Instance.SetBlockInitCanClick(false);
        }

        /// <summary>
        /// Closes without buying. It passes true to SetBlockInitCanClick again and sets the current
        /// screen back to gameplay: CLASSIC mode gives Scr_GamePlay_Classic, and any other mode
        /// gives Scr_GamePlay_Advanced.
        /// </summary>
        public virtual void HandleCancelBuyHelp()
        {
            PanelBuyTimeUse.SetActive(false);
            EventBroadcast.Instance.SetBlockInitCanClick(true);
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
            TrackingManager.TrackingTapButton(btnCloseBoosterType);
        }

        /// <summary>
        /// Only starts the unlock purchase and leaves the panel open. The panel is closed by
        /// HandleBuyBoosterIAPSuccess when an UnlockBooster event for this booster arrives.
        /// </summary>
        public virtual void HandleUnlockHelp()
        {
            TrackingManager.TrackingTapButton(btnUnLockBoosterType);
            IAPManager.Instance.BuyBooster(boosterType);
        }

        /// <summary>
        /// Starts a refill purchase and leaves the panel open. HandleBuyMoreBoosterSuccess handles
        /// the BuyMoreBooster event for this booster.
        /// </summary>
        public virtual void HandleBuyMoreHelpIAP()
        {
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);
            IAPManager.Instance.BuyMoreBooster(boosterType);
            TrackingManager.TrackingTapButton(btnBuyMoreIAPBoosterType);
        }

        /// <summary>
        /// Maps the booster to its own ad action so the reward can be told apart. Both offer events
        /// and the tap are tracked right after the ad is requested, with no check of whether it
        /// played.
        /// </summary>
        public virtual void HandleBuyMoreHelpAds()
        {
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);
            switch (this.boosterType)
            {
                case BoosterType.BOOSTER1:
                    AdManager.Instance.ShowRewardBasedVideo(AdsVideoAction.BUYMORE_BOOSTER1);
                    break;

                case BoosterType.BOOSTER2:
                    AdManager.Instance.ShowRewardBasedVideo(AdsVideoAction.BUYMORE_BOOSTER2);
                    break;

                case BoosterType.BOOSTER3:
                    AdManager.Instance.ShowRewardBasedVideo(AdsVideoAction.BUYMORE_BOOSTER3);
                    break;

                case BoosterType.BOOSTER4:
                    AdManager.Instance.ShowRewardBasedVideo(AdsVideoAction.BUYMORE_BOOSTER4);
                    break;
            }
            TrackingManager.TrackingGameEvent(EventTrackingType.REWARDED_AD_OFFER, ParameterTrackingName.OFFER_ID, btnBuyMoreAdsBoosterType.ToString());
            TrackingManager.TrackingTapButton(btnBuyMoreAdsBoosterType);
            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER, ParameterTrackingName.OFFER_ID, btnBuyMoreAdsBoosterType.ToString(), ParameterTrackingName.AD_TYPE, AdsType.VIDEO_REWARDED.ToString());
        }

        /// <summary>
        /// Runs for every UnlockBooster event and acts only when it names this booster. It closes
        /// the panel, passes true to SetBlockInitCanClick again, returns to the gameplay screen and
        /// shows the counter in place of the lock and plus buttons.
        /// </summary>
        public virtual void HandleBuyBoosterIAPSuccess(BoosterType boosterType)
        {
            if (boosterType == this.boosterType)
            {
                SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxIAPSuccess);
                BGTimeUseHelp.SetActive(true);
                BtnPlusHelp.gameObject.SetActive(false);
                BtnLock.gameObject.SetActive(false);
                PanelBuyTimeUse.SetActive(false);
                GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
                EventBroadcast.Instance.SetBlockInitCanClick(true);
                // Stored in PlayerPrefs, so HandleResetHelp keeps the booster unlocked on later
                // game resets and on later Init calls.
                PlayerPrefs.SetInt(keyHelp, 1);
                // Unlocking assigns a count of 3 to the booster's GameLogic field, replacing any
                // count it had before.
                switch (boosterType)
                {
                    case BoosterType.BOOSTER1:
                        GameLogic.Instance.TimeHelpChangeDirection = 3;
                        break;

                    case BoosterType.BOOSTER2:
                        GameLogic.Instance.TimeHelpSwitchItems = 3;
                        break;

                    case BoosterType.BOOSTER3:
                        GameLogic.Instance.TimeHelpRemoveItem = 3;
                        break;

                    case BoosterType.BOOSTER4:
                        GameLogic.Instance.TimeHelpRainbow = 3;
                        break;
                }
                // The tracked amount of 3 matches the count set above, and the flow is recorded as
                // Earn.
                var param = new Dictionary<string, object>();
                param[ParameterTrackingName.FLOW] = ResourcesAction.Earn.ToString();
                param[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.BOOSTER.ToString();
                param[ParameterTrackingName.ITEM_NAME] = boosterType.ToString();
                param[ParameterTrackingName.AMOUNT] = 3;
                param[ParameterTrackingName.MODE] = GameLogic.Instance.CurrentGameMode.ToString();
                TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, param);

                // Same text Init shows for an unlocked booster, so the label stays the same if the
                // panel is built again.
                TxtPointsUnlock.text = "No Booster Left";
            }
        }
        /// <summary>
        /// Acts only for this booster. Any refill type other than WATCH_VIDEO_ADS is stored as the
        /// IAP step, which ends refills in HandleShowPaneBuyHelp. The count is set to 3, not
        /// increased by 3, and the same 3 is tracked as the earned amount.
        /// </summary>
        public void HandleBuyMoreBoosterSuccess(BoosterType boosterType, TypeBuyBooster typeBuy)
        {
            if (boosterType == this.boosterType)
            {
                BGTimeUseHelp.SetActive(true);
                BtnPlusHelp.gameObject.SetActive(false);
                BtnLock.gameObject.SetActive(false);
                PanelBuyTimeUse.SetActive(false);
                GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
                EventBroadcast.Instance.SetBlockInitCanClick(true);
                var totalAdd = 0;
                switch (boosterType)
                {
                    case BoosterType.BOOSTER1:
                        {
                            // A video refill moves the step to WATCH_VIDEO, where the IAP refill is
                            // offered next. A bought refill moves it to IAP, where nothing more is
                            // offered.
                            GameLogic.Instance.StepBuyMoreBooster1 = typeBuy == TypeBuyBooster.WATCH_VIDEO_ADS ? StepBuyMoreBooster.WATCH_VIDEO : StepBuyMoreBooster.IAP;
                            totalAdd = 3;
                            GameLogic.Instance.TimeHelpChangeDirection = totalAdd;
                            break;
                        }
                    case BoosterType.BOOSTER2:
                        {
                            GameLogic.Instance.StepBuyMoreBooster2 = typeBuy == TypeBuyBooster.WATCH_VIDEO_ADS ? StepBuyMoreBooster.WATCH_VIDEO : StepBuyMoreBooster.IAP;
                            totalAdd = 3;
                            GameLogic.Instance.TimeHelpSwitchItems = totalAdd;
                            break;
                        }
                    case BoosterType.BOOSTER3:
                        {
                            GameLogic.Instance.StepBuyMoreBooster3 = typeBuy == TypeBuyBooster.WATCH_VIDEO_ADS ? StepBuyMoreBooster.WATCH_VIDEO : StepBuyMoreBooster.IAP;
                            totalAdd = 3;
                            GameLogic.Instance.TimeHelpRemoveItem = totalAdd;
                            break;
                        }
                    case BoosterType.BOOSTER4:
                        {
                            GameLogic.Instance.StepBuyMoreBooster4 = typeBuy == TypeBuyBooster.WATCH_VIDEO_ADS ? StepBuyMoreBooster.WATCH_VIDEO : StepBuyMoreBooster.IAP;
                            totalAdd = 3;
                            GameLogic.Instance.TimeHelpRainbow = totalAdd;
                            break;
                        }
                }

                var param = new Dictionary<string, object>();
                param[ParameterTrackingName.FLOW] = ResourcesAction.Earn.ToString();
                param[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.BOOSTER.ToString();
                param[ParameterTrackingName.ITEM_NAME] = boosterType.ToString();
                param[ParameterTrackingName.AMOUNT] = totalAdd;
                param[ParameterTrackingName.MODE] = GameLogic.Instance.CurrentGameMode.ToString();
                TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, param);
            }
        }

        /// <summary>
        /// Shows the remaining count. It does nothing while the booster is locked;
        /// PlayerPrefs.GetInt returns 0 for a missing key, so a never-unlocked key counts as
        /// locked. A count of 0 or below shows the plus button and hides the counter background,
        /// and a positive count such as 2 hides the plus button and shows "2".
        /// </summary>
        public void HandleSetTimeHelp(int timeHelp)
        {
            if (PlayerPrefs.GetInt(keyHelp) <= 0)
            {
                return;
            }

            if (timeHelp <= 0)
            {
                BtnPlusHelp.gameObject.SetActive(true);
                BGTimeUseHelp.SetActive(false);
            }
            else
            {
                BtnPlusHelp.gameObject.SetActive(false);
                TimeUseHelp.text = timeHelp.ToString();
            }
        }

        /// <summary>
        /// Runs at the end of Init and on every ResetGame event. It hides the plus button and the
        /// panel, then shows the counter background if the key is unlocked and the lock button if
        /// not. The refill steps kept on GameLogic are not touched here.
        /// </summary>
        public void HandleResetHelp()
        {
            BtnPlusHelp.gameObject.SetActive(false);
            PanelBuyTimeUse.SetActive(false);
            if (PlayerPrefs.GetInt(keyHelp) > 0)
            {
                BGTimeUseHelp.SetActive(true);
                BtnLock.gameObject.SetActive(false);
            }
            else
            {
                BGTimeUseHelp.SetActive(false);
                BtnLock.gameObject.SetActive(true);
            }
        }
    }
}
