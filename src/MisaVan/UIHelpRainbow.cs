/*
 * Runs the booster that turns a chosen gem into a rainbow gem. Opening puts GameLogic into
 * block-choosing mode, shows the panel and disables block clicks. The empty-board text and the
 * ignore-click panel are set according to whether any gems are on the board. Closing, through BtnX
 * or the backdrop, only broadcasts CancelChangeItems. HandleCancelHelp, listening for that event,
 * hides the panel and restores clicks and the screen view, so every panel subscribed to that event
 * closes together. At game over, each remaining use becomes 100 points.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    [Serializable]
    public class UIHelpRainbow : UIBuyHelp
    {
        public Button BtnHelpRainbow;
        public Button BtnX;
        public GameObject PanelHelpRainbow;

        public void Init()
        {
            Init(BoosterType.BOOSTER4);

            // Places the close button directly over the booster button.
            BtnX.transform.position = BtnHelpRainbow.transform.position;
        }

        public override void AddListener()
        {
            base.AddListener();
            BtnHelpRainbow.onClick.AddListener(HandleBtnHelpRainbow_Click);
            BtnX.onClick.AddListener(HandleBtnX_Click);
            PanelHelpRainbow.GetComponent<Button>().onClick.AddListener(HandleBtnX_Click);


            // Closing is routed through this shared event rather than called directly, so any
            // subscriber to CancelChangeItems also reacts.
            EventDispatcher.AddListener(EventID.CancelChangeItems, HandleCancelHelp);
            EventDispatcher.AddListener<int>(EventID.SetTimeHelpRainbow, HandleSetTimeHelp);

        }

        public override void RemoveListener()
        {
            base.RemoveListener();

            BtnHelpRainbow.onClick.RemoveListener(HandleBtnHelpRainbow_Click);
            BtnX.onClick.RemoveListener(HandleBtnX_Click);
            PanelHelpRainbow.GetComponent<Button>().onClick.RemoveListener(HandleBtnX_Click);


            EventDispatcher.RemoveListener(EventID.CancelChangeItems, HandleCancelHelp);
            EventDispatcher.RemoveListener<int>(EventID.SetTimeHelpRainbow, HandleSetTimeHelp);
        }

        public override void HandleBonusBoosterGameOver()
        {
            // Pays out only when the booster is unlocked and has uses left.
            if (GameLogic.Instance.IsUnlockBoosterRainbow && GameLogic.Instance.TimeHelpRainbow > 0)
            {
                ParticleBonusScore.Play();

                PanelBonusGameOver.transform.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    // The count is read before it is zeroed below, and each scheduled callback
                    // still fires.
                    for (int i = 0; i < GameLogic.Instance.TimeHelpRainbow; i++)
                    {
                        var poolBooster = PoolBoosterImg.CreateObject();
                        poolBooster.transform.SetParent(PanelBonusGameOver.transform);
                        poolBooster.transform.localPosition = Vector3.zero;
                        poolBooster.transform.localScale = Vector3.one;

                        poolBooster.SetActive(true);
                        // Flight time is 2 + 0.5 * i seconds, so three uses land at 2.0, 2.5 and
                        // 3.0 s, each adding 100 points.
                        poolBooster.transform.DOMove(PositionPanelScore.position, 2 + 0.5f * i).OnComplete(() =>
                        {
                            poolBooster.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                // Restores the scale before deactivating, so the pooled icon is
                                // reused at full size.
                                poolBooster.transform.localScale = Vector3.one;
                                poolBooster.SetActive(false);
                            });
                            GameLogic.Instance.Score += 100;
                            Singleton<EventBroadcast>.Instance.PlusScoreGameOver();

                        });
                    }
                    // Zeroing the count prevents the same uses from paying out twice.
                    GameLogic.Instance.TimeHelpRainbow = 0;
                });
            }
        }

        public void HandleBtnHelpRainbow_Click()
        {
            TrackingManager.TrackingTapButton(TapButtonName.btn_click_btn_booster4);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            // When the booster is locked, only tracking and sound happen.
            if (!GameLogic.Instance.IsUnlockBoosterRainbow) return;

            // On an empty board the hint text shows and the ignore-click panel is hidden;
            // otherwise the reverse applies.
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
            GameLogic.Instance.ChooseBlockToCreateRainbow();
            PanelHelpRainbow.SetActive(true);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);

            TrackingManager.TrackingScreenView(ScreenView.Scr_Booster4_UnLock);
        }

        public void HandleBtnX_Click()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            // The panel is not hidden here; that happens in HandleCancelHelp when the broadcast
            // reaches it.
            Singleton<EventBroadcast>.Instance.CancelChangeItems();
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_booster4);
        }

        /// <summary>
        /// Runs for every CancelChangeItems broadcast, including ones started by other panels.
        /// </summary>
        private void HandleCancelHelp()
        {
            PanelHelpRainbow.SetActive(false);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
        }

    }
}
