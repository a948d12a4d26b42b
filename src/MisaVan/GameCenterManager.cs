/*
 * Connects the game to Google Play Games through Unity's Social API. Start fills the achievement
 * and leaderboard ID tables and activates the Play Games platform. AuthenticateToGameCenter then
 * signs the player in and records whether it worked. Scores and achievement progress are pushed
 * from the statistics on GameLogic.Instance, and each achievement category is a tier array whose
 * progress is reported as a capped percentage. Data comes back through chained callbacks: top
 * scores, then their user profiles, then the local player's own entry, and only then is
 * EventBroadcast told the public lists are ready to read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace MisaVan
{
    /// <summary>
    /// Other code can reach it through Singleton&lt;GameCenterManager&gt;.Instance, the same way
    /// this class reaches EventBroadcast. It relies on Unity calling Start before any public
    /// method, because every ID field stays empty or null until then.
    /// </summary>
    public class GameCenterManager : Singleton<GameCenterManager>
    {
        // id Achievements
        string[] achievementId_highscore;
        /// <summary>
        /// Each category array is indexed with the same tier index as the matching
        /// AchievementCondiction threshold array in ReportAchievement. An array must therefore hold
        /// at least as many IDs as that category has thresholds.
        /// </summary>
        string[] achievementId_DoubleLines;
        string[] achievementId_TripleLines;
        string[] achievementId_QuadroLines;
        string[] achievementId_PentaLines;
        string[] achievementId_MegaLines;
        string[] achievementId_RainbowGem;

        // id Leaderboard
        string leaderboardClassicID = string.Empty;
        /// <summary>
        /// Both board IDs stay empty until Start runs InitIdLeaderboard, so a post or load made
        /// earlier would use an empty ID.
        /// </summary>
        string leaderboardAdventureID = string.Empty;
        // end

        // score of user
        public IScore ScoreUserClassic;
        /// <summary>
        /// LoadUser sets these only when the single player-centered entry it gets back belongs to
        /// the signed-in user. Otherwise they keep their previous value, which is null until the
        /// first match.
        /// </summary>
        public IScore ScoreUserAdvanced;
        // end

        // list to check & load data
        public List<IAchievement> Achievements = new List<IAchievement>();
        /// <summary>
        /// LoadAchievements replaces this list as a whole, and CheckProcess scans it to match
        /// loaded progress against the ID tables.
        /// </summary>
        public List<IScore> LeaderboardClassic = new List<IScore>();
        /// <summary>
        /// Cleared at the start of each leaderboard load and refilled inside the score callback, so
        /// a list reads empty until that request returns.
        /// </summary>
        public List<IScore> LeaderboardAdvanced = new List<IScore>();
        /// <summary>
        /// Holds the profiles Social.LoadUsers returns for the IDs collected from the matching
        /// score list, appended in the order the service hands them back.
        /// </summary>
        public List<IUserProfile> UserNameClassic = new List<IUserProfile>();
        public List<IUserProfile> UserNameAdvanced = new List<IUserProfile>();
        /// <summary>
        /// One entry per achievement category. Index is a tier position in that category's ID
        /// array, and Percent is the completion the service reported for that tier.
        /// </summary>
        [Serializable]
        public struct ProcessAchivement
        {
            public int Index;
            public double Percent;
        }
        /// <summary>
        /// Rebuilt by CheckProcessAchievements with one entry per category, seven in all, in the
        /// order highscore, double, triple, quadro, penta, mega, rainbow gem.
        /// </summary>
        [HideInInspector]
        public List<ProcessAchivement> ListProcessAchievement = new List<ProcessAchivement>();
        // end

        // is authenticate
        bool isAuthenticate;
        /// <summary>
        /// Read-only view of the sign-in result. Only the authentication callback writes the
        /// backing field, and only ShowLeaderboard and ShowAchievement consult it; posting,
        /// reporting and loading do not check it.
        /// </summary>
        public bool IsAuthenticate { get { return isAuthenticate; } }
        // end

        [HideInInspector]
        public TabsGameCenter CurrentGameCenterTab;

        /// <summary>
        /// Page sizes for the top-score requests. Start overwrites both with 100, so any value set
        /// before Start runs is lost.
        /// </summary>
        [HideInInspector]
        public int NumberLoadClassic = 0;
        [HideInInspector]
        public int NumberLoadAdvance = 0;
        [HideInInspector]
        public struct ScoreTest
        {
            public string rank;
            public string userID;
            public string formattedValue;
            public string userName;
        }
        public List<ScoreTest> ScoreTestList = new List<ScoreTest>();
        /// <summary>
        /// Fills the seven category ID tables. The position of an ID inside its array is the tier
        /// index that ReportAchievement and CheckProcess use.
        /// </summary>
        void InitIdAchievement()
        {
            //achievement for highscore
            achievementId_highscore =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_1",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_2",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_3",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_4",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_5",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_6",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_7",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_8",
                "YOUR_ACHIEVEMENT_ID_HIGHSCORE_9"
            };
            //achievement for double lines combo
            achievementId_DoubleLines =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_DOUBLE_LINES_1",
                "YOUR_ACHIEVEMENT_ID_DOUBLE_LINES_2",
                "YOUR_ACHIEVEMENT_ID_DOUBLE_LINES_3",
                "YOUR_ACHIEVEMENT_ID_DOUBLE_LINES_4",
                "YOUR_ACHIEVEMENT_ID_DOUBLE_LINES_5",
                "YOUR_ACHIEVEMENT_ID_DOUBLE_LINES_6"
            };
            //achievement for triple lines combo
            achievementId_TripleLines =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_TRIPLE_LINES_1",
                "YOUR_ACHIEVEMENT_ID_TRIPLE_LINES_2",
                "YOUR_ACHIEVEMENT_ID_TRIPLE_LINES_3",
                "YOUR_ACHIEVEMENT_ID_TRIPLE_LINES_4",
                "YOUR_ACHIEVEMENT_ID_TRIPLE_LINES_5",
                "YOUR_ACHIEVEMENT_ID_TRIPLE_LINES_6"
            };
            //achievement for quadruple lines combo
            achievementId_QuadroLines =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_QUADRO_LINES_1",
                "YOUR_ACHIEVEMENT_ID_QUADRO_LINES_2",
                "YOUR_ACHIEVEMENT_ID_QUADRO_LINES_3",
                "YOUR_ACHIEVEMENT_ID_QUADRO_LINES_4",
                "YOUR_ACHIEVEMENT_ID_QUADRO_LINES_5",
                "YOUR_ACHIEVEMENT_ID_QUADRO_LINES_6"
            };
            //achievement for pentagon lines combo
            achievementId_PentaLines =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_PENTA_LINES_1",
                "YOUR_ACHIEVEMENT_ID_PENTA_LINES_2",
                "YOUR_ACHIEVEMENT_ID_PENTA_LINES_3",
                "YOUR_ACHIEVEMENT_ID_PENTA_LINES_4",
                "YOUR_ACHIEVEMENT_ID_PENTA_LINES_5",
                "YOUR_ACHIEVEMENT_ID_PENTA_LINES_6"
            };
            //achievement for mega lines combo
            achievementId_MegaLines =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_MEGA_LINES_1",
                "YOUR_ACHIEVEMENT_ID_MEGA_LINES_2",
                "YOUR_ACHIEVEMENT_ID_MEGA_LINES_3",
                "YOUR_ACHIEVEMENT_ID_MEGA_LINES_4",
                "YOUR_ACHIEVEMENT_ID_MEGA_LINES_5",
                "YOUR_ACHIEVEMENT_ID_MEGA_LINES_6"
            };
            //achievement for create rainbow gem
            achievementId_RainbowGem =
            new string[]
            {
                "YOUR_ACHIEVEMENT_ID_RAINBOW_GEM_1",
                "YOUR_ACHIEVEMENT_ID_RAINBOW_GEM_2",
                "YOUR_ACHIEVEMENT_ID_RAINBOW_GEM_3",
                "YOUR_ACHIEVEMENT_ID_RAINBOW_GEM_4",
                "YOUR_ACHIEVEMENT_ID_RAINBOW_GEM_5"
            };
        }

        /// <summary>
        /// Sets the two board IDs used both for posting scores and for loading leaderboards.
        /// </summary>
        void InitIdLeaderboard()
        {
            leaderboardClassicID = "YOUR_LEADERBOARD_ID_CLASSIC";
            leaderboardAdventureID = "YOUR_LEADERBOARD_ID_ADVENTURE";
        }
        // end

        // start of init
        void Start()
        {
            // The ID tables are built here because the post, report and load methods read them
            // without checking whether they are set.
            InitIdLeaderboard();
            InitIdAchievement();
            NumberLoadClassic = 100;
            NumberLoadAdvance = 100;
            // Activate makes Play Games the active Social platform, so the Social.* calls in this
            // class go to Google Play Games.
            GooglePlayGames.PlayGamesPlatform.Activate();
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        }
        // end

        // authenticaate
        public void AuthenticateToGameCenter()
        {
            // The result arrives later, in the callback. Until it fires, isAuthenticate keeps its
            // previous value, which is false at start.
            Debug.Log("Call to authenticate to google play services");

            // Authenticate to Google Play using the PGS API
            Social.localUser.Authenticate(success =>
            {
                // A failed attempt resets the flag to false, so a retry that fails also closes the
                // two Show methods again.
                if (success)
                {
                    Debug.Log("Authentication successful");
                    isAuthenticate = true;
                }
                else
                {
                    Debug.Log("Authentication failed");
                    isAuthenticate = false;
                }
            });
        }
        // end
        public void PostScore2Mode()
        {
            // Posts both stored bests, skipping any mode whose best is zero or less, so a mode
            // never played sends nothing. The two reports are independent, and one failing does
            // not stop the other.
            if (GameLogic.Instance.HighestScoreClassic > 0)
            {
                Social.ReportScore(GameLogic.Instance.HighestScoreClassic, leaderboardClassicID, success =>
                {
                    if (success)
                    {
                        Debug.Log("Posted HighestScoreClassic successful" + GameLogic.Instance.HighestScoreClassic);
                    }
                    else
                    {
                        Debug.Log("Failed to post score");
                    }
                });
            }
            if (GameLogic.Instance.HighestScoreAdventure > 0)
            {
                Social.ReportScore(GameLogic.Instance.HighestScoreAdventure, leaderboardAdventureID, success =>
                {
                    if (success)
                    {
                        Debug.Log("Posted HighestScoreAdventure successful" + GameLogic.Instance.HighestScoreAdventure);
                    }
                    else
                    {
                        Debug.Log("Failed to post score");
                    }
                });
            }
        }
        // post gameplay score
        public void PostScoreToLeaderboard()
        {
            GameLogic userData = GameLogic.Instance;
            // Any mode other than CLASSIC maps to the adventure board.
            string leaderboardID = userData.CurrentGameMode == GameMode.CLASSIC ? leaderboardClassicID : leaderboardAdventureID;
            // Sends the stored best for the current mode, not the score of a single round. Unlike
            // PostScore2Mode, a zero best is still sent.
            int score = userData.CurrentGameMode == GameMode.CLASSIC ? userData.HighestScoreClassic : userData.HighestScoreAdventure;
            Debug.Log("Posted score to leaderboard: " + score);
            //Posting score
            Social.ReportScore(score, leaderboardID, success =>
            {
                if (success)
                {
                    Debug.Log("Posted score successful" + score);
                }
                else
                {
                    Debug.Log("Failed to post score");
                }
            });
        }
        /// <summary>
        /// Opens the platform's own leaderboard screen only after a successful sign-in. Otherwise
        /// it shows a message through EventBroadcast instead.
        /// </summary>
        public void ShowLeaderboard()
        {
            if (isAuthenticate)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                Singleton<EventBroadcast>.Instance.ShowInfo("Game Center Unavailable \n Player is not signed in.");
                Debug.Log("Game center is not authenticate");
            }
        }

        /// <summary>
        /// Same sign-in gate as ShowLeaderboard, applied to the achievements screen.
        /// </summary>
        public void ShowAchievement()
        {
            if (isAuthenticate)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Singleton<EventBroadcast>.Instance.ShowInfo("Game Center Unavailable \n Player is not signed in.");
                Debug.Log("Game center is not authenticate");
            }
        }

        /// <summary>
        /// Walks seven categories with one pattern. For each tier, progress is the player's stat
        /// divided by that tier's threshold, capped at 1, turned into a whole percentage and
        /// reported when above zero. Reached tiers are counted, and the first time on this device
        /// they are also logged through TrackingManager. Every call reports every tier that has
        /// progress again, including ones already complete.
        /// </summary>
        public void ReportAchievement()
        {
            int totalAchievementGot = 0;
            GameLogic userData = GameLogic.Instance;
            // Highscore tiers use the better of the two mode bests; for example, classic 800 and
            // adventure 1200 gives 1200.
            int highestScore = userData.HighestScoreClassic > userData.HighestScoreAdventure ? userData.HighestScoreClassic : userData.HighestScoreAdventure;

            //Loop through the achievementID array
            //porcess achievement for highest score
            for (int i = 0; i < AchievementCondiction.HighScore.Length; i++)
            {
                // Progress toward one tier is the best score over that tier's threshold, e.g. 1500
                // / 2000 = 0.75, reported as 75.
                double process = (float)highestScore / (float)AchievementCondiction.HighScore[i];

                // A ratio at or over the threshold is capped, so completion is reported as exactly
                // 100 rather than, say, 150.
                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    // PlayerPrefs.GetInt returns 0 for a missing key, so the unlock event is
                    // tracked only the first time a tier is reached on this device. The flag is
                    // kept per tier index rather than per ID.
                    if (PlayerPrefs.GetInt("HighScore" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("HighScore" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "HighScore" + AchievementCondiction.HighScore[i]);
                    }
                }

                // The int cast truncates toward zero, so 0.999 becomes 99 and a tier shows 100
                // only once the stat truly meets the threshold. A ratio under 0.01, such as 1 of
                // 300, becomes 0 and is skipped below.
                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_highscore[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            //porcess achievement for double combos
            int doubleLines = userData.TotalCombo2;
            // Same pattern using TotalCombo2 against the DoubleLines thresholds; for example, 14
            // double combos against a threshold of 20 reports 70.
            for (int i = 0; i < AchievementCondiction.DoubleLines.Length; i++)
            {
                // Both operands are cast to float so the division keeps its fraction; with plain
                // ints, 14 / 20 would give 0.
                double process = (float)doubleLines / (float)AchievementCondiction.DoubleLines[i];

                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    if (PlayerPrefs.GetInt("DoubleLines" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("DoubleLines" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "DoubleLines" + AchievementCondiction.DoubleLines[i]);
                    }
                }

                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_DoubleLines[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            //porcess achievement for triple combos
            int tripleLines = userData.TotalCombo3;
            // Same pattern using TotalCombo3 against the TripleLines thresholds and IDs.
            for (int i = 0; i < AchievementCondiction.TripleLines.Length; i++)
            {
                double process = (float)tripleLines / (float)AchievementCondiction.TripleLines[i];

                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    if (PlayerPrefs.GetInt("TripleLines" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("TripleLines" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "TripleLines" + AchievementCondiction.TripleLines[i]);
                    }
                }

                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_TripleLines[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            //porcess achievement for quadruple combos
            int quadroLines = userData.TotalCombo4;
            // Same pattern using TotalCombo4 against the QuadroLines thresholds and IDs.
            for (int i = 0; i < AchievementCondiction.QuadroLines.Length; i++)
            {
                double process = (float)quadroLines / (float)AchievementCondiction.QuadroLines[i];

                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    if (PlayerPrefs.GetInt("QuadroLines" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("QuadroLines" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "QuadroLines" + AchievementCondiction.QuadroLines[i]);
                    }
                }

                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_QuadroLines[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            //porcess achievement for pentagon combos
            int pentaLines = userData.TotalCombo5;
            // Same pattern using TotalCombo5 against the PentaLines thresholds and IDs.
            for (int i = 0; i < AchievementCondiction.PentaLines.Length; i++)
            {
                double process = (float)pentaLines / (float)AchievementCondiction.PentaLines[i];

                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    if (PlayerPrefs.GetInt("PentaLines" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("PentaLines" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "PentaLines" + AchievementCondiction.PentaLines[i]);
                    }
                }

                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_PentaLines[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            //porcess achievement for mega combos
            int megaLines = userData.TotalComboMega;
            // Same pattern using TotalComboMega against the MegaLines thresholds and IDs.
            for (int i = 0; i < AchievementCondiction.MegaLines.Length; i++)
            {
                double process = (float)megaLines / (float)AchievementCondiction.MegaLines[i];

                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    if (PlayerPrefs.GetInt("MegaLines" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("MegaLines" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "MegaLines" + AchievementCondiction.MegaLines[i]);
                    }
                }

                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_MegaLines[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            //porcess achievement for rainbow gems
            int totalRainbowGem = userData.TotalRainbowCreated;
            // Same pattern using TotalRainbowCreated; this ID table holds five tiers where the
            // combo tables hold six.
            for (int i = 0; i < AchievementCondiction.RainbowGems.Length; i++)
            {
                double process = (float)totalRainbowGem / (float)AchievementCondiction.RainbowGems[i];

                if (process >= 1)
                {
                    process = 1;
                    totalAchievementGot++;
                    if (PlayerPrefs.GetInt("RainbowGems" + i) <= 0)
                    {
                        PlayerPrefs.SetInt("RainbowGems" + i, 1);
                        TrackingManager.TrackingGameEvent(EventTrackingType.ACHIEVEMENT_UNLOCK, ParameterTrackingName.ACHIEV_ID, "RainbowGems" + AchievementCondiction.RainbowGems[i]);
                    }
                }

                process = (int)(process * 100);

                //Check if we have made any progress on the current achievement
                if (process <= 0)
                    continue;

                //The first parameter is the achievement ID
                //The second parameter is the percentage complete
                Social.ReportProgress(achievementId_RainbowGem[i], process, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Report achievement success!");
                    }
                    else
                    {
                        Debug.Log("Can't report achievement!");
                    }
                });
            }

            // Overwrites the stored total with this pass's count of reached tiers across all seven
            // categories. The total is recomputed each time, not incremented.
            userData.TotalAchievementGot = totalAchievementGot;
        }

        /// <summary>
        /// Fetches a single player-centered entry and keeps it only if its user ID matches the
        /// local user, then tells EventBroadcast the tab's data is ready. Each leaderboard load
        /// ends with this call.
        /// </summary>
        public void LoadUser(TabsGameCenter tabName)
        {
            string leaderBoardID = string.Empty;
            // Any tab other than LEADERBOARD_ADVANCED reads the classic board.
            if(tabName == TabsGameCenter.LEADERBOARD_ADVANCED)
            {
                leaderBoardID = leaderboardAdventureID;
            }
            else
            {
                leaderBoardID = leaderboardClassicID;
            }
            // A count of 1 with PlayerCentered asks for just the row around the signed-in player.
            PlayGamesPlatform.Instance.LoadScores(
                  leaderBoardID,
                  LeaderboardStart.PlayerCentered,
                  1,
                  LeaderboardCollection.Public,
                  LeaderboardTimeSpan.AllTime,
                  (data) =>
                  {
                      // An empty result, such as when the player has no score on this board, still
                      // reaches the UI notice below, so the screen refreshes even without a
                      // personal rank.
                      if (data.Scores.Length > 0)
                      {
                          if(tabName == TabsGameCenter.LEADERBOARD_CLASSIC)
                          {
                              // The ID check keeps another player's row from being stored as the
                              // local player's score.
                              if(data.Scores[0].userID == Social.localUser.id)
                              {
                                  ScoreUserClassic = data.Scores[0];
                              }
                              // This notice fires whether or not the IDs matched.
                              Singleton<EventBroadcast>.Instance.ShowDataGameCenter(TabsGameCenter.LEADERBOARD_CLASSIC);
                          }
                          else
                          {
                              if (data.Scores[0].userID == Social.localUser.id)
                              {
                                  ScoreUserAdvanced = data.Scores[0];
                              }
                              Singleton<EventBroadcast>.Instance.ShowDataGameCenter(TabsGameCenter.LEADERBOARD_ADVANCED);
                          }

                      }
                      else
                      {
                          Debug.Log("Load user failed");
                          if (tabName == TabsGameCenter.LEADERBOARD_CLASSIC)
                          {
                              Singleton<EventBroadcast>.Instance.ShowDataGameCenter(TabsGameCenter.LEADERBOARD_CLASSIC);
                          }
                          else if (tabName == TabsGameCenter.LEADERBOARD_ADVANCED)
                          {
                              Singleton<EventBroadcast>.Instance.ShowDataGameCenter(TabsGameCenter.LEADERBOARD_ADVANCED);
                          }
                      }
                  });
        }

        /// <summary>
        /// Replaces Achievements with the service's list, works out next-tier progress from it,
        /// then notifies the achievements tab.
        /// </summary>
        public void LoadAchievements()
        {
            // Fetch
            Social.LoadAchievements(achievements =>
            {
                if (achievements.Length > 0)
                {
                    // Logs how many achievement entries the service returned, as a check on the
                    // load.
                    Debug.Log("Got " + achievements.Length + " achievement instances" + achievements);
                    string myAchievements = "My achievements:\n";
                    // Emptied first, so a later opening matches only the progress just loaded.
                    Achievements.Clear();
                    foreach (IAchievement achievement in achievements)
                    {
                        Achievements.Add(achievement);
                        // Adds each achievement's ID, percentage, completion flag and last report
                        // date to one debug dump.
                        myAchievements +=
                            "\txxx" + achievement.id + " " + achievement.percentCompleted + " " +
                            achievement.completed + " " + achievement.lastReportedDate + "\n";
                    }
                    Debug.Log(myAchievements);
                    // Must run after Achievements is refilled, because CheckProcess matches
                    // against that list.
                    CheckProcessAchievements();
                    Singleton<EventBroadcast>.Instance.ShowDataGameCenter(TabsGameCenter.ACHIEVEMENTS);
                }
                else
                {
                    Debug.Log("No achievements returned");
                }
                // Runs on both branches, so the tab is refreshed even when no achievements came
                // back.
                Singleton<EventBroadcast>.Instance.ShowDataGameCenter(TabsGameCenter.ACHIEVEMENTS);
            });
        }
       
        /// <summary>
        /// Clearing first leaves exactly one entry per category, in call order, so entry k belongs
        /// to category k.
        /// </summary>
        public void CheckProcessAchievements()
        {
            ListProcessAchievement.Clear();
            CheckProcess(achievementId_highscore);
            CheckProcess(achievementId_DoubleLines);
            CheckProcess(achievementId_TripleLines);
            CheckProcess(achievementId_QuadroLines);
            CheckProcess(achievementId_PentaLines);
            CheckProcess(achievementId_MegaLines);
            CheckProcess(achievementId_RainbowGem);
        }

        /// <summary>
        /// Scans the category's tiers in array order and records the first tier whose loaded
        /// achievement is under 100 percent, then returns. For example, tiers 0 and 1 at 100 and
        /// tier 2 at 40 gives Index 2 with Percent 40. A tier whose ID is not in Achievements is
        /// passed over.
        /// </summary>
        public void CheckProcess(string[] listAchievements)
        {
            
            for(int i = 0; i < listAchievements.Length; i++)
            {
                for(int j = 0; j < Achievements.Count; j++)
                {
                    if(Achievements[j].id == listAchievements[i])
                    {
                        if(Achievements[j].percentCompleted < 100)
                        {
                            ListProcessAchievement.Add(new ProcessAchivement()
                            {
                                Index = i,
                                Percent = Achievements[j].percentCompleted
                            });
                            // Returning here keeps a single entry for this category and skips the
                            // fallback.
                            return;
                        }
                    }
                }
            }
            // Reached when every loaded tier is complete or when none of the IDs was loaded; both
            // cases record Index 0 with Percent 0.
            ListProcessAchievement.Add(new ProcessAchivement()
            {
                Index = 0,
                Percent = 0
            });
           
        }

        /// <summary>
        /// Chains three requests: the top NumberLoadClassic scores, then profiles for their user
        /// IDs, then LoadUser for the player's own entry, which finally notifies the UI. The lists
        /// are cleared right away but filled only inside the callbacks.
        /// </summary>
        public void LoadLeaderboardClassic()
        {
            UserNameClassic.Clear();
            LeaderboardClassic.Clear();

            // Local to each call and captured by the callback, so two loads in flight do not share
            // an ID list.
            List<string> userIDs = new List<string>();
            // TopScores with AllTime and Public asks for the highest all-time scores from the
            // public collection.
            PlayGamesPlatform.Instance.LoadScores(
              leaderboardClassicID,
              LeaderboardStart.TopScores,
              NumberLoadClassic,
              LeaderboardCollection.Public,
              LeaderboardTimeSpan.AllTime, (data) =>
              {
                  Debug.Log("Number user load classic: " + data.Scores.Length);
                  foreach (IScore score in data.Scores)
                  {
                      string result = string.Format("User classic: '{0}'; Score: {1}; Rank: {2}", score.userID, score.value, score.rank);
                      Debug.Log("Leaderboard: " + result);
                      // IDs are gathered in the same order the scores are added, and the whole set
                      // is handed to LoadUsers in one request.
                      userIDs.Add(score.userID);
                      LeaderboardClassic.Add(score);
                  }

                  // The profile request can only start inside the score callback, because it needs
                  // the IDs collected there.
                  Social.LoadUsers(userIDs.ToArray(), (userProfiles) =>
                  {
                      Debug.Log("User Load1: " + userProfiles.Length + "user name: " + userProfiles.Rank);
                      foreach (IUserProfile userProfile in userProfiles)
                      {
                          UserNameClassic.Add(userProfile);
                      }
                      // Called inside the profile callback, so the UI notice comes only after both
                      // scores and profiles are stored.
                      LoadUser(TabsGameCenter.LEADERBOARD_CLASSIC);
                  });
              });
        }

        /// <summary>
        /// Mirrors LoadLeaderboardClassic for the adventure board, using NumberLoadAdvance, and
        /// ends with LoadUser for LEADERBOARD_ADVANCED.
        /// </summary>
        public void LoadLeaderboardAdvanced()
        {
            UserNameAdvanced.Clear();
            LeaderboardAdvanced.Clear();

            List<string> userIDs = new List<string>();
            PlayGamesPlatform.Instance.LoadScores(
              leaderboardAdventureID,
              LeaderboardStart.TopScores,
              NumberLoadAdvance,
              LeaderboardCollection.Public,
              LeaderboardTimeSpan.AllTime, (data) =>
              {
                  // Scores are stored in the order the service returns them; a page with no scores
                  // leaves both lists empty.
                  foreach (IScore score in data.Scores)
                  {
                      string result = string.Format("User advanced: '{0}'; Score: {1}; Rank: {2}", score.userID, score.value, score.rank);
                      Debug.Log("Leaderboard: " + result);
                      userIDs.Add(score.userID);
                      LeaderboardAdvanced.Add(score);
                  }

                  Social.LoadUsers(userIDs.ToArray(), (userProfiles) =>
                  {
                      Debug.Log("User Load: " + userProfiles.Length);
                      foreach (IUserProfile userProfile in userProfiles)
                      {
                          UserNameAdvanced.Add(userProfile);
                      }

                      // Called last for the same reason as in the classic chain: the UI is told to
                      // read only after scores and profiles are in place.
                      LoadUser(TabsGameCenter.LEADERBOARD_ADVANCED);
                  });
              });
        }
    }
}
