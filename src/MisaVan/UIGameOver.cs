/*
 * Runs the end-of-game flow of a board game: a fading no-moves overlay, an optional rewarded-video
 * extra chance, booster bonus scoring, and the final score screen with its buttons and analytics
 * events. A GameOver event calls HandleNoMoves. UpdateGameOver advances by Time.deltaTime, so it
 * is meant to run every frame; it fades the blur and then calls ShowAnimationNoMoves, whose tween
 * chain ends in HandleGameOver. HandleGameOver either offers the extra chance, with a four-second
 * countdown before the return-home button shows, or shows the final buttons, going through
 * CheckPlusScore's booster-based delay when needed. The flags isClickCancelOMC,
 * isCheckCondictionPlusScore and GameLogic.Instance.IsOneMoreChanceDone choose between these
 * branches. Init must run before HandleNoMoves, and AddListener and RemoveListener are called as a
 * pair.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Analytics;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MisaVan
{
    /// <summary>
    /// Serializable, so an owning component can hold these scene references. The class is not a
    /// MonoBehaviour and gets no Unity callbacks, so its owner has to call Init, AddListener and
    /// UpdateGameOver itself.
    /// </summary>
    [System.Serializable]
    public class UIGameOver
    {
        public GameObject PanelNoMoves;
        public Image ImgBlur;
        public SkeletonGraphic AnimationNoSpace;

        /// <summary>
        /// Resting local position of the no-space animation, captured by Init. HandleNoMoves
        /// restores it because ShowAnimationNoMoves moves the animation 700 units up.
        /// </summary>
        Vector3 PositionInitNoMoves;
        /// <summary>
        /// HandleNoMoves sets this so UpdateGameOver raises the blur alpha. ShowAnimationNoMoves
        /// clears it, so that method runs once per no-moves event.
        /// </summary>
        bool isFadeColor;
        /// <summary>
        /// Seconds since the current fade began. ShowAnimationNoMoves sets it back to zero.
        /// </summary>
        float timeCountFade;

        public Text TxtStatusGameOver;
        public Button BtnHome;
        public Text TxtScore;
        public Text TxtHighScore;

        public GameObject PanelGameOver;

        public Text TxtYes;
        public Text TxtReplay;
        public Button BtnReturnHomeOMC;
        public Button BtnPlayAgain;
        public Button BtnOneMoreChance;
        public Button BtnShareFacebook;
        public Button BtnPanelCancelOMC;

        public GameObject PanelWatchVideo;
        public Text TxtWatchVideoOMC;
        public GameObject PanelShareFacebook;

        /// <summary>
        /// Seconds the extra-chance offer has been on screen. It counts only while isCountDownOMC
        /// is true.
        /// </summary>
        float timeCount;
        bool isCountDownOMC;

        /// <summary>
        /// Two-pass flag for the branch of HandleGameOver taken after the extra chance was used.
        /// False means CheckPlusScore has not run yet for this game over. True means the current
        /// call is the follow-up that CheckPlusScore made.
        /// </summary>
        bool isCheckCondictionPlusScore;
        /// <summary>
        /// Set when the player declines the extra chance. HandleGameOver reads it, clears it and
        /// shows the final buttons without counting another game over. While it is set, a tap on
        /// the cancel panel does not show the return-home button.
        /// </summary>
        bool isClickCancelOMC;
        private float score;

        public float Score
        {
            get
            {
                return score;
            }
            set
            {
                // The value is truncated because the tween in HandleGameOver passes in fractional
                // values. For example, 617.8 is stored and shown as 617.
                score = (int)value;
                TxtScore.text = score.ToString();
            }
        }

        /// <summary>
        /// Number of game overs, stored under NumGameOver. Init loads it and HandleGameOver raises
        /// it. HandlePlayAgain uses it to spot a retry after the first game.
        /// </summary>
        int numGameOver;

        public void Init()
        {
            // GetInt returns 0 for a missing key, so a fresh install starts counting from zero.
            numGameOver = PlayerPrefs.GetInt("NumGameOver");

            TxtWatchVideoOMC.text = "Watch a video\nto continue?";
            PositionInitNoMoves = AnimationNoSpace.transform.localPosition;
            TxtYes.text = "YES";
            TxtReplay.text = "REPLAY";
        }

        public void AddListener()
        {
            EventDispatcher.AddListener(EventID.GameOver, HandleNoMoves);
            EventDispatcher.AddListener(EventID.OneMoreChance, HandleWatchedVideoReward);
            // This event fires at the end of every zoom transition. The handler acts only on
            // GAMEOVER_TO_PLAYAGAIN.
            EventDispatcher.AddListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleGameOverPlayAgainAfterZoom);

            BtnPlayAgain.onClick.AddListener(HandlePlayAgain);
            BtnOneMoreChance.onClick.AddListener(HandleBtnOneMoreChangeClick);
            BtnShareFacebook.onClick.AddListener(HandleShareFacebook);
            BtnReturnHomeOMC.onClick.AddListener(HandleCancelOMG);
            BtnPanelCancelOMC.onClick.AddListener(HandleClickOnPanelCancelOMC);
        }

        public void RemoveListener()
        {
            EventDispatcher.RemoveListener(EventID.GameOver, HandleNoMoves);
            EventDispatcher.RemoveListener(EventID.OneMoreChance, HandleWatchedVideoReward);
            EventDispatcher.RemoveListener<ZoomInOutScreen>(EventID.ZoomInOutEnd, HandleGameOverPlayAgainAfterZoom);

            // The same method groups are passed as in AddListener, so each button registration is
            // matched and removed.
            BtnPlayAgain.onClick.RemoveListener(HandlePlayAgain);
            BtnOneMoreChance.onClick.RemoveListener(HandleBtnOneMoreChangeClick);
            BtnShareFacebook.onClick.RemoveListener(HandleShareFacebook);
            BtnReturnHomeOMC.onClick.RemoveListener(HandleCancelOMG);
            BtnPanelCancelOMC.onClick.RemoveListener(HandleClickOnPanelCancelOMC);
        }

        /// <summary>
        /// Declines the extra chance. The flag makes the HandleGameOver call reached through
        /// CheckPlusScore take its decline branch.
        /// </summary>
        public void HandleCancelOMG()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            isClickCancelOMC = true;
            // The offer's countdown ends here, so it cannot bring the button back on the final screen.
            isCountDownOMC = false;
            timeCount = 0;
            // The panel stays hidden during any booster bonus delay. HandleGameOver activates it
            // again.
            PanelGameOver.SetActive(false);
            CheckPlusScore();

            TrackingManager.TrackingTapButton(TapButtonName.btn_return_home_omc);
        }

        /// <summary>
        /// Computes the delay before the final screen from boosters that are unlocked and still
        /// have uses. Each use adds half a second, plus a base wait set by the matching booster
        /// that is checked last. For example, ChangeDirection with 3 uses and RemoveItem with 1 use
        /// gives 3 * 0.5 + 1.5 = 3.0 seconds. With no such booster the result is 0.
        /// </summary>
        private float GetTimeWaitShowGameOver()
        {
            int timeBoosterUse = 0;
            float timeWait = 0;

            if (GameLogic.Instance.IsUnlockBoosterChangeDirection && GameLogic.Instance.TimeHelpChangeDirection > 0)
            {
                // The count taken is the largest use count across the matching boosters, not their
                // sum.
                timeBoosterUse = Mathf.Max(timeBoosterUse, GameLogic.Instance.TimeHelpChangeDirection);
                timeWait = 0.5f;
            }

            if (GameLogic.Instance.IsUnlockBoosterSwitchItems && GameLogic.Instance.TimeHelpSwitchItems > 0)
            {
                timeBoosterUse = Mathf.Max(timeBoosterUse, GameLogic.Instance.TimeHelpSwitchItems);
                timeWait = 1f;
            }

            if (GameLogic.Instance.IsUnlockBoosterRemoveItem && GameLogic.Instance.TimeHelpRemoveItem > 0)
            {
                timeBoosterUse = Mathf.Max(timeBoosterUse, GameLogic.Instance.TimeHelpRemoveItem);
                timeWait = 1.5f;
            }

            if (GameLogic.Instance.IsUnlockBoosterRainbow && GameLogic.Instance.TimeHelpRainbow > 0)
            {
                timeBoosterUse = Mathf.Max(timeBoosterUse, GameLogic.Instance.TimeHelpRainbow);
                // Each match overwrites timeWait, so the last booster in this order that still has
                // uses sets the base wait.
                timeWait = 2f;
            }

            float timeDelay = timeBoosterUse * 0.5f + timeWait;
            return timeDelay;
        }

        /// <summary>
        /// Finishes a game over: it shows an interstitial ad and calls HandleGameOver. When
        /// boosters still have uses, it first asks for the bonus score and waits the time computed
        /// by GetTimeWaitShowGameOver.
        /// </summary>
        private void CheckPlusScore()
        {
            float timeDelay = GetTimeWaitShowGameOver();
            if (timeDelay > 0)
            {
                // The bonus is requested before the wait, so the high-score checks in
                // HandleGameOver see the score with the bonus added.
                Singleton<EventBroadcast>.Instance.PlusBonusScoreBooster();

                // Board and UI input stay off for the whole wait. HandleGameOver turns UI
                // interaction back on.
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
                Singleton<EventBroadcast>.Instance.EnableInteractUI(false);
                // This scale tween on the home button only acts as a timer; its completion
                // callback continues the flow. With a 3.0-second booster delay, the ad and
                // HandleGameOver follow after 4.0 seconds.
                BtnHome.transform.DOScale(Vector3.one, timeDelay + 1f).OnComplete(() =>
                {
                    Singleton<AdManager>.Instance.ShowInterstitial(AdsInterstitialAction.GAMEOVER);
                    HandleGameOver();
                });
            }
            else
            {
                Singleton<AdManager>.Instance.ShowInterstitial(AdsInterstitialAction.GAMEOVER);
                HandleGameOver();
            }
        }
        /// <summary>
        /// Raises the stored high score for the current mode when the score beats it. It also
        /// unlocks each booster whose score threshold has been reached, saving a PlayerPrefs key
        /// and setting the runtime flag. The method only unlocks boosters and never locks them
        /// again.
        /// </summary>
        private void CheckGameHighScoreAfterBonus()
        {
            switch (GameLogic.Instance.CurrentGameMode)
            {
                case GameMode.ADVENTURE:
                    if (GameLogic.Instance.Score > GameLogic.Instance.HighestScoreAdventure)
                    {
                        GameLogic.Instance.HighestScoreAdventure = GameLogic.Instance.Score;
                    }
                    break;
                case GameMode.CLASSIC:
                    if (GameLogic.Instance.Score > GameLogic.Instance.HighestScoreClassic)
                    {
                        GameLogic.Instance.HighestScoreClassic = GameLogic.Instance.Score;
                    }
                    break;
            }

            // The thresholds are checked one after another, so a single high score can unlock
            // several boosters. For example, 4200 unlocks ChangeDirection, SwitchItems and
            // RemoveItem, but not Rainbow.
            if (GameLogic.Instance.Score >= 500 && !GameLogic.Instance.IsUnlockBoosterChangeDirection)
            {
                PlayerPrefs.SetInt("UnlockChangeDirection", 1);
                GameLogic.Instance.IsUnlockBoosterChangeDirection = true;
            }
            if (GameLogic.Instance.Score >= 1500 && !GameLogic.Instance.IsUnlockBoosterSwitchItems)
            {
                PlayerPrefs.SetInt("UnlockSwitchItems", 1);
                GameLogic.Instance.IsUnlockBoosterSwitchItems = true;
            }
            if (GameLogic.Instance.Score >= 4000 && !GameLogic.Instance.IsUnlockBoosterRemoveItem)
            {
                PlayerPrefs.SetInt("UnlockDestroyItems", 1);
                GameLogic.Instance.IsUnlockBoosterRemoveItem = true;
            }
            if (GameLogic.Instance.Score >= 8000 && !GameLogic.Instance.IsUnlockBoosterRainbow)
            {
                PlayerPrefs.SetInt("UnlockRainbow", 1);
                GameLogic.Instance.IsUnlockBoosterRainbow = true;
            }

        }

        /// <summary>
        /// Starts the no-moves sequence: it highlights the board, shows the overlay with the
        /// animation reset to its start position and hidden at scale zero, and lets UpdateGameOver
        /// begin the fade.
        /// </summary>
        public void HandleNoMoves()
        {
            GameLogic.Instance.HighlightAllBoard(true);
            PanelNoMoves.SetActive(true);
            AnimationNoSpace.transform.localPosition = PositionInitNoMoves;
            AnimationNoSpace.transform.localScale = Vector3.zero;
            isFadeColor = true;
        }

        /// <summary>
        /// Plays the no-space animation once. After two seconds it slides the animation up, clears
        /// the overlay and calls HandleGameOver.
        /// </summary>
        public void ShowAnimationNoMoves()
        {
            timeCountFade = 0;
            // Clearing the flag here stops UpdateGameOver from calling this method again on later
            // frames.
            isFadeColor = false;

            // The alpha is fixed at 0.5 here, because the fade in UpdateGameOver stops updating it
            // just below that value.
            ImgBlur.color = new Color(ImgBlur.color.r, ImgBlur.color.g, ImgBlur.color.b, 0.5f);

            AnimationNoSpace.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            AnimationNoSpace.AnimationState.SetAnimation(0, "animation", false);
            // This Z-scale tween serves as a two-second wait while the animation plays. Its
            // completion callback continues the sequence.
            ImgBlur.transform.DOScaleZ(1, 2f).OnComplete(() =>
            {
                AnimationNoSpace.transform.DOLocalMoveY(PositionInitNoMoves.y + 700, 0.5f).OnComplete(() =>
                {
                    GameLogic.Instance.HighlightAllBoard(false);
                    // The blur is made transparent again before the panel is hidden, so the next
                    // fade starts from a clear image.
                    ImgBlur.color = new Color(ImgBlur.color.r, ImgBlur.color.g, ImgBlur.color.b, 0);
                    PanelNoMoves.SetActive(false);
                    HandleGameOver();
                });
            });
        }

        /// <summary>
        /// Tapping the panel during the offer countdown shows the return-home button early. After a
        /// decline this does nothing.
        /// </summary>
        public void HandleClickOnPanelCancelOMC()
        {
            if (!isClickCancelOMC)
            {
                BtnReturnHomeOMC.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// After a used extra chance, a first pass goes through CheckPlusScore, which calls this
        /// again to show the final buttons. After a decline, HandleCancelOMG goes through
        /// CheckPlusScore, which calls this once to show them.
        /// </summary>
        public void HandleGameOver()
        {
            // This runs first, so the high score and unlocks include any booster bonus. The status
            // text below then compares the score against the updated record.
            CheckGameHighScoreAfterBonus();

            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
            Singleton<EventBroadcast>.Instance.EnableInteractUI(true);

            // Decline branch: it reached here through HandleCancelOMG and CheckPlusScore. It shows
            // the final buttons and does not count another game over.
            if (isClickCancelOMC)
            {
                isClickCancelOMC = false;

                PanelWatchVideo.SetActive(false);
                BtnOneMoreChance.gameObject.SetActive(false);
                BtnReturnHomeOMC.gameObject.SetActive(false);

                BtnPlayAgain.gameObject.SetActive(true);
                BtnHome.gameObject.SetActive(true);
                PanelShareFacebook.SetActive(true);
            }
            else
            {
                // The counter is saved right away, so the advanced-unlock event further down reads
                // the new value from PlayerPrefs.
                numGameOver++;
                PlayerPrefs.SetInt("NumGameOver", numGameOver);

                if (numGameOver == 2)
                {
                    TrackingManager.TrackAppsflyer(EventTrackingType.FINISH_2ND_GAME);
                }
                else if(numGameOver == 3)
                {
                    TrackingManager.TrackAppsflyer(EventTrackingType.FINISH_3RD_GAME);
                }

                // The extra chance has already been used, so no new offer is shown.
                if (GameLogic.Instance.IsOneMoreChanceDone)
                {
                    // First pass: it sends the flow through CheckPlusScore for the bonus delay and
                    // the ad. CheckPlusScore comes back here, and the return skips the rest of
                    // this call.
                    if (!isCheckCondictionPlusScore)
                    {
                        isCheckCondictionPlusScore = true;
                        CheckPlusScore();
                        return;
                    }
                    else
                    {
                        // Second pass: the flag is reset for the next game over, the final buttons
                        // are shown, and the extra-chance game over is tracked.
                        isCheckCondictionPlusScore = false;

                        PanelWatchVideo.SetActive(false);
                        BtnOneMoreChance.gameObject.SetActive(false);
                        BtnReturnHomeOMC.gameObject.SetActive(false);

                        BtnPlayAgain.gameObject.SetActive(true);
                        BtnHome.gameObject.SetActive(true);
                        PanelShareFacebook.SetActive(true);

                        if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                        {
                            TrackingGameOver(EventTrackingType.GAMEOVER_OMC_CLSC);
                        }
                        else
                        {
                            TrackingGameOver(EventTrackingType.GAMEOVER_OMC_ADV);
                        }
                    }
                }
                else
                {
                    // The extra chance is still available: this shows the video offer and hides
                    // the final buttons until the player decides.
                    PanelWatchVideo.SetActive(true);
                    BtnOneMoreChance.gameObject.SetActive(true);
                    BtnReturnHomeOMC.gameObject.SetActive(true);

                    BtnPlayAgain.gameObject.SetActive(false);
                    BtnHome.gameObject.SetActive(false);
                    PanelShareFacebook.SetActive(false);

                    // Starts the countdown in UpdateGameOver that shows the return-home button
                    // after four seconds.
                    isCountDownOMC = true;

                    // The countdown disables this panel button when it ends, so it is turned back
                    // on for each new offer.
                    BtnPanelCancelOMC.enabled = true;

                    if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                    {
                        TrackingGameOver(EventTrackingType.GAMEOVER_CLSC);
                    }
                    else
                    {
                        TrackingGameOver(EventTrackingType.GAMEOVER_ADV);
                    }
                }
            }

            // The reminder permission is asked once, when the final screen first shows.
            if (GameLogic.Instance.IsFirstTimeShowNotification && BtnHome.gameObject.activeSelf)
            {
                // BtnHome is hidden in the offer branch, so this popup only shows with the final
                // buttons.
                Singleton<EventBroadcast>.Instance.ShowNotificationPopup();
            }

            Singleton<GameCenterManager>.Instance.PostScoreToLeaderboard();
            Singleton<GameCenterManager>.Instance.ReportAchievement();

            Singleton<SceneHandle>.Instance.SetSceneType(SCENE_TYPE.GAMEOVER);
            // The final score is captured before the tween, and the completion callback writes it
            // as text so the label ends on the exact score.
            int scoreFinal = GameLogic.Instance.Score;
            PlayerPrefs.SetInt("TotalScoreUnloclAdvancedMode", GameLogic.Instance.ScoreUnlockAdvanced);
            // Counts the shown score up from 0 to the final score over one second through the
            // Score setter.
            DOTween.To(x => Score = x, 0, GameLogic.Instance.Score, 1f).OnComplete(() =>
            {
                TxtScore.text = scoreFinal.ToString();
            });
            PanelGameOver.SetActive(true);
            // This hides the return-home button in every branch. During an offer it appears only
            // through the countdown or a tap on the cancel panel.
            BtnReturnHomeOMC.gameObject.SetActive(false);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxFullBoard);
            switch (GameLogic.Instance.CurrentGameMode)
            {
                case GameMode.ADVENTURE:
                    TxtHighScore.text = GameLogic.Instance.HighestScoreAdventure.ToString();
                    // Since CheckGameHighScoreAfterBonus has already raised the record, reaching
                    // it means a new record or a tie.
                    if (GameLogic.Instance.Score < GameLogic.Instance.HighestScoreAdventure)
                    {
                        TxtStatusGameOver.text = "Keep playing!";
                    }
                    else
                    {
                        TxtStatusGameOver.text = "Great job!";
                    }
                    break;
                case GameMode.CLASSIC:
                    TxtHighScore.text = GameLogic.Instance.HighestScoreClassic.ToString();
                    // Classic mode also shows "Keep playing!" on the first game over ever. On that
                    // game the record was just set to the score itself.
                    if (GameLogic.Instance.Score < GameLogic.Instance.HighestScoreClassic || PlayerPrefs.GetInt("FirstTimeGameOver") <= 0)
                    {
                        TxtStatusGameOver.text = "Keep playing!";
                    }
                    else
                    {
                        TxtStatusGameOver.text = "Great job!";
                    }
                    break;
            }


            // Any exception in the tracking below is swallowed, and the steps after the failing
            // one are skipped.
            try
            {
                if (PlayerPrefs.GetInt("FirstTimeGameOver") <= 0)
                {
                    // If this stored date is missing or cannot be parsed, the exception skips the
                    // flag below, so this first-game-over tracking is tried again on the next game
                    // over.
                    DateTime startGameDate = DateTime.Parse(PlayerPrefs.GetString("FirstTimePlayClassic"));
                    TimeSpan difference = DateTime.Now - startGameDate;
                    double timeSeconds = difference.TotalSeconds;

                    TrackingManager.TrackingGameEvent(EventTrackingType.FIRST_GAMEOVER, ParameterTrackingName.SCORE, GameLogic.Instance.CurrentGameMode == GameMode.ADVENTURE ? GameLogic.Instance.HighestScoreAdventure : GameLogic.Instance.HighestScoreClassic, ParameterTrackingName.DURATION, timeSeconds);
                    PlayerPrefs.SetInt("FirstTimeGameOver", 1);
                    // When FirstDatePlay is missing, the current time is used instead, so the
                    // day-one event below fires.
                    DateTime firstDate = DateTime.Parse(PlayerPrefs.GetString("FirstDatePlay", DateTime.Now.ToString()));
                    // The day-one event fires only when the stored first-play date has the same
                    // day and month as now.
                    if (firstDate.Day == DateTime.Now.Day)
                    {
                        if (firstDate.Month == DateTime.Now.Month)
                        {
                            TrackingManager.TrackAppsflyer(EventTrackingType.finish_1st_game_d1);
                        }
                    }
                }

                // Reports the advanced-mode unlock once, when ScoreUnlockAdvanced reaches 100. The
                // AdvaceUnlock key stops it from being sent again.
                if (GameLogic.Instance.ScoreUnlockAdvanced >= 100 && PlayerPrefs.GetInt("AdvaceUnlock") <= 0)
                {
                    DateTime startGameDate = DateTime.Parse(PlayerPrefs.GetString("FirstDatePlay"));
                    TimeSpan difference = DateTime.Now - startGameDate;
                    // Whole days are truncated: 2.9 days since first launch is reported as 2.
                    int numDayFromFirst = (int)difference.TotalDays;

                    // This local reads back the counter that was saved earlier in this method.
                    int numGameOver = PlayerPrefs.GetInt("NumGameOver");
                    TrackingManager.TrackingGameEvent(EventTrackingType.ADVANCE_UNLOCK, ParameterTrackingName.DAYS_FROM_FIRST_LAUNCH, numDayFromFirst, ParameterTrackingName.NUM_GAMEOVER_FROM_FIRST_LAUNCH, numGameOver);
                    PlayerPrefs.SetInt("AdvaceUnlock", 1);
                }


                if (GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
                {
                    TrackingManager.TrackingScreenView(ScreenView.Scr_GameOver_Classic);
                }
                else
                {
                    TrackingManager.TrackingScreenView(ScreenView.Scr_GameOver_Advanced);
                }
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Sends one game-over event with the play duration, score, score bucket, best-score flag
        /// and the combo counters from GameLogic, then resets those counters for the next game. If
        /// a start-time parse throws, nothing is sent and the counters keep their values.
        /// </summary>
        private void TrackingGameOver(EventTrackingType trackingType)
        {
            try
            {
                DateTime startGameDate = DateTime.Now;
                // Both advanced event types read the advanced start time. Every other type reads
                // the classic one.
                if (trackingType == EventTrackingType.GAMEOVER_ADV || trackingType == EventTrackingType.GAMEOVER_OMC_ADV)
                {
                    startGameDate = DateTime.Parse(PlayerPrefs.GetString("TIME_START_GAME_ADVANCED"));
                }
                else
                {
                    startGameDate = DateTime.Parse(PlayerPrefs.GetString("TIME_START_GAME_CLASSIC"));
                }

                TimeSpan difference = DateTime.Now - startGameDate;
                double timeSeconds = difference.TotalSeconds;

                float durationInMinutes = (float)timeSeconds / 60;
                durationInMinutes = Utilities.FloatToInt(durationInMinutes);

                int score = GameLogic.Instance.Score;
                // Integer division buckets the score by hundreds: 1234 gives 12.
                int scoreRange = score / 100;
                bool isBestScore = false;
                int highestScore = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? GameLogic.Instance.HighestScoreClassic : GameLogic.Instance.HighestScoreAdventure;
                // The record has already been updated, so a score equal to it is a new record or a
                // tie.
                if (GameLogic.Instance.Score >= highestScore)
                {
                    isBestScore = true;
                }

                Dictionary<string, object> eventOparams = new Dictionary<string, object>();
                eventOparams[ParameterTrackingName.DURATION] = timeSeconds;
                eventOparams[ParameterTrackingName.DURATION_IN_MINUTES] = durationInMinutes;
                eventOparams[ParameterTrackingName.SCORE] = score;
                eventOparams[ParameterTrackingName.SCORE_RANGE] = scoreRange;
                eventOparams[ParameterTrackingName.BEST_SCORE] = isBestScore ? 1 : 0;

                eventOparams[ParameterTrackingName.MULTI_LINES_2] = GameLogic.Instance.Multi_lines_2;
                eventOparams[ParameterTrackingName.MULTI_LINES_3] = GameLogic.Instance.Multi_lines_3;
                eventOparams[ParameterTrackingName.MULTI_LINES_4] = GameLogic.Instance.Multi_lines_4;
                eventOparams[ParameterTrackingName.MULTI_LINES_ABOVE] = GameLogic.Instance.Multi_lines_above;

                eventOparams[ParameterTrackingName.MULTI_COLORS_2] = GameLogic.Instance.Multi_colors_2;
                eventOparams[ParameterTrackingName.MULTI_COLORS_3] = GameLogic.Instance.Multi_colors_3;
                eventOparams[ParameterTrackingName.MULTI_COLORS_4] = GameLogic.Instance.Multi_colors_4;
                eventOparams[ParameterTrackingName.MULTI_COLORS_ABOVE] = GameLogic.Instance.Multi_colors_above;

                eventOparams[ParameterTrackingName.MULTI_TIMES_2] = GameLogic.Instance.Multi_times_2;
                eventOparams[ParameterTrackingName.MULTI_TIMES_3] = GameLogic.Instance.Multi_times_3;
                eventOparams[ParameterTrackingName.MULTI_TIMES_ABOVE] = GameLogic.Instance.Multi_times_above;

                eventOparams[ParameterTrackingName.MULTI_GEMS_3] = GameLogic.Instance.Multi_gems_3;
                eventOparams[ParameterTrackingName.MULTI_GEMS_4] = GameLogic.Instance.Multi_gems_4;
                eventOparams[ParameterTrackingName.MULTI_GEMS_ABOVE] = GameLogic.Instance.Multi_gems_above;

                TrackingManager.TrackEvent(trackingType, eventOparams);

                // The counters are cleared only after the event has been sent, so each event
                // carries one game's totals.
                GameLogic.Instance.Multi_lines_2 = 0;
                GameLogic.Instance.Multi_lines_3 = 0;
                GameLogic.Instance.Multi_lines_4 = 0;
                GameLogic.Instance.Multi_lines_above = 0;

                GameLogic.Instance.Multi_colors_2 = 0;
                GameLogic.Instance.Multi_colors_3 = 0;
                GameLogic.Instance.Multi_colors_4 = 0;
                GameLogic.Instance.Multi_colors_above = 0;

                GameLogic.Instance.Multi_times_2 = 0;
                GameLogic.Instance.Multi_times_3 = 0;
                GameLogic.Instance.Multi_times_above = 0;

                GameLogic.Instance.Multi_gems_3 = 0;
                GameLogic.Instance.Multi_gems_4 = 0;
                GameLogic.Instance.Multi_gems_above = 0;
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Starts a new game in the same mode. It clears the extra-chance flag so the next game
        /// over offers the video again, counts the play for the rating prompt, and starts the zoom
        /// transition. HandleGameOverPlayAgainAfterZoom then hides this panel.
        /// </summary>
        public void HandlePlayAgain()
        {
            GameLogic.Instance.IsOneMoreChanceDone = false;

            int timePlayRating = PlayerPrefs.GetInt("TimePlayRating");
            PlayerPrefs.SetInt("TimePlayRating", timePlayRating + 1);
            Singleton<EventBroadcast>.Instance.ZoomInOutStart(ZoomInOutScreen.GAMEOVER_TO_PLAYAGAIN);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            // The old map is removed before the mode setup builds the new one.
            GameLogic.Instance.RemoveMap();

            switch (GameLogic.Instance.CurrentGameMode)
            {
                case GameMode.CLASSIC:
                    GameLogic.Instance.SetupClassicMode();
                    break;
                case GameMode.ADVENTURE:
                    GameLogic.Instance.SetupAdventureMode();
                    break;
            }
            // The retry event goes out only while at most one game over has been counted.
            if (numGameOver <= 1)
            {
                TrackingManager.TrackEvent(EventTrackingType.RETRY_AFTER_FIRST_GAME);
            }

            TrackingManager.TrackingTapButton(TapButtonName.btn_gameover_restart);
            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_gameover_restart.ToString(), ParameterTrackingName.AD_TYPE, AdsType.INTERSTITIAL.ToString());
        }

        /// <summary>
        /// Runs when the play-again zoom finishes. It hides the game-over panel, turns board input
        /// back on and switches the scene type to gameplay.
        /// </summary>
        private void HandleGameOverPlayAgainAfterZoom(ZoomInOutScreen screen)
        {
            if (screen == ZoomInOutScreen.GAMEOVER_TO_PLAYAGAIN)
            {
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);

                PanelGameOver.SetActive(false);

                Singleton<SceneHandle>.Instance.SetSceneType(SCENE_TYPE.GAMEPLAY);
            }
        }

        /// <summary>
        /// Asks AdManager for a rewarded video and tracks the offer. The reward arrives through the
        /// OneMoreChance event, which HandleWatchedVideoReward handles.
        /// </summary>
        public void HandleBtnOneMoreChangeClick()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            Singleton<AdManager>.Instance.ShowRewardBasedVideo(AdsVideoAction.CONTINUE_PLAY_GAME);

            TrackingManager.TrackingTapButton(TapButtonName.btn_gameover_keep_playing);
            TrackingManager.TrackingGameEvent(EventTrackingType.REWARDED_AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_gameover_keep_playing.ToString());

            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_gameover_keep_playing.ToString(), ParameterTrackingName.AD_TYPE, AdsType.VIDEO_REWARDED.ToString());
        }

        /// <summary>
        /// Grants the extra chance: it hides the panel and continues the game. It sets
        /// IsOneMoreChanceDone, so the next game over skips the offer and goes through the bonus
        /// path.
        /// </summary>
        public void HandleWatchedVideoReward()
        {
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            GameLogic.Instance.IsOneMoreChanceDone = true;

            PanelGameOver.SetActive(false);
            GameLogic.Instance.SetupOneMoreChance(1);
        }

        public void HandleShareFacebook()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            Singleton<FacebookManager>.Instance.ShareFacebook();

            TrackingManager.TrackingTapButton(TapButtonName.btn_share_fb);
        }

        /// <summary>
        /// Per-frame driver for the two timed parts: the offer countdown and the no-moves blur
        /// fade.
        /// </summary>
        public void UpdateGameOver()
        {
            if (isCountDownOMC)
            {
                timeCount += Time.deltaTime;
                // After four seconds the return-home button appears and the countdown stops.
                if (timeCount > 4f)
                {
                    timeCount = 0;
                    isCountDownOMC = false;
                    BtnReturnHomeOMC.gameObject.SetActive(true);

                    // Disabling the panel's Button component stops it from taking further taps
                    // once the return-home button is already shown.
                    BtnPanelCancelOMC.enabled = false;

                }
            }
            if (isFadeColor)
            {
                timeCountFade += Time.deltaTime;

                // For the first half second the alpha equals the elapsed time, rising from 0
                // toward 0.5. It then holds until ShowAnimationNoMoves runs after one second.
                if (timeCountFade < 0.5f)
                {
                    ImgBlur.color = new Color(ImgBlur.color.r, ImgBlur.color.g, ImgBlur.color.b, timeCountFade);

                }
                if (timeCountFade > 1f)
                {
                    ShowAnimationNoMoves();
                }
            }
        }

    }

}
