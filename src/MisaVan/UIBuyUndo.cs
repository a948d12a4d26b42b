/*
 * Handles the panel for an extra undo gained by watching a rewarded video. Init sets the texts,
 * and AddListener wires the close and buy buttons and the BuyMoreUndo event. Buying only requests
 * the video; when BuyMoreUndo fires, HandleBuyUndoDone sets the undo count to 3, updates the undo
 * slot and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework.Analytics;

namespace MisaVan
{
    [System.Serializable]
    public class UIBuyUndo
    {
        [SerializeField]
        public Button BtnX;

        [SerializeField]
        public Button BtnBuyUndo;

        [SerializeField]
        public GameObject PanelBuyUndo;

        [SerializeField]
        public Text TxtBuyMore;

        [SerializeField]
        public Text TxtWatchVideo;

        [SerializeField]
        public Text TxtContent;

        [SerializeField]
        public Text TxtNoMore;

        public void Init()
        {
            TxtBuyMore.text = "GET 3";
            TxtWatchVideo.text = "Watch Video";
            TxtContent.text = "No Booster Left";
            TxtNoMore.text = "You can only refill this booster once every game.";
        }

        // Set lang nghe su kien
        public void AddListener()
        {
            // Method groups on the same instance compare equal, so RemoveListener detaches exactly
            // these handlers.
            BtnX.onClick.AddListener(HandleClosePanel);
            BtnBuyUndo.onClick.AddListener(HandleBuyUndo);
            EventDispatcher.AddListener(EventID.BuyMoreUndo, HandleBuyUndoDone);
        }

        // Huy bo lang nghe su kien
        public void RemoveListener()
        {
            BtnX.onClick.RemoveListener(HandleClosePanel);
            BtnBuyUndo.onClick.RemoveListener(HandleBuyUndo);
            EventDispatcher.RemoveListener(EventID.BuyMoreUndo, HandleBuyUndoDone);
        }
        /// <summary>
        /// Used by the close button and after a successful refill. Both paths pass true to
        /// SetBlockInitCanClick after hiding the panel.
        /// </summary>
        private void HandleClosePanel()
        {
            PanelBuyUndo.SetActive(false);
            EventBroadcast.Instance.SetBlockInitCanClick(true);
        }
        /// <summary>
        /// Does not close the panel. The panel stays open until a BuyMoreUndo event reaches
        /// HandleBuyUndoDone.
        /// </summary>
        private void HandleBuyUndo()
        {
            AdManager.Instance.ShowRewardBasedVideo(AdsVideoAction.BUYMORE_UNDO);
            TrackingManager.TrackingGameEvent(EventTrackingType.REWARDED_AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_buymore_undo.ToString());
            TrackingManager.TrackingGameEvent(EventTrackingType.AD_OFFER, ParameterTrackingName.OFFER_ID, TapButtonName.btn_buymore_undo.ToString(), ParameterTrackingName.AD_TYPE, AdsType.VIDEO_REWARDED.ToString());
        }

        /// <summary>
        /// Assigns 3 undos rather than adding to the count, marks the undo as bought, updates the
        /// slot at GameLogic's IndexUndo, closes the panel and tracks the 3 as earned.
        /// </summary>
        private void HandleBuyUndoDone()
        {
            GameLogic.Instance.IsBoughtUndo = true;
            GameLogic.Instance.TimeUndo = 3;
            Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(GameLogic.Instance.IndexUndo, true);
            HandleClosePanel();

            var param = new Dictionary<string, object>();
            param[ParameterTrackingName.FLOW] = ResourcesAction.Earn.ToString();
            param[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.UNDO.ToString();
            param[ParameterTrackingName.ITEM_NAME] = ResourcesUpdate.UNDO.ToString();
            param[ParameterTrackingName.AMOUNT] = 3;
            param[ParameterTrackingName.MODE] = GameLogic.Instance.CurrentGameMode.ToString();
            TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, param);
        }
    }
}
