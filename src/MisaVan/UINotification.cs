/*
 * Shows a push-notification permission popup and records the player's answer. AddListener wires
 * three buttons and the ShowNotificationPopup event, and RemoveListener has to undo the same set.
 * When the event fires, the popup appears 0.6 s later: it blocks other input, picks a weekend or
 * weekday message and logs the screen view. Allow and Not now both finish through the close
 * handler. That handler saves a first-time flag, unblocks input and sets the tracked screen to the
 * game-over view for the current mode, while Allow also registers notification settings and stores
 * the choice in PlayerPrefs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MisaVan 
{
	/// <summary>
	/// This is a plain serializable class, not a component, so its fields are filled through
	/// whatever serialized object holds it, and that owner has to call Init and AddListener before
	/// anything here reacts.
	/// </summary>
	[Serializable]
	public class UINotification 
    {
        public Text TxtDescription;

        public Text TxtDontAllow;

        public Text TxtAllow;

        public GameObject PanelNotification;

        public Text TxtNotify;

        public Button BtnAllow;

        public Button BtnDontAllow;

        public Button BtnX;

        public void Init()
        {
            // Every label is overwritten on each call, and every referenced Text must already be
            // assigned or this throws.
            TxtDescription.text = "Allow us to inform you about yer progression?";
            TxtAllow.text = "Allow";
            TxtDontAllow.text = "Not now";
        }

        public void AddListener()
		{
			BtnAllow.onClick.AddListener(HandleBtnAllowClick);
            BtnDontAllow.onClick.AddListener(HandleBtnDontAllowClick);
            BtnX.onClick.AddListener(HandleBtnXClick);
			EventDispatcher.AddListener (EventID.ShowNotificationPopup, HandleShowNotificationPopup);
		}

		public void RemoveListener()
		{
			// This has to mirror AddListener exactly, or a handler stays attached and keeps firing
			// after the UI is torn down.
			BtnAllow.onClick.RemoveListener (HandleBtnAllowClick);
            BtnDontAllow.onClick.RemoveListener(HandleBtnDontAllowClick);
            BtnX.onClick.RemoveListener(HandleBtnXClick);
			EventDispatcher.RemoveListener (EventID.ShowNotificationPopup, HandleShowNotificationPopup);
		}

		private void HandleShowNotificationPopup ()
        {
            // The callbacks hang off the OnComplete of a 0.6 s tween toward unit scale, so
            // everything inside runs that long after the event.
            TxtNotify.transform.DOScale(Vector3.one, 0.6f).OnComplete(() => 
            {
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
                PanelNotification.SetActive(true);
                // The weekend check reads the device's local date when the tween finishes, not
                // when the event fired.
                if(DateTime.Today.DayOfWeek == DayOfWeek.Saturday || DateTime.Today.DayOfWeek == DayOfWeek.Sunday)
                {
                    // The integer Range excludes its upper bound, so the index runs 0 to Length-1,
                    // and an empty ChooseContentWeekend array would make the lookup throw.
                    int random = UnityEngine.Random.Range(0, NotificationVar.ChooseContentWeekend.Length);
                    TxtNotify.text = Singleton<NotificationManager>.Instance.GetContent(NotificationVar.ChooseContentWeekend[random]);
                }
                else
                {
                    // weekday
                    TxtNotify.text = Singleton<NotificationManager>.Instance.GetContent(1);
                }
                TrackingManager.TrackingScreenView(ScreenView.Scr_Notification);
            });
		}

        private void HandleBtnXClick()
        {
            // This persists the first-time flag across sessions, while the line after clears only
            // the in-memory copy.
            PlayerPrefs.SetInt("FirstTimeNotification", 1);
            GameLogic.Instance.IsFirstTimeShowNotification = false;
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            PanelNotification.SetActive(false);
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GameOver_Classic : ScreenView.Scr_GameOver_Advanced;
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_notification);
        }

        public void HandleBtnAllowClick()
        {
            Singleton<NotificationManager>.Instance.RegisterNotificationSettings();
            Singleton<NotificationManager>.Instance.SetCalendarNotify();
            PlayerPrefs.SetInt("IsAllowNotification", 1);
            PlayerPrefs.SetInt("IsShowNotification", 1);
            GameLogic.Instance.IsShowNotification = true;
            // The close step runs after the allow preferences are written, so both answers share
            // the same hiding and screen reset.
            HandleBtnXClick();
            TrackingManager.TrackingTapButton(TapButtonName.btn_allow_notification);
            // The result parameter is 1 here and 0 in the Not now handler, which tells the two
            // outcomes apart in tracking.
            TrackingManager.TrackingGameEvent(EventTrackingType.PUSH_NOTIFICATION_END, ParameterTrackingName.RESULT, 1);
        }

        public void HandleBtnDontAllowClick()
        {
            HandleBtnXClick();
            TrackingManager.TrackingTapButton(TapButtonName.btn_dontallow_notification);
            TrackingManager.TrackingGameEvent(EventTrackingType.PUSH_NOTIFICATION_END, ParameterTrackingName.RESULT, 0);
        }
    }
}
