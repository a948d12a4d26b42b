/*
 * Runs the leaderboard and achievements panel with three tabs: Classic, Advanced and Achievements.
 * A tab tap goes to LoadData. If that tab was already requested, it calls ShowDataGameCenter
 * straight away. Otherwise LoadDataGameCenter checks the connection and sign-in and shows a
 * spinner, then GameCenterManager is asked to load, and the ShowDataGameCenter event later fills
 * the view. currentTab and the three isLoaded flags are shared between these paths, and closing
 * the panel clears the flags so the next visit requests again. Listeners are attached in Start and
 * detached in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    public class UIGameCenter : MonoBehaviour
    {
        /// <summary>
        /// Index 0, 1 and 2 stand for Classic, Advanced and Achievements, matching ShowTab and the
        /// labels set in Init; TxtTabs uses the same order and must be at least as long.
        /// </summary>
        public Image[] ImgTabs;
        public Sprite[] SpriteTab;
        public Button TabLeaderboardClassic;
        public Button TabLeaderboardAdvanced;
        public Button TabAchievement;
        /// <summary>
        /// Written by LoadData before any load starts and read by ShowDataGameCenter and
        /// SetupUserInfo to decide what is shown; closing the panel does not reset it.
        /// </summary>
        public TabsGameCenter currentTab;
        public Button BtnCloseLeaderboard;
        public ItemLeaderboard LeaderboardUser;
        public GameObject PanelLeaderboad;
        public ScrollViewLeaderboard ScrollViewLeaderboardScript;
        public GameObject ScrollViewAchievement;
        public GameObject ScrollViewLeaderboard;
        public GameObject LoadingLeaderboard;
        public Text[] TxtTabs;
        public Text TxtTitle;
        /// <summary>
        /// Text colours for the highlighted tab and for the others, applied in SetImgChoosedTab.
        /// </summary>
        private Color32 colorChoosedTab = new Color32(206, 86, 50, 255);
        private Color32 colorNoChoosedTab = new Color32(49, 153, 155, 255);
        /// <summary>
        /// Each flag is set when its load request is sent, not when data arrives, so a later tap on
        /// that tab shows the view through ShowDataGameCenter rather than asking again;
        /// HandleCloseLeaderboard clears all three.
        /// </summary>
        private bool isLoadedClassic;
        private bool isLoadedAdvanced;
        private bool isLoadedAchievement;
        /// <summary>
        /// Expected to hold seven items, filled by SetupAchievement in the same order as
        /// GameCenterManager's ListProcessAchievement.
        /// </summary>
        public ItemAchievement[] ItemAchievement;

        void Start()
        {
            // Init runs first so the tab labels exist before any tap can reach SetImgChoosedTab,
            // which copies a label into the title.
            Init();
            AddListener();
        }

        void Init()
        {
            // These labels are later read back by SetImgChoosedTab, so the title follows whatever
            // text is set here.
            TxtTabs[0].text = "Classic";
            TxtTabs[1].text = "Advanced";
            TxtTabs[2].text = "Achievements";
            TxtTitle.text = "Classic".ToUpper();
        }

        void OnDestroy()
        {
            RemoveListerner();
        }

        void AddListener()
        {
            BtnCloseLeaderboard.onClick.AddListener(HandleCloseLeaderboard);

            // Each tab passes its own enum value into LoadData; these lambdas are anonymous, which
            // is why RemoveListerner clears the tab buttons with RemoveAllListeners.
            TabLeaderboardClassic.onClick.AddListener(() => { LoadData(TabsGameCenter.LEADERBOARD_CLASSIC); });
            TabLeaderboardAdvanced.onClick.AddListener(() => { LoadData(TabsGameCenter.LEADERBOARD_ADVANCED); });
            TabAchievement.onClick.AddListener(() => { LoadData(TabsGameCenter.ACHIEVEMENTS); });

            // Receives the finished-load notice for a tab and goes through the same
            // ShowDataGameCenter guard as a cached tap.
            EventDispatcher.AddListener<TabsGameCenter>(EventID.ShowDataGameCenter, ShowDataGameCenter);
        }

        void RemoveListerner()
        {
            BtnCloseLeaderboard.onClick.RemoveListener(HandleCloseLeaderboard);

            // The tab handlers were added as lambdas and cannot be matched by reference, so every
            // listener on these buttons is cleared instead.
            TabLeaderboardClassic.onClick.RemoveAllListeners();
            TabLeaderboardAdvanced.onClick.RemoveAllListeners();
            TabAchievement.onClick.RemoveAllListeners();

            // Pairs with the subscription in AddListener, using the same event id and method.
            EventDispatcher.RemoveListener<TabsGameCenter>(EventID.ShowDataGameCenter, ShowDataGameCenter);
        }

        /// <summary>
        /// Fills the player's own row for the current leaderboard tab; it is only called from the
        /// two leaderboard cases of ShowDataGameCenter, so the ACHIEVEMENTS value never reaches the
        /// first switch.
        /// </summary>
        void SetupUserInfo()
        {
            try
            {
                LeaderboardUser.gameObject.SetActive(true);
                LeaderboardUser.TxtName.text = Social.localUser.userName;

                // Stays 0 when the manager has no score for this board, and 0 then falls into the
                // default badge below.
                int rankUser = 0;
                switch (currentTab)
                {
                    case TabsGameCenter.LEADERBOARD_CLASSIC:
                        if (Singleton<GameCenterManager>.Instance.ScoreUserClassic != null)
                        {
                            rankUser = Singleton<GameCenterManager>.Instance.ScoreUserClassic.rank;
                            LeaderboardUser.TxtRank.text = "#" + Singleton<GameCenterManager>.Instance.ScoreUserClassic.rank;
                            LeaderboardUser.TxtScore.text = Singleton<GameCenterManager>.Instance.ScoreUserClassic.formattedValue;
                        }
                        else
                        {
                            rankUser = 0;
                            LeaderboardUser.TxtRank.text = "#0";
                            LeaderboardUser.TxtScore.text = "0";
                        }
                        break;
                    case TabsGameCenter.LEADERBOARD_ADVANCED:
                        if (Singleton<GameCenterManager>.Instance.ScoreUserAdvanced != null)
                        {
                            rankUser = Singleton<GameCenterManager>.Instance.ScoreUserAdvanced.rank;
                            LeaderboardUser.TxtRank.text = "#" + Singleton<GameCenterManager>.Instance.ScoreUserAdvanced.rank;
                            LeaderboardUser.TxtScore.text = Singleton<GameCenterManager>.Instance.ScoreUserAdvanced.formattedValue;
                        }
                        else
                        {
                            rankUser = 0;
                            LeaderboardUser.TxtRank.text = "#0";
                            LeaderboardUser.TxtScore.text = "0";
                        }
                        break;
                }

                // Ranks 1 to 3 get their own badge sprite, SpriteRank[0] to [2], at the special
                // position. Any other rank, including 0, gets SpriteRank[3] at the normal
                // position. For example, rank 2 takes SpriteRank[1] and rank 57 takes
                // SpriteRank[3]. SpriteRank therefore needs at least four entries.
                switch (rankUser)
                {
                    case 1:
                        LeaderboardUser.ImgRank.sprite = LeaderboardUser.SpriteRank[0];
                        LeaderboardUser.ImgRank.transform.localPosition = LeaderboardUser.PositionSpecial.localPosition;
                        break;
                    case 2:
                        LeaderboardUser.ImgRank.sprite = LeaderboardUser.SpriteRank[1];
                        LeaderboardUser.ImgRank.transform.localPosition = LeaderboardUser.PositionSpecial.localPosition;
                        break;
                    case 3:
                        LeaderboardUser.ImgRank.sprite = LeaderboardUser.SpriteRank[2];
                        LeaderboardUser.ImgRank.transform.localPosition = LeaderboardUser.PositionSpecial.localPosition;
                        break;
                    default:
                       LeaderboardUser.ImgRank.sprite=LeaderboardUser.SpriteRank[3];
                        LeaderboardUser.ImgRank.transform.localPosition=LeaderboardUser.PositionNormal.localPosition;
                        break;
                }

                // The Image is resized to the sprite just assigned, since the badge sprites can
                // differ in size.
                LeaderboardUser.ImgRank.SetNativeSize();
            }
            catch (Exception e)
            {
                // Any failure, such as a missing sprite entry or a null reference, is logged and
                // leaves the row partly filled rather than stopping the caller.
                Debug.Log("EXception: " + e);
            }
        }

        /// <summary>
        /// Closes the panel and returns the screen state to home.
        /// </summary>
        public void HandleCloseLeaderboard()
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
            // Clearing the flags makes the next visit request fresh data for every tab.
            isLoadedClassic = false;
            isLoadedAdvanced = false;
            isLoadedAchievement = false;
            // Resets the highlight and the title to Classic for the next opening.
            ShowTab(TabsGameCenter.LEADERBOARD_CLASSIC);
            // With the panel inactive, ShowDataGameCenter drops any load that finishes after
            // closing.
            PanelLeaderboad.SetActive(false);
            GameLogic.Instance.CurrentScreenView = ScreenView.Scr_Home;
        }

        /// <summary>
        /// First resets every tab to SpriteTab[0] and the unchosen colour, then marks only the
        /// given index with SpriteTab[1] and the chosen colour. For example, index 1 highlights
        /// Advanced and sets the title to "ADVANCED".
        /// </summary>
        void SetImgChoosedTab(int index)
        {
            for (int i = 0; i < ImgTabs.Length; i++)
            {
                ImgTabs[i].sprite = SpriteTab[0];
                TxtTabs[i].color = colorNoChoosedTab;
            }
            ImgTabs[index].sprite=SpriteTab[1];
            TxtTabs[index].color=colorChoosedTab;
            TxtTitle.text = TxtTabs[index].text.ToUpper();
        }

        /// <summary>
        /// Returns true only when there is a connection and the player is signed in. In that case
        /// it opens the panel, hides both scroll views and shows the spinner, which
        /// ShowDataGameCenter hides again. On no connection, it broadcasts the failure notice and
        /// returns false. When not signed in, it starts sign-in, shows a message and returns false.
        /// </summary>
        public bool LoadDataGameCenter()
        {
            if (!GameLogic.Instance.IsInternetConnection())
            {
                // show notice internet connection failed!
                Singleton<EventBroadcast>.Instance.InternetConnectionFailed();
                return false;
            }


            if (!Singleton<GameCenterManager>.Instance.IsAuthenticate)
            {
                Debug.Log("Can't authenticate google paly game");
                // Sign-in is started here, but this tap still returns false, so the player has to
                // tap again after signing in.
                Singleton<GameCenterManager>.Instance.AuthenticateToGameCenter();
                Singleton<EventBroadcast>.Instance.ShowInfo("You have to login Google Play services first!");
                return false;
            }


            PanelLeaderboad.SetActive(true);
            ScrollViewAchievement.SetActive(false);
            ScrollViewLeaderboard.SetActive(false);
            LoadingLeaderboard.SetActive(true);
            Debug.Log("Loading Data GameCenter");
            return true;
        }

        /// <summary>
        /// For an already requested tab, the data is shown at once, unless that tab's load is still
        /// under way. Otherwise a load is requested and the data appears later through the
        /// ShowDataGameCenter event. The tab highlight changes right away in both cases.
        /// </summary>
        public void LoadData(TabsGameCenter tabName)
        {
            try 
            {
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxTouchButton);
                // The tab still loading is left to its load; its data is not there to show yet.
                if (tabName == currentTab && LoadingLeaderboard.activeInHierarchy)
                {
                    return;
                }
                // The chosen tab is recorded first, so a load that ends late for another tab is not
                // shown under this one.
                currentTab = tabName;
                switch (tabName)
                {
                    case TabsGameCenter.LEADERBOARD_CLASSIC:
                        if (isLoadedClassic)
                        {
                            ShowDataGameCenter(TabsGameCenter.LEADERBOARD_CLASSIC);
                        }
                        else
                        {                       
                            // Returning here leaves the flag false and the highlight unchanged, so
                            // the next tap tries the load again; currentTab has already been
                            // changed, though.
                            if (!LoadDataGameCenter())
                            {
                                return;
                            }
                            // The flag is set before the load call, so a tap while waiting finds
                            // it true.
                            isLoadedClassic = true;
                            Singleton<GameCenterManager>.Instance.LoadLeaderboardClassic();
                        }
                
                        // The highlight moves right away, before any data has arrived.
                        ShowTab(TabsGameCenter.LEADERBOARD_CLASSIC);
                        break;
                
                    case TabsGameCenter.LEADERBOARD_ADVANCED:
                        if (isLoadedAdvanced)
                        {
                            ShowDataGameCenter(TabsGameCenter.LEADERBOARD_ADVANCED);
                        }
                        else
                        {
                            if (!LoadDataGameCenter())
                            {
                                return;
                            }
                            isLoadedAdvanced = true;
                            // The Advanced load follows the same steps as Classic, using its own
                            // flag.
                            Singleton<GameCenterManager>.Instance.LoadLeaderboardAdvanced();
                        }
                
                        ShowTab(TabsGameCenter.LEADERBOARD_ADVANCED);
                        break;
                
                    case TabsGameCenter.ACHIEVEMENTS:
                        if (isLoadedAchievement)
                        {
                            ShowDataGameCenter(TabsGameCenter.ACHIEVEMENTS);
                        }
                        else
                        {
                            if (!LoadDataGameCenter())
                            {
                                return;
                            }
                            isLoadedAchievement = true;
                            // The Achievements load follows the same steps as the leaderboards;
                            // its result is read in SetupAchievement.
                            Singleton<GameCenterManager>.Instance.LoadAchievements();
                        }
                        
                        ShowTab(TabsGameCenter.ACHIEVEMENTS);
                        break;
                }
                
            }
            catch (Exception)
            {
            }
           
        }

        /// <summary>
        /// Shared by cached taps and the load-finished event. It hides the spinner before building
        /// any view; LoadData has already recorded currentTab, which SetupUserInfo reads.
        /// </summary>
        public void ShowDataGameCenter(TabsGameCenter tabName)
        {
            // A load for a tab no longer chosen, or for a closed panel, is not shown.
            if (tabName != currentTab || !PanelLeaderboad.activeSelf)
            {
                return;
            }
            // The spinner is hidden before the view for the tab is built.
            LoadingLeaderboard.SetActive(false);
            switch (tabName)
            {
                case TabsGameCenter.LEADERBOARD_CLASSIC:
                    ScrollViewAchievement.SetActive(false);
                    ScrollViewLeaderboard.SetActive(true);
                    // The player row is filled before the list, and it reads currentTab to pick
                    // the Classic or Advanced score.
                    SetupUserInfo();
                    ScrollViewLeaderboardScript.SetDataLeaderboardClassic();
                    // Tells the manager which board is on screen; the achievements case does not
                    // update this value.
                    Singleton<GameCenterManager>.Instance.CurrentGameCenterTab = TabsGameCenter.LEADERBOARD_CLASSIC;
                    TrackingManager.TrackingScreenView(ScreenView.Scr_Leaderboard_Classic);
                    TrackingManager.TrackingTapButton(TapButtonName.btn_leaderboard_classic);
                    break;
                case TabsGameCenter.LEADERBOARD_ADVANCED:
                    ScrollViewAchievement.SetActive(false);
                    ScrollViewLeaderboard.SetActive(true);
                    SetupUserInfo();
                    ScrollViewLeaderboardScript.SetDataLeaderboardAdvanced();
                    Singleton<GameCenterManager>.Instance.CurrentGameCenterTab = TabsGameCenter.LEADERBOARD_ADVANCED;
                    TrackingManager.TrackingScreenView(ScreenView.Scr_Leaderboard_Advance);
                    TrackingManager.TrackingTapButton(TapButtonName.btn_leaderboard_advanced);
                    break;
                case TabsGameCenter.ACHIEVEMENTS:
                    ScrollViewAchievement.SetActive(true);
                    ScrollViewLeaderboard.SetActive(false);
                    // The player row only belongs to the leaderboards, so it is hidden here.
                    LeaderboardUser.gameObject.SetActive(false);
                    SetupAchievement();
                    // Show achievements
                    TrackingManager.TrackingScreenView(ScreenView.Scr_Achievements);
                    TrackingManager.TrackingTapButton(TapButtonName.btn_achievements);
                    break;
            }
        }

        /// <summary>
        /// Maps each tab to its index in ImgTabs and TxtTabs: Classic is 0, Advanced 1 and
        /// Achievements 2. Any other value changes nothing.
        /// </summary>
        public void ShowTab(TabsGameCenter tabShow)
        {
            switch (tabShow)
            {
                case TabsGameCenter.LEADERBOARD_CLASSIC:
                    SetImgChoosedTab(0);
                    break;
                case TabsGameCenter.LEADERBOARD_ADVANCED:
                    SetImgChoosedTab(1);
                    break;
                case TabsGameCenter.ACHIEVEMENTS:
                    SetImgChoosedTab(2);
                    break;
            }
        }

        /// <summary>
        /// Item i uses ListProcessAchievement[i], and both lists need at least seven entries. Each
        /// entry's Index chooses the description line from its text array and is also passed as the
        /// star count. For example, entry 1 with Index 2 shows the third DoubleLines string and
        /// calls SetNumberStar(2). Index must stay inside the bounds of each text array.
        /// </summary>
        void SetupAchievement()
        {
            ItemAchievement[0].TxtDescription.text = UIText.Achievements.Highscore[Singleton<GameCenterManager>.Instance.ListProcessAchievement[0].Index];
            ItemAchievement[1].TxtDescription.text = UIText.Achievements.DoubleLines[Singleton<GameCenterManager>.Instance.ListProcessAchievement[1].Index];
            ItemAchievement[2].TxtDescription.text = UIText.Achievements.TripleLines[Singleton<GameCenterManager>.Instance.ListProcessAchievement[2].Index];
            ItemAchievement[3].TxtDescription.text = UIText.Achievements.QuadraLines[Singleton<GameCenterManager>.Instance.ListProcessAchievement[3].Index];
            ItemAchievement[4].TxtDescription.text = UIText.Achievements.PentaLines[Singleton<GameCenterManager>.Instance.ListProcessAchievement[4].Index];
            ItemAchievement[5].TxtDescription.text = UIText.Achievements.MegaLines[Singleton<GameCenterManager>.Instance.ListProcessAchievement[5].Index];
            ItemAchievement[6].TxtDescription.text = UIText.Achievements.Rainbows[Singleton<GameCenterManager>.Instance.ListProcessAchievement[6].Index];

            // Percent is on a 0 to 100 scale and fillAmount is on 0 to 1, so 45 becomes 0.45. The
            // cast is needed because Percent is a double and fillAmount a float.
            ItemAchievement[0].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[0].Percent / 100;
            ItemAchievement[1].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[1].Percent / 100;
            ItemAchievement[2].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[2].Percent / 100;
            ItemAchievement[3].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[3].Percent / 100;
            ItemAchievement[4].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[4].Percent / 100;
            ItemAchievement[5].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[5].Percent / 100;
            ItemAchievement[6].PercentProcess.fillAmount = (float)Singleton<GameCenterManager>.Instance.ListProcessAchievement[6].Percent / 100;
            
            // The same Index that chose the description sets how many stars are shown.
            ItemAchievement[0].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[0].Index);
            ItemAchievement[1].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[1].Index);
            ItemAchievement[2].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[2].Index);
            ItemAchievement[3].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[3].Index);
            ItemAchievement[4].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[4].Index);
            ItemAchievement[5].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[5].Index);
            ItemAchievement[6].StartScript.SetNumberStar(Singleton<GameCenterManager>.Instance.ListProcessAchievement[6].Index);
        }
    }
}
