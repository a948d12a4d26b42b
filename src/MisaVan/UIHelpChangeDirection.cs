/*
 * Runs the booster that lets the player pick a new wind direction. Init registers the booster type
 * and stores the four direction buttons' positions, and each opening restores those positions
 * before replaying the animator. Opening disables block clicks, makes the button for the current
 * direction non-interactive and shows the chooser. Picking a direction passes it to GameLogic and
 * plays its animation, then after a one-second tween restores clicks and the gameplay screen view.
 * At game over, each remaining use flies an icon to the score panel and adds 100 points.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    [Serializable]
    public class UIHelpChangeDirection : UIBuyHelp
    {
        public Animator AnimatorChangeDirection;
        public Button BtnLeft;
        public Button BtnRight;
        public Button BtnUp;
        public Button BtnDown;
        public Button BtnChangeDirection;
        public Button BtnX;
        public GameObject PanelChooseDirection;

        /// <summary>
        /// Filled in Init, which must therefore run before the first opening; each opening resets
        /// the buttons to these values.
        /// </summary>
        private Vector3 positionBtnLeftOri;
        private Vector3 positionBtnRightOri;
        private Vector3 positionBtnUpOri;
        private Vector3 positionBtnDownOri;

        /// <summary>
        /// Lets only the first direction choice per opening through, and is reset each time the
        /// chooser opens.
        /// </summary>
        private bool isClicked;

        public void Init()
        {
            Init(BoosterType.BOOSTER1);

            positionBtnLeftOri = BtnLeft.transform.localPosition;
            positionBtnRightOri = BtnRight.transform.localPosition;
            positionBtnUpOri = BtnUp.transform.localPosition;
            positionBtnDownOri = BtnDown.transform.localPosition;

            // Places the close button exactly over the booster button, so closing happens where
            // opening did.
            BtnX.transform.position = BtnChangeDirection.transform.position;
        }

        public override void HandleBonusBoosterGameOver()
        {
            // The bonus is granted only when the booster is unlocked and uses remain.
            if (GameLogic.Instance.IsUnlockBoosterChangeDirection && GameLogic.Instance.TimeHelpChangeDirection > 0)
            {
                ParticleBonusScore.Play();

                // The scale tween serves as a one-second lead-in before the icons are spawned.
                PanelBonusGameOver.transform.DOScale(Vector3.one, 1).OnComplete(() =>
                {
                    // The loop bound is read before the count is zeroed below. The callbacks
                    // already scheduled still fire, so every remaining use is paid out once.
                    for (int i = 0; i < GameLogic.Instance.TimeHelpChangeDirection; i++)
                    {
                        var poolBooster = PoolBoosterImg.CreateObject();
                        poolBooster.transform.SetParent(PanelBonusGameOver.transform);
                        poolBooster.transform.localPosition = Vector3.zero;
                        poolBooster.transform.localScale = Vector3.one;

                        poolBooster.SetActive(true);
                        // Icon i flies for 0.5 + 0.5 * i seconds, so three uses arrive at 0.5, 1.0
                        // and 1.5 s. Each arrival adds 100 points and broadcasts the score gain.
                        poolBooster.transform.DOMove(PositionPanelScore.position, 0.5f + 0.5f * i).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            // After shrinking, the scale is restored and the icon deactivated, so
                            // the pooled object comes back at full size next time.
                            poolBooster.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                poolBooster.transform.localScale = Vector3.one;
                                poolBooster.SetActive(false);
                            });
                            GameLogic.Instance.Score += 100;
                            Singleton<EventBroadcast>.Instance.PlusScoreGameOver();
                        });
                    }
                    // Clearing the count keeps a second game-over call from granting the bonus
                    // again.
                    GameLogic.Instance.TimeHelpChangeDirection = 0;
                });
            }
        }

        public void OnBtnChangeDirection_Click()
        {
            // Re-enables the backdrop button, which a direction choice disables, so a tap outside
            // can cancel again.
            PanelChooseDirection.GetComponent<Button>().enabled = true;

            TrackingManager.TrackingTapButton(TapButtonName.btn_click_btn_booster1);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            // Tracking and sound still run when the booster is locked; nothing else does.
            if (!GameLogic.Instance.IsUnlockBoosterChangeDirection) return;

            isClicked = false;
            TxtDesEmptyBoard.gameObject.SetActive(false);
            // Unlike the other boosters, the empty-board text is always hidden here; only the
            // ignore-click panel depends on the board.
            if (GameLogic.Instance.IsNoGemsOnBoard())
            {
                PanelIgnoreClick.SetActive(false);
            }
            else
            {
                PanelIgnoreClick.SetActive(true);
            }

            BtnLeft.transform.localPosition = positionBtnLeftOri;
            BtnRight.transform.localPosition = positionBtnRightOri;
            BtnDown.transform.localPosition = positionBtnDownOri;
            BtnUp.transform.localPosition = positionBtnUpOri;

            PanelChooseDirection.SetActive(true);
            // Restarts the animator's default state from time 0, so repeated openings begin
            // identically.
            AnimatorChangeDirection.Play(HashId.None, 0, 0f);

            Direction currentDirection = GameLogic.Instance.CurrentDirection;
            // The current direction cannot be picked, so any accepted choice changes the wind.
            BtnLeft.interactable = currentDirection != Direction.LEFT;
            BtnRight.interactable = currentDirection != Direction.RIGHT;
            BtnUp.interactable = currentDirection != Direction.UP;
            BtnDown.interactable = currentDirection != Direction.DOWN;

            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);

            TrackingManager.TrackingScreenView(ScreenView.Scr_Booster1_UnLock);
        }

        public void HandleBtnX_Click()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            AnimatorChangeDirection.Play(HashId.CancelHelpDirection);
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_booster1);
        }

        public void OnBtnChoosedDirection_Click(Direction direction)
        {
            // The backdrop is disabled at the same time, so it cannot cancel while the direction
            // animation plays.
            if (isClicked) return;
            isClicked = true;
            PanelChooseDirection.GetComponent<Button>().enabled = false;

            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            GameLogic.Instance.ChangeDirection(direction);
            switch (direction)
            {
                case Direction.LEFT:
                    AnimatorChangeDirection.Play(HashId.DirectionLeft, 0, 0f);
                    break;
                case Direction.RIGHT:
                    AnimatorChangeDirection.Play(HashId.DirectionRight, 0, 0f);
                    break;
                case Direction.UP:
                    AnimatorChangeDirection.Play(HashId.DirectionUp, 0, 0f);
                    break;
                case Direction.DOWN:
                    AnimatorChangeDirection.Play(HashId.DirectionDown, 0, 0f);
                    break;
                default:
                    break;
            }

            // The scale tween on BtnX acts as a one-second delay before board clicks and the
            // gameplay screen view come back.
            BtnX.transform.DOScale(Vector3.one, 1).OnComplete(() =>
            {
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
                GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
            });
        }

        public override void AddListener()
        {
            base.AddListener();

            BtnChangeDirection.onClick.AddListener(OnBtnChangeDirection_Click);
            BtnX.onClick.AddListener(HandleBtnX_Click);

            PanelChooseDirection.GetComponent<Button>().onClick.AddListener(HandleBtnX_Click);
            // Each direction button passes its own Direction value to the shared handler.
            BtnLeft.onClick.AddListener(() => OnBtnChoosedDirection_Click(Direction.LEFT));
            BtnRight.onClick.AddListener(() => OnBtnChoosedDirection_Click(Direction.RIGHT));
            BtnUp.onClick.AddListener(() => OnBtnChoosedDirection_Click(Direction.UP));
            BtnDown.onClick.AddListener(() => OnBtnChoosedDirection_Click(Direction.DOWN));

            // The remaining-use count arrives through this event and is handled by the base
            // class's HandleSetTimeHelp.
            EventDispatcher.AddListener<int>(EventID.SetTimeHelpChangeDirection, HandleSetTimeHelp);
        }

        public override void RemoveListener()
        {
            base.RemoveListener();

            BtnChangeDirection.onClick.RemoveListener(OnBtnChangeDirection_Click);
            BtnX.onClick.RemoveListener(HandleBtnX_Click);

            PanelChooseDirection.GetComponent<Button>().onClick.RemoveListener(HandleBtnX_Click);
            BtnLeft.onClick.RemoveListener(() => OnBtnChoosedDirection_Click(Direction.LEFT));
            BtnRight.onClick.RemoveListener(() => OnBtnChoosedDirection_Click(Direction.RIGHT));
            BtnUp.onClick.RemoveListener(() => OnBtnChoosedDirection_Click(Direction.UP));
            BtnDown.onClick.RemoveListener(() => OnBtnChoosedDirection_Click(Direction.DOWN));

            EventDispatcher.RemoveListener<int>(EventID.SetTimeHelpChangeDirection, HandleSetTimeHelp);
        }
    }
}
