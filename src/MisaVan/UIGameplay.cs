/*
 * Drives the in-game HUD and its popups: the animated score counter, the highest-score banner, the
 * pause, reset-confirm, quit, connection, info and loading panels, the music and sfx toggles, and
 * the undo button that follows the slot it applies to. It is a plain serializable class, so its
 * public fields are filled through whatever component holds it. Init must run before the handlers,
 * because it builds the score-bonus pool and records the banner's start position. AddListener
 * wires game events and button clicks to the handlers, and RemoveListener has to undo exactly the
 * same set. Most handlers then call into GameLogic, SoundManager, EventBroadcast and
 * TrackingManager singletons and save small settings to PlayerPrefs.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using MisaVan;
using Random = UnityEngine.Random;

namespace MisaVan
{
    [Serializable]
    public class UIGamePlay
    {
        public GameObject PanelLoading;
        /// <summary>
        /// Booster buttons whose hint animation is played at random; only the ones active at that
        /// moment are candidates.
        /// </summary>
        public Animator[] AnimatorPlusBtn;

        #region Score
        public GameObject ObjectShowScoreBonus;
        public PoolObject PoolScoreBonus;
        #endregion

        #region Pause
        public Button BtnPauseGame;
        public Button BtnReturnHome;
        public Button BtnContinue;
        public Button BtnResetGame;
        public Button BtnConfirmResetGame;
        public Button BtnCancelResetGame;
        public GameObject PopupPause;
        public GameObject PopupConfirmReset;
        public Text TxtContentResetGame;
        public Text TxtOkPause;
        public Text TxtCancelPause;
        public GameObject PanelGamePause;
        public Button BtnSettingMusic;
        public Sprite[] SpriteMusic;
        public Button BtnSettingSfx;
        public Sprite[] SpriteSfx;
        public GameObject PanelCantBack;
        public Text TxtWarningCantBack;
        #endregion

        #region CheckConnection

        public GameObject PanelConnection;
        public Text TxtConnection;
        public Button BtnXConnection;

        #endregion

        #region ShowInfo

        public GameObject PanelShowInfo;
        public Text TxtShowInfo;
        public Button BtnShowInfo;

        #endregion

        #region Quit Game

        public GameObject PanelQuitGame;
        public Text TxtQuitGame;
        public Text TxtOkQuit;
        public Text TxtCancelQuit;
        public Button BtnOkQuitGame;
        public Button BtnCancelQuitGame;
        #endregion

        #region setting

        public Button BtnGuide;
        public GameObject PanelGuide;
        public GameObject ParticleGuide;

        #endregion

        public Text TxtScore;
        public Text TxtHighestScore;
        public Animator AnimatorPanelScore;
        public Transform TransformHighestScore;
        public Transform PositionCenter;
        /// <summary>
        /// Local position of the highest-score banner captured in Init; HandleResetGame puts the
        /// banner back here after HandleHighestScore has slid it to the centre.
        /// </summary>
        Vector3 PositionOrigin;
        public GameObject ParticleFirework;
        public SkeletonGraphic AnimationGotHighScore;

        #region undo

        public Button BtnUndo;

        public Text TxtTimeUndo;
        public GameObject BtnBuyMoreUndo;

        public GameObject PanelUndo;
        public GameObject PanelBuyMoreUndo;
        public GameObject PanelNoMoreUndo;
        /// <summary>
        /// Set by HandleShowUndoInitSlot when no undo charges are left, and read by
        /// HandleBtnUndo_Click to choose between opening the buy panels and performing an undo.
        /// </summary>
        bool isBuyMore = false;

        #endregion

        public Transform PositionInitSlot1;
        public Transform PositionInitSlot2;
        public Transform PositionInitSlot3;

        #region method

        /// <summary>
        /// The setter truncates to an integer and refreshes the label on every write, so a tween
        /// passing through 12.7 shows "12".
        /// </summary>
        public float Score
        {
            get { return score; }
            set
            {
                score = (int) value;
                TxtScore.text = score.ToString();
            }
        }

        /// <summary>
        /// The score tween that is running, kept so a new score can kill it before starting another
        /// one from the value shown.
        /// </summary>
        private Tween tweenScore = null;
        private int previousScore = 0;

        /// <summary>
        /// Collects the indices of active booster animators and plays the PlusHelp state on one of
        /// them. With three active, Random.Range(0, 3) returns 0, 1 or 2, so each is equally
        /// likely; with none active nothing plays.
        /// </summary>
        public void SetupAnimatorPlusBooster()
        {
            List<int> listIndex = new List<int>();
            for (int i = 0; i < AnimatorPlusBtn.Length; i++)
            {
                if (AnimatorPlusBtn[i].gameObject.activeSelf)
                {
                    listIndex.Add(i);
                }
            }

            if (listIndex.Count <= 0)
            {
                return;
            }

            if (listIndex.Count == 1)
            {
                AnimatorPlusBtn[listIndex[0]].Play(HashId.PlusHelp);
            }

            if (listIndex.Count > 1)
            {
                int index = UnityEngine.Random.Range(0, listIndex.Count);
                AnimatorPlusBtn[listIndex[index]].Play(HashId.PlusHelp);
            }
        }

        /// <summary>
        /// Seconds accumulated by UpdateGamePlay since the last booster hint.
        /// </summary>
        private float timeCount;

        /// <summary>
        /// Adds each call's frame delta; once the total passes 6 it restarts at 0 and triggers a
        /// hint, so hints come about every six seconds as long as this runs once per frame.
        /// </summary>
        public void UpdateGamePlay()
        {
            timeCount += Time.deltaTime;
            if (timeCount > 6)
            {
                timeCount = 0;
                SetupAnimatorPlusBooster();
            }
        }

        private float score;

        public void Init()
        {
            
            // Prebuilds twelve score-bonus popups and parents them to the score panel at its
            // origin, so HandleBonusBoosterGameOver can take one from the pool instead of
            // instantiating it.
            PoolScoreBonus = new PoolObject(ObjectShowScoreBonus, 12, -1);
            for (int i = 0; i < PoolScoreBonus.ListObject.Count; i++)
            {
                PoolScoreBonus.ListObject[i].transform.SetParent(AnimatorPanelScore.transform);
                PoolScoreBonus.ListObject[i].transform.localPosition = Vector3.zero;
            }

            // Has to be captured before the banner is first moved; otherwise HandleResetGame would
            // return it to whatever position it held at that moment.
            PositionOrigin = TransformHighestScore.localPosition;
            
            
            TxtConnection.text = "Check internet connection and try again."; 
            TxtShowInfo.text = "No ads to show, please try later.";
            
            TxtContentResetGame.text = "Restart game will reset the current progress. Do you want to continue?";
            TxtOkPause.text = "OK";
            TxtCancelPause.text = "CANCEL";

            TxtQuitGame.text = "Do you want to quit game?";
            TxtOkQuit.text = "OK";
            TxtCancelQuit.text = "CANCEL";

            TxtWarningCantBack.text = "You can't back on this screen";
        }

        /// <summary>
        /// Every subscription here is matched by an identical removal in RemoveListener. Calling
        /// this twice without removing in between makes button clicks fire their handler twice.
        /// </summary>
        public void AddListener()
        {
            EventDispatcher.AddListener(EventID.PlusScoreGameOver, HandleBonusBoosterGameOver);
            EventDispatcher.AddListener<int>(EventID.ShowScore, HandleShowScore);
            EventDispatcher.AddListener<int, bool>(EventID.ShowUndoInitSlot, HandleShowUndoInitSlot);
            EventDispatcher.AddListener<int>(EventID.ShowHighestScore, HandleShowHighestScore);
            EventDispatcher.AddListener(EventID.ResetGame, HandleResetGame);
            EventDispatcher.AddListener(EventID.SetupReplaceHighestScore, HandleHighestScore);
            EventDispatcher.AddListener(EventID.ConnectionFailed, HandleCheckConnection);

            BtnXConnection.onClick.AddListener(HandleCloseCheckConnection);

            EventDispatcher.AddListener<bool>(EventID.ShowLoading, HandleShowLoading);
            
            EventDispatcher.AddListener<string>(EventID.ShowInfo, HandleShowInfo);
            BtnShowInfo.onClick.AddListener(HandleCloseShowInfo);
            
            BtnPauseGame.onClick.AddListener(HandleBtnPauseGameClick);
            BtnContinue.onClick.AddListener(HandleBtnContinueGameClick);
            BtnResetGame.onClick.AddListener(HandleBtnResetGameClick);
            BtnGuide.onClick.AddListener(HandleBtnHelpClick);
            BtnSettingMusic.onClick.AddListener(HandleBtnSettingMusicClick);
            BtnSettingSfx.onClick.AddListener(HandleBtnSettingSfxClick);
            BtnUndo.onClick.AddListener(HandleBtnUndo_Click);
            BtnConfirmResetGame.onClick.AddListener(HandleBtnConfirmResetGameClick);
            // Cancelling the reset confirmation reuses the continue handler, so it resumes play
            // rather than going back to the pause popup.
            BtnCancelResetGame.onClick.AddListener(HandleBtnContinueGameClick);

            BtnOkQuitGame.onClick.AddListener(HandleQuitGame);
            BtnCancelQuitGame.onClick.AddListener(HandleCancelQuitGame);
        }

        /// <summary>
        /// Has to mirror AddListener with the same method groups, or the event dispatcher and
        /// buttons keep references to this instance.
        /// </summary>
        public void RemoveListener()
        {
            EventDispatcher.RemoveListener(EventID.PlusScoreGameOver, HandleBonusBoosterGameOver);
            EventDispatcher.RemoveListener<int>(EventID.ShowScore, HandleShowScore);
            EventDispatcher.RemoveListener<int, bool>(EventID.ShowUndoInitSlot, HandleShowUndoInitSlot);
            EventDispatcher.RemoveListener<int>(EventID.ShowHighestScore, HandleShowHighestScore);
            EventDispatcher.RemoveListener(EventID.ResetGame, HandleResetGame);
            EventDispatcher.RemoveListener(EventID.SetupReplaceHighestScore, HandleHighestScore);
            EventDispatcher.RemoveListener(EventID.ConnectionFailed, HandleCheckConnection);

            BtnXConnection.onClick.RemoveListener(HandleCloseCheckConnection);

            EventDispatcher.RemoveListener<bool>(EventID.ShowLoading, HandleShowLoading);
            EventDispatcher.RemoveListener<string>(EventID.ShowInfo, HandleShowInfo);
            BtnShowInfo.onClick.RemoveListener(HandleCloseShowInfo);
            
            BtnPauseGame.onClick.RemoveListener(HandleBtnPauseGameClick);
            BtnContinue.onClick.RemoveListener(HandleBtnContinueGameClick);
            BtnResetGame.onClick.RemoveListener(HandleBtnResetGameClick);
            BtnGuide.onClick.RemoveListener(HandleBtnHelpClick);
            BtnSettingMusic.onClick.RemoveListener(HandleBtnSettingMusicClick);
            BtnSettingSfx.onClick.RemoveListener(HandleBtnSettingSfxClick);
            BtnUndo.onClick.RemoveListener(HandleBtnUndo_Click);
            BtnConfirmResetGame.onClick.RemoveListener(HandleBtnConfirmResetGameClick);
            BtnCancelResetGame.onClick.RemoveListener(HandleBtnContinueGameClick);

            BtnOkQuitGame.onClick.RemoveListener(HandleQuitGame);
            BtnCancelQuitGame.onClick.RemoveListener(HandleCancelQuitGame);
        }
        public void HandleShowWarningQuitGame()
        {
            PanelQuitGame.SetActive(true);
        }

        /// <summary>
        /// Saves game data and ends the tracking session before Application.Quit, so both happen
        /// while the app is still running.
        /// </summary>
        public void HandleQuitGame()
        {
            GameLogic.Instance.SaveDataGameToFile();
            GameLogic.Instance.TrackingSessionEnd();
            Application.Quit();
        }

        public void HandleCancelQuitGame()
        {
            PanelQuitGame.SetActive(false);
        }

        /// <summary>
        /// Pulls a popup from the pool and places it at a random offset above the score panel's
        /// origin. Random.Range with ints excludes the maximum, so x ends up in -100..99 and y in
        /// 0..99; for example _x = 150 and _y = 40 give (50, 40).
        /// </summary>
        public void HandleBonusBoosterGameOver()
        {
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxBonusScoreBooster);
            GameObject newObject = PoolScoreBonus.CreateObject(Vector3.zero, new Quaternion());
            newObject.transform.SetParent(AnimatorPanelScore.gameObject.transform);

            int _x = Random.Range(0, 200);
            int _y = Random.Range(0, 100);

            newObject.transform.localPosition = Vector3.zero + new Vector3(_x - 100, _y);
            newObject.transform.localScale = Vector3.one;
            newObject.SetActive(true);
        }

        public void HandleShowLoading(bool isShow)
        {
            PanelLoading.SetActive(isShow);
        }

        private void HandleShowInfo(string content)
        {
            TxtShowInfo.text = content;
            PanelShowInfo.SetActive(true);
        }

        private void HandleCloseShowInfo()
        {
            PanelShowInfo.SetActive(false);
        }
        
        private void HandleCheckConnection()
        {
            PanelConnection.SetActive(true);
        }

        private void HandleCloseCheckConnection()
        {
            PanelConnection.SetActive(false);
        }

        /// <summary>
        /// The first time guide is tapped, the prefs key is still unset and reads as 0. The guide
        /// button's animator and hint particle are then switched off and the key is set to 1, so
        /// the hint never comes back.
        /// </summary>
        private void HandleBtnHelpClick()
        {
            if (PlayerPrefs.GetInt("ShowParticleGuide") <= 0)
            {
                PlayerPrefs.SetInt("ShowParticleGuide", 1);
                BtnGuide.GetComponent<Animator>().enabled = false;
                ParticleGuide.SetActive(false);
            }
            
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);
            PanelGuide.SetActive(true);

            TrackingManager.TrackingTapButton(TapButtonName.btn_guide);
            TrackingManager.TrackingScreenView(ScreenView.Scr_Guide);
        }

        /// <summary>
        /// Always opens on the main pause popup with the reset confirmation hidden. It pauses both
        /// background sources directly and refreshes the two toggle sprites to match current sound
        /// state.
        /// </summary>
        public void HandleBtnPauseGameClick()
        {
            // Slot clicks stay blocked until continue or confirm-reset is pressed. The points
            // gathered toward unlocking advanced mode are saved to prefs at every pause.
            EventBroadcast.Instance.SetBlockInitCanClick(false);
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);
            PanelGamePause.SetActive(true);
            PopupPause.SetActive(true);
            PopupConfirmReset.SetActive(false);
            SoundManager.Instance.BGAudioSource.Pause();
            SoundManager.Instance.BGAudioSourceWaves.Pause();

            PlayerPrefs.SetInt("TotalScoreUnloclAdvancedMode", GameLogic.Instance.ScoreUnlockAdvanced);

            // SettingSound also logs a music-setting tap, so that event is recorded on each pause
            // as well.
            SettingSound();
            SettingSfx();
            
            TrackingManager.TrackingTapButton(TapButtonName.btn_pause);
            TrackingManager.TrackingScreenView(ScreenView.Scr_GamePause);
        }

        /// <summary>
        /// Flips sfx, saves the new state as 1 (off) or 0 (on) under SettingSfxOff, then updates
        /// the sprite and plays the click sound after the toggle has taken effect.
        /// </summary>
        private void HandleBtnSettingSfxClick()
        {
            SoundManager.Instance.IsSfxOff = !SoundManager.Instance.IsSfxOff;

            if (SoundManager.Instance.IsSfxOff == true)
            {
                PlayerPrefs.SetInt("SettingSfxOff", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SettingSfxOff", 0);
            }

            SettingSfx();
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);
        }

        /// <summary>
        /// Turning music off pauses all sounds. Turning it on resumes paused sounds if the sound
        /// manager is paused, and otherwise restarts the gameplay song from scratch.
        /// </summary>
        public void HandleBtnSettingMusicClick()
        {
            SoundManager.Instance.IsBGSongOff = !SoundManager.Instance.IsBGSongOff;

            if (SoundManager.Instance.IsBGSongOff == true)
            {
                PlayerPrefs.SetInt("SettingMusicOff", 1);
                SoundManager.Instance.PauseAllSounds();
            }
            else
            {
                PlayerPrefs.SetInt("SettingMusicOff", 0);

                if (SoundManager.Instance.IsPause)
                {
                    SoundManager.Instance.ContinueSounds();
                }
                else
                {
                    SoundManager.Instance.PlaySongGamePlay();
                }
            }

            SettingSound();

            TrackingManager.TrackingTapButton(TapButtonName.btn_gameplay_setting_music);
        }

        /// <summary>
        /// Index 0 of SpriteMusic is the muted look and index 1 the playing look, so the array
        /// needs at least two entries.
        /// </summary>
        private void SettingSound()
        {
            if (SoundManager.Instance.IsBGSongOff)
            {
                BtnSettingMusic.image.sprite = SpriteMusic[0];
            }
            else
            {
                BtnSettingMusic.image.sprite = SpriteMusic[1];
            }
            
            TrackingManager.TrackingTapButton(TapButtonName.btn_gameplay_setting_sound);
        }

        /// <summary>
        /// Same scheme as SettingSound: SpriteSfx[0] when sfx is off, SpriteSfx[1] when it is on.
        /// </summary>
        private void SettingSfx()
        {
            if (SoundManager.Instance.IsSfxOff)
            {
                BtnSettingSfx.image.sprite = SpriteSfx[0];
            }
            else
            {
                BtnSettingSfx.image.sprite = SpriteSfx[1];
            }
        }

        /// <summary>
        /// Lets slot clicks through again and resumes the background sources only if music is on,
        /// so a muted player stays silent. It then puts the screen view back to the one for the
        /// current mode.
        /// </summary>
        public void HandleBtnContinueGameClick()
        {
            EventBroadcast.Instance.SetBlockInitCanClick(true);
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);

            if (SoundManager.Instance.IsBGSongOff == false)
            {
                SoundManager.Instance.BGAudioSource.UnPause();
                SoundManager.Instance.BGAudioSourceWaves.UnPause();
            }

            PanelGamePause.SetActive(false);

            // Only CLASSIC maps to the classic view; every other mode is reported as the advanced
            // gameplay view.
            GameLogic.Instance.CurrentScreenView =
                GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC
                    ? ScreenView.Scr_GamePlay_Classic
                    : ScreenView.Scr_GamePlay_Advanced;

            TrackingManager.TrackingTapButton(TapButtonName.btn_close_pause);
        }

        /// <summary>
        /// Runs the whole restart. It shows an interstitial, clears the one-more-chance flag, adds
        /// one to the TimePlayRating counter in prefs, resumes audio as continue does, and hides
        /// the pause panel and the undo button. It then keeps the best score and rebuilds the board
        /// for the current mode.
        /// </summary>
        public void HandleBtnConfirmResetGameClick()
        {
            AdManager.Instance.ShowInterstitial(AdsInterstitialAction.GAMEPLAY_RESTART, true);

            GameLogic.Instance.IsOneMoreChanceDone = false;

            int timePlayRating = PlayerPrefs.GetInt("TimePlayRating");
            PlayerPrefs.SetInt("TimePlayRating", timePlayRating + 1);

            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);

            if (SoundManager.Instance.IsBGSongOff == false)
            {
                SoundManager.Instance.BGAudioSource.UnPause();
                SoundManager.Instance.BGAudioSourceWaves.UnPause();
            }

            PanelGamePause.SetActive(false);
            BtnUndo.gameObject.SetActive(false);

            GameLogic.Instance.CurrentScreenView =
                GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC
                    ? ScreenView.Scr_GamePlay_Classic
                    : ScreenView.Scr_GamePlay_Advanced;

            //save highest score current
            if (GameLogic.Instance.CurrentGameMode == GameMode.ADVENTURE)
            {
                // The best score has to be updated before RemoveMap and the mode setup, which
                // rebuild the board. Any mode other than ADVENTURE writes into the classic best.
                if (GameLogic.Instance.Score > GameLogic.Instance.HighestScoreAdventure)
                {
                    GameLogic.Instance.HighestScoreAdventure = GameLogic.Instance.Score;
                }
            }
            else
            {
                if (GameLogic.Instance.Score > GameLogic.Instance.HighestScoreClassic)
                {
                    GameLogic.Instance.HighestScoreClassic = GameLogic.Instance.Score;
                }
            }

            GameLogic.Instance.RemoveMap();

            // Only CLASSIC and ADVENTURE are rebuilt here; for any other mode the map stays
            // removed.
            switch (GameLogic.Instance.CurrentGameMode)
            {
                case GameMode.CLASSIC:
                    GameLogic.Instance.SetupClassicMode();
                    break;
                case GameMode.ADVENTURE:
                    GameLogic.Instance.SetupAdventureMode();
                    break;
            }

            TrackingManager.TrackingTapButton(TapButtonName.btn_gameplay_restart);
            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER,
                ParameterTrackingName.OFFER_ID, TapButtonName.btn_gameplay_restart.ToString(),
                ParameterTrackingName.AD_TYPE, AdsType.INTERSTITIAL.ToString());
        }

        public void HandleBtnResetGameClick()
        {
            PopupPause.SetActive(false);
            PopupConfirmReset.SetActive(true);
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);

            TrackingManager.TrackingTapButton(TapButtonName.btn_gameplay_show_confirm_restart);
        }

        /// <summary>
        /// Celebrates a new best for the current mode and slides the banner to the centre over one
        /// second. The fireworks and spine animation are skipped when the stored best is 0 or the
        /// animation is already on screen, so repeated events do not restart it.
        /// </summary>
        public void HandleHighestScore()
        {
            int highestScore = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC
                ? GameLogic.Instance.HighestScoreClassic
                : GameLogic.Instance.HighestScoreAdventure;

            if (highestScore > 0 && !AnimationGotHighScore.gameObject.activeSelf)
            {
                ParticleFirework.SetActive(true);
                AnimationGotHighScore.gameObject.SetActive(true);
                AnimationGotHighScore.AnimationState.SetAnimation(0, "animation", false);
                // The scale-Z tween lasts two seconds and its completion callback hides the spine
                // object again. The fireworks object is left active.
                AnimationGotHighScore.transform.DOScaleZ(1, 2).OnComplete(() =>
                {
                    AnimationGotHighScore.gameObject.SetActive(false);
                });
            }

            TxtHighestScore.gameObject.SetActive(false);
            TransformHighestScore.DOLocalMoveX(PositionCenter.localPosition.x, 1);
        }

        /// <summary>
        /// Undoes HandleHighestScore's banner move by snapping back to the position saved in Init
        /// and showing the label again.
        /// </summary>
        public void HandleResetGame()
        {
            TransformHighestScore.localPosition = PositionOrigin;
            TxtHighestScore.gameObject.SetActive(true);
        }

        public void HandleShowHighestScore(int highestScore)
        {
            TxtHighestScore.text = highestScore.ToString();
        }

        /// <summary>
        /// Counts the label from the value currently shown up to the new score in 0.9 seconds. A
        /// target of 0 uses zero duration, so it snaps. The completion callback writes the exact
        /// integer in case the last tween step was truncated, and the score panel animation
        /// restarts from its first frame.
        /// </summary>
        public void HandleShowScore(int score)
        {
            if (tweenScore != null)
            {
                // Killing the previous tween stops two tweens from writing Score at the same time;
                // the new one starts from wherever the old one had reached.
                tweenScore.Kill();
            }

            float startValue = Score;
            float duration = score != 0 ? 0.9f : 0;
            tweenScore = DOTween.To(x =>
            {
                Score = x;
            }, startValue, score, duration).OnComplete(() =>
            {
                TxtScore.text = score.ToString();
            });
            AnimatorPanelScore.Play(HashId.ScoreCount, 0, 0f);
        }

        /// <summary>
        /// Shows or hides the undo button for a slot. With charges left it shows the count and
        /// hides the buy option. With none left the label shows "0" if undo was already bought and
        /// is blank otherwise, and the buy option appears only if it has not been bought.
        /// </summary>
        private void HandleShowUndoInitSlot(int index, bool isShow)
        {
            BtnUndo.gameObject.SetActive(isShow);
            if (!isShow)
            {
                return;
            }

            int undoInGame = GameLogic.Instance.TimeUndo;
            if (undoInGame > 0)
            {
                TxtTimeUndo.text = undoInGame.ToString();
                BtnBuyMoreUndo.SetActive(false);
                isBuyMore = false;
            }
            else
            {
                TxtTimeUndo.text = GameLogic.Instance.IsBoughtUndo ? "0" : string.Empty;
                BtnBuyMoreUndo.SetActive(!GameLogic.Instance.IsBoughtUndo);
                isBuyMore = true;
            }

            //Calculate position
            BtnUndo.transform.position = index == 1 ? PositionInitSlot1.transform.position
                : index == 2 ? PositionInitSlot2.transform.position : PositionInitSlot3.transform.position;
            BtnUndo.transform.position -= new Vector3(0.01f, 0, 0);
        }

        /// <summary>
        /// With no charges left it opens the undo panel and blocks slot clicks. It shows the
        /// no-more panel and returns early, skipping tracking, when undo was already bought, and
        /// the buy panel otherwise. With charges, it undoes the cell and locks UI and slot input
        /// during a 0.3 second spin and shrink; the completion callback hides the button, restores
        /// its scale and unlocks input.
        /// </summary>
        private void HandleBtnUndo_Click()
        {
            SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxTouchButton);

            if (isBuyMore)
            {
                PanelUndo.SetActive(true);
                EventBroadcast.Instance.SetBlockInitCanClick(false);
                if (GameLogic.Instance.IsBoughtUndo)
                {
                    PanelNoMoreUndo.SetActive(true);
                    PanelBuyMoreUndo.SetActive(false);
                    return;
                }
                else
                {
                    PanelBuyMoreUndo.SetActive(true);
                    PanelNoMoreUndo.SetActive(false);
                }
            }
            else
            {
                GameLogic.Instance.HandleUndoCell();
                EventBroadcast.Instance.EnableInteractUI(false);
                EventBroadcast.Instance.SetBlockInitCanClick(false);
                BtnUndo.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360);
                BtnUndo.transform.DOScale(new Vector3(0, 0, 0), 0.3f).OnComplete(() =>
                {
                    BtnUndo.DOKill();
                    BtnUndo.gameObject.SetActive(false);
                    BtnUndo.transform.localScale = Vector3.one;
                    EventBroadcast.Instance.EnableInteractUI(true);
                    EventBroadcast.Instance.SetBlockInitCanClick(true);
                });
            }

            // Reached both by a real undo and by opening the buy panel, so each of those paths
            // logs an UNDO spend of amount 1 for the current mode.
            TrackingManager.TrackingTapButton(TapButtonName.btn_undo);
            TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_SPEND,
                ParameterTrackingName.CONTENT_ID, "UNDO",
                ParameterTrackingName.MODE, GameLogic.Instance.CurrentGameMode.ToString());

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.FLOW] = ResourcesAction.Spend.ToString();
            parameters[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.UNDO.ToString();
            parameters[ParameterTrackingName.ITEM_NAME] = ResourcesUpdate.UNDO.ToString();
            parameters[ParameterTrackingName.AMOUNT] = 1;
            parameters[ParameterTrackingName.MODE] = GameLogic.Instance.CurrentGameMode.ToString();
            
            TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, parameters);
        }

        #endregion
    }
}
