/*
 * Runs the home screen. Init reads PlayerPrefs flags to decide whether the story video, the
 * Advanced Mode unlock animation and the lock button show, and it fills in the highest classic
 * score. The play handlers set up a mode in GameLogic, start the HOME_TO_GAMEPLAY zoom and record
 * one-time tracking events. The home panel is swapped for gameplay only when that zoom ends, in
 * HandleChangeScreen. Advanced Mode unlocks once the stored unlock score reaches 100, and
 * ReturnHome re-runs Init so this state is refreshed on every return.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace MisaVan
{
    [System.Serializable]
    public class UIHome
    {
        public Text TxtAnimationUnLockAdvanced;
        public GameObject AnimationUnlockAdvanced;
        public GameObject VideoStory;
        public Button BtnPlayClassic;
        public Button BtnPlayAdventure;
        public Button BtnLockAdvanced;
        public Button BtnShowLeaderboard;
        public UIGameCenter UILeaderboardScript;
        public Text TxtHighestScore;
        public GameObject PanelHome;
        public GameObject PanelGamePlay;
        public GameObject PanelLockAdvancedMode;
        public Button BtnXLockAdvanced;
        public Text TxtContentLockAdvance;
        /// <summary>
        /// True until any play or leaderboard button is tapped once. That first tap sends a
        /// FIRST_INTERACTION event and stores FirstTimeInteraction as 1, so later launches start
        /// with false.
        /// </summary>
        private bool isFirstTimeInteraction;
        /// <summary>
        /// Read from AdvanceFirstTimePlay in Init; when true, starting Advanced Mode sends a
        /// FIRST_ADVANCE_PLAY event.
        /// </summary>
        private bool isFirstTimePlayAdvanced;

        public void Init()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install counts as a first
            // launch here and in the flags below.
            if (PlayerPrefs.GetInt("FirstTimePlayGame") <= 0)
            {
                VideoStory.SetActive(true);
            }
            
            isFirstTimeInteraction = PlayerPrefs.GetInt("FirstTimeInteraction") > 0 ? false : true;
            isFirstTimePlayAdvanced = PlayerPrefs.GetInt("AdvanceFirstTimePlay") > 0 ? false : true;
            
            TxtHighestScore.text = PlayerPrefs.GetInt("HighestScoreClassic").ToString();
            // The unlock threshold is 100; at exactly 100 the mode already counts as unlocked.
            if (PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode") >= 100)
            {
                if (PlayerPrefs.GetInt("FirstTimeShowAnimationUnlockAdvanced") <= 0)
                {
                    TxtAnimationUnLockAdvanced.text = "<color=orange>Advanced Mode </color>unlocked!\nLet's try!";
                    AnimationUnlockAdvanced.SetActive(true);
                    // While the unlock animation shows, Play Adventure is drawn with its own
                    // canvas sort order of 15; HandleBtnPlayAdventure_Click turns the override off
                    // again.
                    BtnPlayAdventure.GetComponent<Canvas>().overrideSorting = true;
                    BtnPlayAdventure.GetComponent<Canvas>().sortingOrder = 15;
                }
                BtnLockAdvanced.gameObject.SetActive(false);          
            }
            else
            {
                BtnLockAdvanced.gameObject.SetActive(true);
            }
        }

        #region EventListener
        public void AddListener()
        {
            EventDispatcher.AddListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleChangeScreen);
            BtnShowLeaderboard.onClick.AddListener(HandleShowLeaderboard);

            BtnXLockAdvanced.onClick.AddListener(HandleCloseLockAdvanced);
            BtnLockAdvanced.onClick.AddListener(HandleOpenLockPanel);
        }

        public void RemoveListener()
        {
            EventDispatcher.RemoveListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleChangeScreen);
            BtnShowLeaderboard.onClick.RemoveListener(HandleShowLeaderboard);

            BtnXLockAdvanced.onClick.RemoveListener(HandleCloseLockAdvanced);
            BtnLockAdvanced.onClick.RemoveListener(HandleOpenLockPanel);
        }
        #endregion

        #region Handle Event
        void HandleCloseLockAdvanced()
        {
            PanelLockAdvancedMode.SetActive(false);
        }

        void HandleOpenLockPanel()
        {
            // Shows the score still needed to unlock: with 35 stored, the text reads "Get 65 more
            // score".
            TxtContentLockAdvance.text = String.Format("Get {0} more score in Classic Mode to unlock Advanced Mode!", 100 - PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode")); ;
            PanelLockAdvancedMode.SetActive(true);
        }

        void HideUIHome()
        {
            PanelHome.SetActive(false);
            PanelGamePlay.SetActive(true);
        }

        public void ReturnHome()
        {
            PanelHome.SetActive(true);
            PanelGamePlay.SetActive(false);
            // Re-running Init refreshes the high score and lock state, which may have changed
            // during play, and re-evaluates the story video and unlock animation flags.
            Init();
            TrackingManager.TrackingScreenView(ScreenView.Scr_Home);
        }

        void HandleChangeScreen(ZoomInOutScreen screen)
        {
            // Only the zoom toward gameplay is handled here; the return zoom is handled by
            // UIManager.
            if (screen == ZoomInOutScreen.HOME_TO_GAMEPLAY)
            {
                HideUIHome();
            }
        }

        public void HandleBtnPlayClassic_Click()
        {
            // The mode is set up before the zoom starts, and the home panel stays visible until
            // the zoom ends.
            GameLogic.Instance.SetupClassicMode();
            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.HOME_TO_GAMEPLAY);

            TrackingManager.TrackingTapButton(TapButtonName.btn_play_classic);
            if (isFirstTimeInteraction)
            {
                TrackingManager.TrackingGameEvent(EventTrackingType.FIRST_INTERACTION, ParameterTrackingName.CONTENT_ID, TapButtonName.btn_play_classic.ToString());
                isFirstTimeInteraction = false;
                PlayerPrefs.SetInt("FirstTimeInteraction", 1);
            }
            // Until FirstTimeGameOver is set, each classic start overwrites FirstTimePlayClassic
            // with the current local time.
            if (PlayerPrefs.GetInt("FirstTimeGameOver") <= 0)
            {
                PlayerPrefs.SetString("FirstTimePlayClassic", DateTime.Now.ToString());
            }
            TrackingManager.TrackingScreenView(ScreenView.Scr_GamePlay_Classic);
        }

        public void HandleBtnPlayAdventure_Click()
        {
            // Below 100 the tap only opens the lock panel, so a locked mode never starts from
            // here.
            if (PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode") < 100)
            {
                HandleOpenLockPanel();
                return;
            }

            // The first play after unlocking stores this flag, so Init will not show the unlock
            // animation again, and it undoes the button's sort-order override.
            if (PlayerPrefs.GetInt("FirstTimeShowAnimationUnlockAdvanced") <= 0)
            {
                PlayerPrefs.SetInt("FirstTimeShowAnimationUnlockAdvanced", 1);
                BtnPlayAdventure.GetComponent<Canvas>().overrideSorting = false;
                AnimationUnlockAdvanced.SetActive(false);
            }

            GameLogic.Instance.SetupAdventureMode();

            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.HOME_TO_GAMEPLAY);
          
            // The gameplay transition has already started. An exception below, such as
            // FirstDatePlay failing to parse, only skips the remaining tracking calls.
            try
            {
                TrackingManager.TrackingTapButton(TapButtonName.btn_play_adv);
                if (isFirstTimeInteraction)
                {
                    TrackingManager.TrackingGameEvent(EventTrackingType.FIRST_INTERACTION, ParameterTrackingName.CONTENT_ID, TapButtonName.btn_play_adv.ToString());
                    isFirstTimeInteraction = false;
                    PlayerPrefs.SetInt("FirstTimeInteraction", 1);
                }
                
                if (isFirstTimePlayAdvanced)
                {
                    DateTime firstDatePlay = DateTime.Parse(PlayerPrefs.GetString("FirstDatePlay"));
                    // Days are truncated: 2.9 days since FirstDatePlay reports 2.
                    int daysFromfirstPlayDay = (int)(DateTime.Now - firstDatePlay).TotalDays;
                    TrackingManager.TrackingGameEvent(EventTrackingType.FIRST_ADVANCE_PLAY, ParameterTrackingName.DAYS_FROM_FIRST_LAUNCH, daysFromfirstPlayDay);
                }
                TrackingManager.TrackingScreenView(ScreenView.Scr_GamePlay_Advanced);
            }
            catch (Exception)
            {
            }
        }

        public void HandleShowLeaderboard()
        {
            Singleton<GameCenterManager>.Instance.PostScore2Mode();
            Singleton<GameCenterManager>.Instance.ReportAchievement();
            UILeaderboardScript.LoadData(TabsGameCenter.LEADERBOARD_CLASSIC);

            TrackingManager.TrackingTapButton(TapButtonName.btn_show_leaderboard);
            if (isFirstTimeInteraction)
            {
                TrackingManager.TrackingGameEvent(EventTrackingType.FIRST_INTERACTION, ParameterTrackingName.CONTENT_ID, TapButtonName.btn_show_leaderboard.ToString());
                isFirstTimeInteraction = false;
                PlayerPrefs.SetInt("FirstTimeInteraction", 1);
            }
        }
        #endregion
    }
}
