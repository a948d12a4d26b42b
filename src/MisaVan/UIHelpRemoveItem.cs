/*
 * Runs the booster that removes gems from the board. Opening puts GameLogic into block-choosing
 * mode for removal, shows the panel and disables block clicks. The empty-board hint and the
 * ignore-click panel follow the board's state. Closing, through BtnX or the backdrop, broadcasts
 * CancelChangeItems, and HandleCancelHelp hides the panel and restores clicks and the screen view.
 * Because other panels listen for the same event, they close together. At game over, each unused
 * use is converted into 100 points, with icons landing at staggered times.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    [Serializable]
    public class UIHelpRemoveItem : UIBuyHelp
    {
        public Button BtnDestroyItem;
        public Button BtnX;
        public GameObject PanelDestroyItems;

        public void Init()
        {
            Init(BoosterType.BOOSTER3);

            // Places the close button over the booster button.
            BtnX.transform.position = BtnDestroyItem.transform.position;
        }

        public override void AddListener()
        {
            base.AddListener();
            BtnDestroyItem.onClick.AddListener(HandleBtnDestroy_Click);
            BtnX.onClick.AddListener(HandleBtnX_Click);

            PanelDestroyItems.GetComponent<Button>().onClick.AddListener(HandleBtnX_Click);

            // Shares the cancel event with the other board-choosing boosters, so a close from any
            // of them hides this panel too.
            EventDispatcher.AddListener(EventID.CancelChangeItems, HandleCancelHelp);
            EventDispatcher.AddListener<int>(EventID.SetTimeHelpRemoveItems, HandleSetTimeHelp);

        }

        public override void RemoveListener()
        {
            base.RemoveListener();
            BtnDestroyItem.onClick.RemoveListener(HandleBtnDestroy_Click);
            BtnX.onClick.RemoveListener(HandleBtnX_Click);

            PanelDestroyItems.GetComponent<Button>().onClick.RemoveListener(HandleBtnX_Click);

            EventDispatcher.RemoveListener(EventID.CancelChangeItems, HandleCancelHelp);

            EventDispatcher.RemoveListener<int>(EventID.SetTimeHelpRemoveItems, HandleSetTimeHelp);

        }

        public override void HandleBonusBoosterGameOver()
        {
            // The bonus applies only when the booster is unlocked and uses remain.
            if (GameLogic.Instance.IsUnlockBoosterRemoveItem && GameLogic.Instance.TimeHelpRemoveItem > 0)
            {
                ParticleBonusScore.Play();

                PanelBonusGameOver.transform.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    // The count is read as the loop bound before being cleared below.
                    for (int i = 0; i < GameLogic.Instance.TimeHelpRemoveItem; i++)
                    {
                        var poolBooster = PoolBoosterImg.CreateObject();
                        poolBooster.transform.SetParent(PanelBonusGameOver.transform);
                        poolBooster.transform.localPosition = Vector3.zero;
                        poolBooster.transform.localScale = Vector3.one;

                        poolBooster.SetActive(true);
                        // Flight time is 1.5 + 0.5 * i seconds, so three uses land at 1.5, 2.0 and
                        // 2.5 s, each adding 100 points and broadcasting the gain.
                        poolBooster.transform.DOMove(PositionPanelScore.position, 1.5f + 0.5f * i).OnComplete(() =>
                        {
                            poolBooster.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                // Resets the scale before deactivating, so the pooled icon returns
                                // at full size.
                                poolBooster.transform.localScale = Vector3.one;
                                poolBooster.SetActive(false);
                            });
                            GameLogic.Instance.Score += 100;
                            Singleton<EventBroadcast>.Instance.PlusScoreGameOver();

                        });
                    }
                    // Clearing the count prevents a repeated payout.
                    GameLogic.Instance.TimeHelpRemoveItem = 0;
                });
            }
        }

        private void HandleBtnDestroy_Click()
        {
            TrackingManager.TrackingTapButton(TapButtonName.btn_click_btn_booster3);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            // A locked booster only logs the tap and plays the sound.
            if (!GameLogic.Instance.IsUnlockBoosterRemoveItem) return;

            // An empty board shows the hint and hides the ignore-click panel; a board with gems
            // hides the hint and shows the panel.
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

            GameLogic.Instance.ChooseBlockToRemovetems();
            PanelDestroyItems.SetActive(true);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);

            TrackingManager.TrackingScreenView(ScreenView.Scr_Booster3_UnLock);
        }

        public void HandleBtnX_Click()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            // The panel is hidden by HandleCancelHelp when this broadcast arrives.
            Singleton<EventBroadcast>.Instance.CancelChangeItems();
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_booster3);
        }

        /// <summary>
        /// Reacts to every CancelChangeItems broadcast: it hides the panel, re-enables block clicks
        /// and restores the gameplay screen view.
        /// </summary>
        private void  HandleCancelHelp()
        {
            PanelDestroyItems.SetActive(false);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
        }
    }
}
