/*
 * Runs a horizontally swiped rules panel. The rule texts are filled in once at start. While a drag
 * is active, the page strip follows the pointer at a reduced rate, and on release it tweens one
 * page forward or back while indicator images mark the current page. StartMove must run before the
 * drag, because Update and StopMove measure against the pointer and strip positions it records.
 * While the object is enabled, block clicks are switched off and the advanced-mode page is
 * refreshed from the stored score. Closing hides the panel and returns the screen view to gameplay
 * for the current mode.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace MisaVan
{
    public class UIGuide : IEventListener
    {
        /// <summary>
        /// Every entry receives the same title text in SetupContentText.
        /// </summary>
        public Text[] TxtTitle;
        public Text TxtGuide1;
        public Text TxtGuide2;
        public Text TxtGuide3;
        public Text TxtGuide4;
        public Text TxtGuide5;
        public Text TxtGuide6;
        public Text TxtGuide7;
        public Text TxtGuide8;
        public Text TxtGuide9;
        public Text TxtGuide10;
        public Button BtnX;
        public Sprite[] SpriteIndex;
        public Image[] ImgIndex;

        public Image ImgDescriptionAdvanced;
        public Sprite SpriteBtnAdvanced;
        public Sprite SpriteDescriptionAdvanced;

        public GameObject PanelHelp;
        public RectTransform TranformGuide;

        /// <summary>
        /// Upper bound for currentIndex, which can reach this value itself, so pages run from 0 to
        /// 10.
        /// </summary>
        private int totalItem = 10;
        /// <summary>
        /// Width of one page in local units. Page n rests at x = -n * 900, so page 2 rests at
        /// -1800.
        /// </summary>
        private float widthItem = 900f;
        private bool isMove;
        private float xMouse;
        private float xGuide;
        /// <summary>
        /// Used twice: as the drag scale in Update and as the dead zone in StopMove that separates
        /// a swipe from a tap.
        /// </summary>
        private float offset = 0.2f;

        /// <summary>
        /// Stays within 0..totalItem, and ImgIndex must hold an entry at this index.
        /// </summary>
        private int currentIndex;

        public Animator BtnGuideAnimator;
        public GameObject ParticleGuide;


        public override void Start()
        {
            base.Start();
            // xGuide and currentIndex are still zero here. If the strip sits within offset of x =
            // 0, the page stays 0, and the strip is tweened to 0 with the first indicator lit.
            StopMove();

            SetupContentText();
        }

        public void SetupContentText()
        {
            for (int i = 0; i < TxtTitle.Length; i++)
            {
                TxtTitle[i].text = "Rules";
            }

            TxtGuide1.text = "In yer turn, place all Gems on yer side on the board. Mind the arrow for Wind's direction.";
            TxtGuide2.text = "The Wind start its turn by blowing Gems away according to the direction ye see on the flag.";
            TxtGuide3.text = "Get 3 or more gems of the same color in a row or column to make a match";
            TxtGuide4.text = "Finally, before new round starts, the Wind changes it's direction, randomly. Again, the flag will help ye know which one.";
            TxtGuide5.text = "If the adjacent cell is not empty, top Gem can't be moved.";
            TxtGuide6.text = "The more lines and colors ye match at the same time, the more score boost ye get.";
            TxtGuide7.text = "Plan for continuous matches, huge score boost is guaranteed.";
            TxtGuide8.text = "Match 5 gems or more in a line to create a magic star gem.";
            TxtGuide9.text = "Magic star gem can match with any others.";
        }

        private void CheckAdvanced()
        {
            // The score is written to prefs and then read back, so the check below reflects
            // GameLogic's current ScoreUnlockAdvanced.
            PlayerPrefs.SetInt("TotalScoreUnloclAdvancedMode", GameLogic.Instance.ScoreUnlockAdvanced);

            // The unlock threshold is 100. For example, a stored score of 40 shows "Get 60 more
            // score".
            if (PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode") >= 100)
            {
                ImgDescriptionAdvanced.sprite = SpriteDescriptionAdvanced;
                TxtGuide10.text = "ADVANCE MODE SPECIAL RULE \n Gems can be matched in diagonal line \n Board now has 6x6 cells.";
            }
            else
            {
                ImgDescriptionAdvanced.sprite = SpriteBtnAdvanced;
                TxtGuide10.text = string.Format("Get {0} more score in Classic Mode to unlock Advanced Mode!", 100 - PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode"));
            }

            // Resizes the image to the pixel size of whichever sprite was just chosen.
            ImgDescriptionAdvanced.SetNativeSize();
        }

        /// <summary>
        /// Resets every indicator to SpriteIndex[0], then marks only the one at index with
        /// SpriteIndex[1].
        /// </summary>
        public void SetImgIndex(int index)
        {
            for (int i = 0; i < ImgIndex.Length; i++)
            {
                ImgIndex[i].sprite = SpriteIndex[0];
            }
            ImgIndex[index].sprite = SpriteIndex[1];
        }

        public void StartMove()
        {
            isMove = true;

            // Captures the pointer x and strip x at drag start. Update offsets from both, and
            // StopMove compares against xGuide.
            xMouse = Input.mousePosition.x;
            xGuide = TranformGuide.localPosition.x;
        }

        public void StopMove()
        {
            isMove = false;

            // A strip that moved left by more than offset goes to the next page, and right goes to
            // the previous one. For example, with xGuide = -900 and the strip at -1000, -900 >
            // -999.8, so the index goes from 1 to 2 and the target becomes -1800.
            if (xGuide > TranformGuide.localPosition.x + offset)
            {
                if (currentIndex < totalItem)
                {
                    currentIndex++;
                }
            }
            else if (xGuide < TranformGuide.localPosition.x - offset)
            {
                if (currentIndex > 0)
                {
                    currentIndex--;
                }
            }

            // A 0.2 s tween to the page position. On completion the exact position is set again
            // with y and z forced to 0.
            TranformGuide.DOLocalMoveX(-currentIndex * widthItem, 0.2f).OnComplete(() =>
            {
                TranformGuide.transform.localPosition = new Vector3(-currentIndex * widthItem, 0, 0);
            }
);

            SetImgIndex(currentIndex);
        }

        private void Update()
        {
            if (!isMove) return;

            // The strip moves at a fifth of the pointer's movement. A pointer drag of 500 px left
            // moves it 100 units left from xGuide.
            TranformGuide.transform.localPosition = new Vector3(xGuide + (offset * (Input.mousePosition.x - xMouse)), 0, 0);
        }

        private void OnEnable()
        {
            // Board block clicks stay disabled while the guide is visible, and OnDisable turns
            // them back on.
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(isCanClick: false);

            CheckAdvanced();
        }

        private void OnDisable()
        {
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(isCanClick: true);
        }

        public void HandleCloseGuide()
        {
            // GetInt returns 0 for a missing key, so the button highlight shows until a positive
            // value is stored.
            if (PlayerPrefs.GetInt("ShowParticleGuide") <= 0)
            {
                BtnGuideAnimator.enabled = true;
                ParticleGuide.SetActive(true);
            }

            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);

            PanelHelp.SetActive(false);
            // Switches the screen view back to the gameplay view that matches the current game
            // mode.
            GameLogic.Instance.CurrentScreenView = GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC ? ScreenView.Scr_GamePlay_Classic : ScreenView.Scr_GamePlay_Advanced;
            TrackingManager.TrackingTapButton(TapButtonName.btn_close_guide);
        }

        public override void AddListener()
        {
            BtnX.onClick.AddListener(HandleCloseGuide);
        }

        public override void RemoveListener()
        {
            BtnX.onClick.RemoveListener(HandleCloseGuide);
        }
    }
}
