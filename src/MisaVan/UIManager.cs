/*
 * Owns every UI section of the game and ties them together. Start initialises the sections,
 * AddListener and RemoveListener wire and unwire their listeners plus this class's own handlers,
 * and Update forwards each frame to the game-over and gameplay UIs. Leaving gameplay happens in
 * two steps: a return-home tap saves, sets flags and starts the GAMEPLAY_TO_HOME zoom, and the
 * actual switch back happens in HandleBtnRetunHome_Click when EventID.ZoomInOutEnd arrives with
 * that direction. The Escape key goes to HandleBtnBackAndroid_Click, which closes the top overlay
 * or dispatches on GameLogic's current screen view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    public class UIManager : IEventListener
    {
        public UIGameCenter UIGameCenter;
        public UIGuide UIGuide;
        public UISetting UISetting;
        public UIRateForUs UIRateForUs;
        public UINotification UINotification;
        public UIHelpChangeDirection UIHelpChangeDirection;
        public UIHelpSwitchItems UIHelpSwithItems;
        public UIHelpRemoveItem UIHelpRemoveItem;
        public UIHelpRainbow UIHelpRainbow;
        public UIBuyUndo UIBuyUndo;
        public UIShowContentScore UIShowContentScore;
        public UIHome UIHome;
        public UIGameOver UIGameOver;
        public UIGamePlay UIGamePlay;
        public UIUnlockBoosterByScore UIUnlockBoosterByScore;

        /// <summary>
        /// Holds the interstitial slot used by the last return-home tap; both return-home handlers
        /// set it.
        /// </summary>
        private AdsInterstitialAction currentAdsAction;

        #region MonoBehavior
        public override void Start()
        {
            base.Start();

            Singleton<SoundManager>.Instance.PlaySongHomeScreen();

            UIGamePlay.Init();
            UIHelpChangeDirection.Init();
            UIHelpRainbow.Init();
            UIHelpSwithItems.Init();
            UIHelpRemoveItem.Init();
            // UIHome.Init reads PlayerPrefs and may show the story video or unlock animation as
            // soon as Start runs.
            UIHome.Init();
            UIBuyUndo.Init();
            UINotification.Init();
            UIRateForUs.Init();
            UISetting.Init();
            UIGameOver.Init();
            UIUnlockBoosterByScore.Init();
        }

        public override void AddListener()
        {
            // Each section registered here must also be unregistered in RemoveListener below, so
            // that no handler is attached twice or left attached after teardown.
            UIShowContentScore.AddListener();
            UIRateForUs.AddListener();
            UIHome.AddListener();
            UISetting.AddListener();
            UINotification.AddListener();
            UIHelpChangeDirection.AddListener();
            UIHelpSwithItems.AddListener();
            UIHelpRemoveItem.AddListener();
            UIHelpRainbow.AddListener();
            UIGameOver.AddListener();
            UIGamePlay.AddListener();
            // The home play buttons go to this class's handlers, which set the scene type before
            // delegating to UIHome.
            UIGamePlay.BtnReturnHome.onClick.AddListener(HandleBtnRetunHomeFromGamePlay_Click);
            UIHome.BtnPlayClassic.onClick.AddListener(HandleBtnPlayClassic_Click);
            UIHome.BtnPlayAdventure.onClick.AddListener(HandleBtnPlayAdventure_Click);
            UIGameOver.BtnHome.onClick.AddListener(HandleBtnRetunHomeFromGameOver_Click);
            UIBuyUndo.AddListener();
            UIUnlockBoosterByScore.AddListener();

            EventDispatcher.AddListener<bool>(EventID.DisableUIInteract, HandleDisableInteractUI);
            // UIHome also listens to ZoomInOutEnd but acts only on HOME_TO_GAMEPLAY, while this
            // handler acts only on GAMEPLAY_TO_HOME, so each direction has one owner.
            EventDispatcher.AddListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleBtnRetunHome_Click);
        }

        public override void RemoveListener()
        {
            UIShowContentScore.RemoveListener();
            UIRateForUs.RemoveListener();
            UIHome.RemoveListener();
            UISetting.RemoveListener();
            UINotification.RemoveListener();
            UIHelpChangeDirection.RemoveListener();
            UIHelpSwithItems.RemoveListener();
            UIHelpRemoveItem.RemoveListener();
            UIHelpRainbow.RemoveListener();
            UIGameOver.RemoveListener();
            UIGamePlay.RemoveListener();
            UIGamePlay.BtnReturnHome.onClick.RemoveListener(HandleBtnRetunHomeFromGamePlay_Click);
            UIHome.BtnPlayClassic.onClick.RemoveListener(HandleBtnPlayClassic_Click);
            UIHome.BtnPlayAdventure.onClick.RemoveListener(HandleBtnPlayAdventure_Click);
            UIGameOver.BtnHome.onClick.RemoveListener(HandleBtnRetunHomeFromGameOver_Click);
            UIBuyUndo.RemoveListener();
            UIUnlockBoosterByScore.RemoveListener();

            EventDispatcher.RemoveListener<bool>(EventID.DisableUIInteract, HandleDisableInteractUI);
            EventDispatcher.RemoveListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleBtnRetunHome_Click);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Turns the gameplay, booster, home and game-over buttons on or off.
        /// </summary>
        public void HandleDisableInteractUI(bool isEnabled)
        {
            // Only the Button components are toggled, so the buttons stay visible but ignore
            // clicks. The lock buttons of all four boosters are toggled along with their main
            // buttons.
            UIGamePlay.BtnGuide.enabled = isEnabled;
            UIGamePlay.BtnPauseGame.enabled = isEnabled;

            UIHelpChangeDirection.BtnChangeDirection.enabled = isEnabled;
            UIHelpRemoveItem.BtnDestroyItem.enabled = isEnabled;
            UIHelpSwithItems.BtnSwitchItems.enabled = isEnabled;
            UIHelpRainbow.BtnHelpRainbow.enabled = isEnabled;
            UIHelpChangeDirection.BtnLock.enabled = isEnabled;
            UIHelpRemoveItem.BtnLock.enabled = isEnabled;
            UIHelpSwithItems.BtnLock.enabled = isEnabled;
            UIHelpRainbow.BtnLock.enabled = isEnabled;

            UIHome.BtnPlayClassic.enabled = isEnabled;
            UIHome.BtnPlayAdventure.enabled = isEnabled;
            UIHome.BtnShowLeaderboard.enabled = isEnabled;
            UISetting.BtnSetting.enabled = isEnabled;

            UIGameOver.BtnHome.enabled = isEnabled;
            UIGameOver.BtnPlayAgain.enabled = isEnabled;
            UIGameOver.BtnOneMoreChance.enabled = isEnabled;
        }
        #endregion

        #region Handle Event
        public void HandleBtnRetunHomeFromGamePlay_Click()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            // Progress is saved before anything else, and then only the current mode's return-home
            // flag is set.
            GameLogic.Instance.SaveDataGameToFile();
            if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
            {
                GameLogic.Instance.IsClassicReturnHome = true;
            }
            else
            {
                GameLogic.Instance.IsAdvancedReturnHome = true;
            }
            currentAdsAction = AdsInterstitialAction.GAMEPLAY_RETURN_HOME;
            // The interstitial and the zoom start on the same tap; map removal and panel changes
            // wait for the zoom to end.
            Singleton<AdManager>.Instance.ShowInterstitial(currentAdsAction, false);
            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.GAMEPLAY_TO_HOME);

            TrackingManager.TrackingTapButton(TapButtonName.btn_gameplay_return_home);
            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_gameplay_return_home.ToString(), ParameterTrackingName.AD_TYPE, AdsType.INTERSTITIAL.ToString());
        }

        public void HandleBtnRetunHomeFromGameOver_Click()
        {
            GameLogic.Instance.IsOneMoreChanceDone = false;
            currentAdsAction = AdsInterstitialAction.GAMEOVER_RETURN_HOME;
            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.GAMEPLAY_TO_HOME);

            // TimePlayRating counts returns home from the game-over screen; a stored 4 becomes 5.
            int count = PlayerPrefs.GetInt("TimePlayRating");
            PlayerPrefs.SetInt("TimePlayRating", count + 1);

            TrackingManager.TrackingTapButton(TapButtonName.btn_close_gameover);
            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_close_gameover.ToString(), ParameterTrackingName.AD_TYPE, AdsType.INTERSTITIAL.ToString());
        }

        public void HandleBtnRetunHome_Click(ZoomInOutScreen screen)
        {
            if (screen == ZoomInOutScreen.GAMEPLAY_TO_HOME)
            {
                Singleton<SceneHandle>.Instance.SetSceneType(SCENE_TYPE.HOME);

                // ReturnHome re-runs UIHome.Init, refreshing the high score and the Advanced Mode
                // lock state.
                UIHome.ReturnHome();
                UIGamePlay.BtnUndo.gameObject.SetActive(false);

                UIGameOver.PanelGameOver.SetActive(false);
                UIGamePlay.PanelGamePause.SetActive(false);

                // The map is removed only once the zoom back home has finished and the home screen
                // has been restored.
                GameLogic.Instance.RemoveMap();
            }
        }

        public void HandleBtnPlayClassic_Click()
        {
            // The scene type is switched to GAMEPLAY before UIHome sets up the mode and starts the
            // zoom.
            Singleton<SceneHandle>.Instance.SetSceneType(SCENE_TYPE.GAMEPLAY);
            UIHome.HandleBtnPlayClassic_Click();
        }

        public void HandleBtnPlayAdventure_Click()
        {
            Singleton<SceneHandle>.Instance.SetSceneType(SCENE_TYPE.GAMEPLAY);
            // This is set to GAMEPLAY even when Advanced Mode is still locked and UIHome only
            // opens the lock panel.
            UIHome.HandleBtnPlayAdventure_Click();
        }

        private void Update()
        {
            // The game-over and gameplay sections get their per-frame updates from here.
            UIGameOver.UpdateGameOver();
            UIGamePlay.UpdateGamePlay();
            // The Android back key reaches the game as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                HandleBtnBackAndroid_Click();
            }
        }

        private void HandleBtnBackAndroid_Click()
        {
            Debug.Log("Current Screen:  " + GameLogic.Instance.CurrentScreenView);
            // Overlay panels are checked first, in this order. The first open one is closed and
            // the method returns, so one press closes only one overlay.
            if (UIGamePlay.PanelConnection.activeInHierarchy)
            {
                UIGamePlay.PanelConnection.SetActive(false);
                return;
            }
            if (UIGamePlay.PanelShowInfo.activeInHierarchy)
            {
                UIGamePlay.PanelShowInfo.SetActive(false);
                return;
            }
            if (UIHome.PanelLockAdvancedMode.activeInHierarchy)
            {
                UIHome.PanelLockAdvancedMode.SetActive(false);
                return;
            }
            // Otherwise the action depends on GameLogic's current screen view; in views not listed
            // here the back key does nothing.
            switch (GameLogic.Instance.CurrentScreenView)
            {
                case ScreenView.Scr_Rating:
                    UIGamePlay.PanelCantBack.SetActive(true);
                    break;
                case ScreenView.Scr_GameOver_Classic:
                case ScreenView.Scr_GameOver_Advanced:
                    // Back from game over works only once the Home button is visible; before that,
                    // the can't-back panel is shown instead.
                    if (!UIGameOver.BtnHome.gameObject.activeInHierarchy)
                    {
                        UIGamePlay.PanelCantBack.SetActive(true);
                    }
                    else
                    {
                        HandleBtnRetunHomeFromGameOver_Click();
                    }
                    break;
                case ScreenView.Scr_Leaderboard_Classic:
                case ScreenView.Scr_Leaderboard_Advance:
                case ScreenView.Scr_Achievements:
                    UIGameCenter.HandleCloseLeaderboard();
                    break;
                case ScreenView.Scr_HomeSetting:
                    UISetting.HandleBtnX_Click();
                    break;
                case ScreenView.Scr_GamePause:
                    UIGamePlay.HandleBtnContinueGameClick();
                    break;
                case ScreenView.Scr_Guide:
                    UIGuide.HandleCloseGuide();
                    break;
                case ScreenView.Scr_Notification:
                    UINotification.HandleBtnDontAllowClick();
                    break;
                // For each booster, the Lock and Refill views cancel the purchase dialog, while
                // the UnLock view goes through the same handler as that booster's X button.
                case ScreenView.Scr_Booster1_Lock:
                case ScreenView.Scr_Booster1_Refill:
                    UIHelpChangeDirection.HandleCancelBuyHelp();
                    break;
                case ScreenView.Scr_Booster1_UnLock:
                    UIHelpChangeDirection.HandleBtnX_Click();
                    break;
                case ScreenView.Scr_Booster2_Lock:
                case ScreenView.Scr_Booster2_Refill:
                    UIHelpSwithItems.HandleCancelBuyHelp();
                    break;
                case ScreenView.Scr_Booster2_UnLock:
                    // Once the cancel reaches UIHelpSwithItems.HandleCancelHelp, the screen view
                    // is reset to gameplay, so a further back press shows the quit warning.
                    UIHelpSwithItems.HandleBtnX_Click();
                    break;
                case ScreenView.Scr_Booster3_Lock:
                case ScreenView.Scr_Booster3_Refill:
                    UIHelpRemoveItem.HandleCancelBuyHelp();
                    break;
                case ScreenView.Scr_Booster3_UnLock:
                    UIHelpRemoveItem.HandleBtnX_Click();
                    break;
                case ScreenView.Scr_Booster4_Lock:
                case ScreenView.Scr_Booster4_Refill:
                    UIHelpRainbow.HandleCancelBuyHelp();
                    break;
                case ScreenView.Scr_Booster4_UnLock:
                    UIHelpRainbow.HandleBtnX_Click();
                    break;
                // Home and both gameplay views share the same quit warning.
                case ScreenView.Scr_Home:
                    UIGamePlay.HandleShowWarningQuitGame();
                    break;
                case ScreenView.Scr_GamePlay_Classic:
                case ScreenView.Scr_GamePlay_Advanced:
                    UIGamePlay.HandleShowWarningQuitGame();
                    break;
            }
        }

        #endregion


    }
}
