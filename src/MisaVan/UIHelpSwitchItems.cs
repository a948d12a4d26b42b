/*
 * Drives the second booster's in-game panel. Tapping its button asks GameLogic to pick a block for
 * changing items, opens PanelSwitchItems and blocks ordinary block clicks. The close button or a
 * tap on the panel cancels, and HandleCancelHelp then hides the panel, unblocks clicks and
 * restores the gameplay screen view. Button listeners and EventDispatcher subscriptions are added
 * and removed in matching pairs, so each handler added must also be removed. At game over, unused
 * charges become animated score bonuses.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    [System.Serializable]
    public class UIHelpSwitchItems : UIBuyHelp
    {
        public GameObject PanelSwitchItems;
        public Button BtnSwitchItems;
        public Button BtnX;

        public void Init()
        {
            Init(BoosterType.BOOSTER2);

            // Puts the close button exactly over the booster button, so the X sits where the
            // player just tapped.
            BtnX.transform.position = BtnSwitchItems.transform.position;
        }

        #region EventListener
        public override void AddListener()
        {
            base.AddListener();
            BtnSwitchItems.onClick.AddListener(HandleChangeItemsInBlock);
            BtnX.onClick.AddListener(HandleBtnX_Click);
            // The panel background needs a Button component; tapping anywhere on it cancels the
            // same way as the X.
            PanelSwitchItems.GetComponent<Button>().onClick.AddListener(HandleBtnX_Click);

            EventDispatcher.AddListener(EventID.CancelChangeItems, HandleCancelHelp);
            EventDispatcher.AddListener<int>(EventID.SetTimeHelpSwitchItems, HandleSetTimeHelp);
        }

        public override void RemoveListener()
        {
            base.RemoveListener();
            BtnSwitchItems.onClick.RemoveListener(HandleChangeItemsInBlock);
            BtnX.onClick.RemoveListener(HandleBtnX_Click);
            PanelSwitchItems.GetComponent<Button>().onClick.RemoveListener(HandleBtnX_Click);

            EventDispatcher.RemoveListener(EventID.CancelChangeItems, HandleCancelHelp);
            EventDispatcher.RemoveListener<int>(EventID.SetTimeHelpSwitchItems, HandleSetTimeHelp);
        }

        public override void HandleBonusBoosterGameOver()
        {
            if (GameLogic.Instance.IsUnlockBoosterSwitchItems && GameLogic.Instance.TimeHelpSwitchItems > 0)
            {
                ParticleBonusScore.Play();
                PanelBonusGameOver.transform.DOScale(Vector3.one, 1f).OnComplete(() =>
                {
                    // Each charge becomes one pooled image flying to the score panel. Image i
                    // takes 1 + 0.5·i seconds, so three charges land after 1, 1.5 and 2 seconds
                    // and add 100 each, 300 in total.
                    for (int i = 0; i < GameLogic.Instance.TimeHelpSwitchItems; i++)
                    {
                        // poolBooster is declared inside the loop, so each completion callback
                        // works on its own image.
                        var poolBooster = PoolBoosterImg.CreateObject(Vector3.zero, default(Quaternion));
                        poolBooster.transform.SetParent(PanelBonusGameOver.transform);
                        poolBooster.transform.localPosition = Vector3.zero;
                        poolBooster.transform.localScale = Vector3.one;
                        poolBooster.SetActive(true);

                        poolBooster.transform.DOMove(PositionPanelScore.position, 1 + i * 0.5f).OnComplete(() =>
                        {
                            poolBooster.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                // Scale is reset before deactivating, so a reused pooled image
                                // starts at full size.
                                poolBooster.transform.localScale = Vector3.one;
                                poolBooster.SetActive(false);
                            });

                            GameLogic.Instance.Score += 100;

                            Singleton<EventBroadcast>.Instance.PlusScoreGameOver();
                        });
                    }

                    // Charges are zeroed as soon as the images are launched, not when they land.
                    // Once this callback has run, the TimeHelpSwitchItems > 0 check stops a second
                    // call from awarding them again.
                    GameLogic.Instance.TimeHelpSwitchItems = 0;
                });
            }
        }
        #endregion

        #region Handle Event
        void HandleChangeItemsInBlock()
        {
            // Tap tracking and sound run before the unlock check, so taps on a locked booster are
            // still recorded.
            TrackingManager.TrackingTapButton(TapButtonName.btn_click_btn_booster2);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            if (!GameLogic.Instance.IsUnlockBoosterSwitchItems) return;

            if (GameLogic.Instance.IsNoGemsOnBoard())
            {
                TxtDesEmptyBoard.gameObject.SetActive(true);
                PanelIgnoreClick.SetActive(false);
            }
            else
            {
                TxtDesEmptyBoard.gameObject.SetActive(false);
                PanelIgnoreClick.SetActive(true);
            }

            GameLogic.Instance.ChooseBlockToChangeIndexItems();

            PanelSwitchItems.SetActive(true);
            // Block clicks stay disabled until HandleCancelHelp re-enables them, so every path
            // that closes this panel has to go through that handler.
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false, -1);

            TrackingManager.TrackingScreenView(ScreenView.Scr_Booster2_UnLock);
        }
        public void HandleBtnX_Click()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            // The panel is not hidden here; hiding happens in HandleCancelHelp, the handler
            // registered for EventID.CancelChangeItems.
            Singleton<EventBroadcast>.Instance.CancelChangeItems();

            TrackingManager.TrackingTapButton(TapButtonName.btn_close_booster2);
        }

        void HandleCancelHelp()
        {
            // UIManager's back-key handling switches on CurrentScreenView, so without this reset a
            // back press would still be routed to this booster.
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;

            PanelSwitchItems.SetActive(false);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true, -1);
        }
        #endregion
    }

}
