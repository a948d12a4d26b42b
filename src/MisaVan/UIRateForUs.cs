/*
 * Runs the rating popup and the feedback form. The ShowPopupRateForUs event opens the star view
 * after a 1.2 s tween. A star tap colours the stars and records the rating, and 0.8 s later it
 * leads on: 4 or 5 stars go to the store page after another 0.8 s, while 1 to 3 stars open the
 * feedback form. The form can also be opened directly from the home or game-over buttons, skipping
 * the stars. HandleSubmitFeedback checks the email and the text length, shows a thanks panel and
 * posts a cloud request with the rating and device details. The shared close handler restores the
 * default panel layout and clears the tap guard, so the next opening starts fresh.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Cloud;
using System;
using System.Collections.Generic;
using Util;
using Framework.Analytics;

namespace MisaVan
{
	[Serializable]
	public class UIRateForUs
    {
        public Button BtnFeedbackMainMenu;

        public Button BtnFeedbackGameOver;

        public GameObject PanelRateForUs;

        public GameObject PanelRateForUsOnStore;

        public GameObject PanelFeedBack;

        public GameObject PanelInputFeedBack;

        public GameObject PanelThanksForFB;

        [Header("Rate Stars")]
        public Sprite[] SpriteStar;

        public GameObject Star;

        public Text TxtContent;

        public Button BtnXRateForUs;

        public Text TxtRateUsOnStore;

        public Text TxtSend;

        public Text TxtHintMail;

        public Text TxtHintFeedback;

        public Button BtnStar1;

        public Button BtnStar2;

        public Button BtnStar3;

        public Button BtnStar4;

        public Button BtnStar5;

        [Header("Feedback")]
        public Button BtnSubmitFeedback;

        public InputField TxtMail;

        public InputField TxtFeedback;

        public Text TxtNotify;

        public Button BtnXFeedback;

        /// <summary>
        /// Ignores further star taps while the 0.8 s step is pending; it is cleared when that step
        /// completes or when the popup closes.
        /// </summary>
        private bool isClick;
        /// <summary>
        /// Keeps the last tapped star count (1 to 5) and starts at 0. Feedback opened straight from
        /// home or game over therefore sends 0 or whatever rating was tapped earlier.
        /// </summary>
        private int numberRating;
        /// <summary>
        /// Holds the text of the last submit attempt so the failure callback can attach it to the
        /// tracking event.
        /// </summary>
        private string saveFeedback;

        public void Init()
        {
            TxtRateUsOnStore.text = "Please rate us on store!";
            TxtSend.text = "Send";
            TxtHintMail.text = "Email";
            // This is only a hint; the real length check is in HandleSubmitFeedback.
            TxtHintFeedback.text = "Feedback should be contain at least 40 characters";
        }

        public void AddListener()
		{
			EventDispatcher.AddListener (EventID.ShowPopupRateForUs, ShowPopupRateForUs);
            BtnStar1.onClick.AddListener(HandleStar1Click);
            BtnStar2.onClick.AddListener(HandleStar2Click);
            BtnStar3.onClick.AddListener(HandleStar3Click);
            BtnStar4.onClick.AddListener(HandleStar4Click);
            BtnStar5.onClick.AddListener(HandleStar5Click);
            BtnSubmitFeedback.onClick.AddListener(HandleSubmitFeedback);
            BtnXRateForUs.onClick.AddListener(OnBtnXRateForUs);
            BtnXFeedback.onClick.AddListener(OnBtnXRateForUs);
            BtnFeedbackMainMenu.onClick.AddListener(OnBtnFeedbackHomeClick);
            BtnFeedbackGameOver.onClick.AddListener(OnBtnFeedbackGameOverClick);
		}

		public void RemoveListener()
		{
			EventDispatcher.RemoveListener (EventID.ShowPopupRateForUs, ShowPopupRateForUs);
            BtnStar1.onClick.RemoveListener(HandleStar1Click);
            BtnStar2.onClick.RemoveListener(HandleStar2Click);
            BtnStar3.onClick.RemoveListener(HandleStar3Click);
            BtnStar4.onClick.RemoveListener(HandleStar4Click);
            BtnStar5.onClick.RemoveListener(HandleStar5Click);
            BtnSubmitFeedback.onClick.RemoveListener(HandleSubmitFeedback);
            BtnXRateForUs.onClick.RemoveListener(OnBtnXRateForUs);
            BtnXFeedback.onClick.RemoveListener(OnBtnXRateForUs);
            BtnFeedbackMainMenu.onClick.RemoveListener(OnBtnFeedbackHomeClick);
            BtnFeedbackGameOver.onClick.RemoveListener(OnBtnFeedbackGameOverClick);
		}

		void ShowPopupRateForUs ()
		{
            TxtContent.transform.DOScale(Vector3.one, 1.2f).OnComplete(() =>
            {
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
                PanelRateForUs.SetActive(true);
                // The text is reset here because the 4- and 5-star path replaces it with a
                // thank-you line.
                TxtContent.text = "How much do you enjoy WindPi?";
                Star.SetActive(true);
                // Hides the store prompt that a high rating turned on during an earlier showing.
                TxtRateUsOnStore.gameObject.SetActive(false);
                TrackingManager.TrackingScreenView(ScreenView.Scr_Rating);
            });
		}

        private void HandleStar1Click()
        {
            SetupStarRate(1);
            TrackingManager.TrackingTapButton(TapButtonName.btn_rating_1_star);
        }

        private void HandleStar2Click()
        {
            SetupStarRate(2);
            TrackingManager.TrackingTapButton(TapButtonName.btn_rating_2_star);
        }

        private void HandleStar3Click()
        {
            SetupStarRate(3);
            TrackingManager.TrackingTapButton(TapButtonName.btn_rating_3_star);
        }

        private void HandleStar4Click()
        {
            SetupStarRate(4);
            TrackingManager.TrackingTapButton(TapButtonName.btn_rating_4_star);
        }

        private void HandleStar5Click()
        {
            SetupStarRate(5);
            TrackingManager.TrackingTapButton(TapButtonName.btn_rating_5_star);
        }

        private void SetupStarRate(int numberStar)
        {
            if(isClick)
            {
                return;
            }

            isClick = true;

            // Stars up to numberStar get SpriteStar[1] and the rest get SpriteStar[0]. For
            // example, 3 fills stars 1 to 3 and empties 4 and 5, so the array needs at least two
            // sprites.
            BtnStar5.image.sprite = SpriteStar[numberStar >= 5? 1:0];
            BtnStar4.image.sprite = SpriteStar[numberStar >= 4? 1:0];
            BtnStar3.image.sprite = SpriteStar[numberStar >= 3? 1:0];
            BtnStar2.image.sprite = SpriteStar[numberStar >= 2? 1:0];
            BtnStar1.image.sprite = SpriteStar[numberStar >= 1? 1:0];
            numberRating = numberStar;
            // The rating is tracked immediately, even if the popup is closed before the delayed
            // step runs.
            TrackingManager.TrackingGameEvent(EventTrackingType.RATING, ParameterTrackingName.RATE, numberStar);
            // The tween targets BtnStar1's transform only as a timer, which lets OnBtnXRateForUs
            // cancel this pending step with DOKill on that same transform.
            BtnStar1.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => 
            {
                isClick = false;
                if(numberStar >= 4)
                {
                    TxtContent.text = "We are so happy!";
                    TxtRateUsOnStore.gameObject.SetActive(true);
                    Star.SetActive(false);
                    // A second 0.8 s wait keeps the thank-you text visible before the store page
                    // opens.
                    BtnStar1.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => 
                    {
                        OnBtnRateForUsOnStore_Click();
                    });
                }
                else
                {
                    // The inputs are cleared so text from an earlier attempt does not reappear in
                    // the form.
                    TxtFeedback.text = string.Empty;
                    TxtMail.text = string.Empty;
                    PanelFeedBack.SetActive(true);
                    PanelRateForUsOnStore.SetActive(false);
                }
            });
        }

        public void OnBtnRateForUsOnStore_Click()
        {
            PanelRateForUs.SetActive(false);
            // IsRating is stored only on this store path; the feedback path never sets it.
            PlayerPrefs.SetInt("IsRating", 1);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
            Application.OpenURL("market://details?id=com.example.windpi");
		}

        public void OnBtnXRateForUs()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            PanelRateForUs.SetActive(false);
            // A star's delayed step is dropped, so it neither opens the store nor the feedback form.
            BtnStar1.transform.DOKill();
            // DOKill does not run OnComplete by default, so the guard would stay set unless it is
            // reset here.
            isClick = false;
            PanelRateForUsOnStore.SetActive(true);
            PanelFeedBack.SetActive(false);
            PanelInputFeedBack.SetActive(true);
            PanelThanksForFB.SetActive(false);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            // The feedback form opened from home or game over closes here too and keeps that screen.
            if (GameLogic.Instance.CurrentScreenView == ScreenView.Scr_Rating)
            {
                GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
            }
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_rating);
        }

        private void OnBtnFeedbackHomeClick()
		{
            OnBtnFeedbackSeprate();
            TrackingManager.TrackingTapButton(TapButtonName.btn_feedback_home);
		}

		private void OnBtnFeedbackGameOverClick()
		{
            OnBtnFeedbackSeprate();
            TrackingManager.TrackingTapButton(TapButtonName.btn_feedback_gameover);
		}

		/// <summary>
		/// Opens the popup straight onto the feedback form without touching numberRating or the
		/// star sprites.
		/// </summary>
		private void OnBtnFeedbackSeprate()
		{
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
            PanelRateForUs.SetActive(true);
            PanelRateForUsOnStore.SetActive(false);
            PanelFeedBack.SetActive(true);
            TxtFeedback.text = string.Empty;
            TxtMail.text = string.Empty;
        }

        public void HandleSubmitFeedback()
        {
            string email = TxtMail.text;
            string feedback = TxtFeedback.text;
            // The text is saved before validation, so rejected attempts also overwrite it.
            saveFeedback = feedback;

            // The email is checked first; when both fields are wrong, only the email message
            // shows.
            if (!VerifyEmailAddress(email))
            {
                TxtNotify.text = "Email is invalid.";
                return;
            }

            // Length counts UTF-16 characters, so exactly 40 passes and 39 is rejected.
            if (feedback.Length < 40)
            {
                TxtNotify.text = "Feedback should be more than 40 characters";
                return;
            }

            TxtNotify.text = string.Empty;
            PanelInputFeedBack.SetActive(false);
            PanelThanksForFB.SetActive(true);
            // Input is unblocked as soon as the thanks panel shows; the request runs afterwards
            // and the UI never waits for its result.
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);

            StatisticHelper.DeviceInfo deviceInfo = StatisticHelper.GetDeviceInfo();
            CloudFeedbackRequest request = CloudController.getRequest<CloudFeedbackRequest>();
            // OS/OSVersion and Device/DeviceVersion are filled from the same two device-info
            // values.
            CloudFeedbackRequest.FeedbackInfo data = new CloudFeedbackRequest.FeedbackInfo()
            {
                Email = email,
                Feedback = feedback,
                Rating = numberRating,
                OS = deviceInfo.Platform,
                OSVersion = deviceInfo.OSVersion,
                Device = deviceInfo.Platform,
                DeviceVersion = deviceInfo.OSVersion,
                TimeStamp = StatisticHelper.GetTimeStamp(),
                PackageName = Application.identifier,
                ProjectName = deviceInfo.Name,
                Country = deviceInfo.Country
            };

            request.data = data;
            // Both callbacks only log and track, because the thanks panel is already showing
            // whatever the outcome.
            request.sendRequest(
                 (CloudResponse response) =>
                 {
                     MDebug.LogGreen("Feedback sent");
                     TrackingManager.TrackEvent(EventTrackingType.SERVER_CONFIRMED_FEEDBACK_SUCCESS);
                 },
                 (CloudError error) =>
                 {
                     MDebug.LogRed("fail");
                     Dictionary<string, object> dictionary = new Dictionary<string, object>();
                     dictionary[ParameterTrackingName.CONTENT_ID] = saveFeedback;
                     TrackingManager.TrackEvent(EventTrackingType.SERVER_CONFIRMED_FEEDBACK_FAILED, dictionary);
                 });
            TrackingManager.TrackingTapButton(TapButtonName.btn_send_feedback_rating);
        }

        private bool VerifyEmailAddress(string address)
        {
            string[] sections = address.Split(new char[] { '@' });
            if (sections.Length == 2)
            {
                string[] partsDot = sections[1].Split(new char[] { '.' });
                if (partsDot.Length >= 2)
                {
                    if (partsDot[partsDot.Length - 1].Length == 0)
                        return false;
                    else
                        return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
