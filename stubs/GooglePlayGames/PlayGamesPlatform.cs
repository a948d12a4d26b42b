// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): the local player signs in when online; scores and achievement progress are kept in playgames.json in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The game service, holding what the Social API reports and loads. Only the local player
    /// plays here, but a board keeps a best score per player id and ranks them all.
    /// </summary>
    public class PlayGamesPlatform
    {
        /// <summary>
        /// The local player's id and name are fixed in this stub, where Play Games gives the
        /// signed-in account's player id and display name.
        /// </summary>
        internal const string LocalUserId = "local-player";
        internal const string LocalUserName = "Player";
        private const string FileName = "playgames.json";

        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        internal static readonly ILocalUser LocalUser = new LocalPlayer();

        private static bool signedIn;
        private static Records records;

        static PlayGamesPlatform()
        {
            Engine.Resetting += () =>
            {
                signedIn = false;
                records = null;
                DebugLogEnabled = false;
            };
        }

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Whether the stand-in writes what it does to Player.log.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Activate()
        {
            // Only logs and returns the instance in this stub; Play Games' Activate also makes the
            // platform Social.Active.
            Log("activated");
            return instance;
        }

        /// <summary>
        /// The board's kept scores, best first: TopScores gives the first rowCount rows,
        /// PlayerCentered the rowCount rows around the local player (none if it has no score).
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            Engine.Post(() =>
            {
                List<IScore> ranked = Ranked(leaderboardId);
                int first = 0;
                if (start == LeaderboardStart.PlayerCentered)
                {
                    int mine = ranked.FindIndex(s => s.userID == LocalUserId);
                    first = mine < 0 ? ranked.Count : Math.Max(0, Math.Min(mine - (rowCount - 1) / 2, ranked.Count - rowCount));
                }
                IScore[] rows = ranked.Skip(first).Take(rowCount).ToArray();
                Log("loaded " + rows.Length + " scores of " + leaderboardId);
                callback?.Invoke(new LeaderboardScoreData(rows));
            });
        }

        internal static void Authenticate(Action<bool> callback)
        {
            bool online = Engine.Online;
            Engine.Post(() =>
            {
                if (online)
                {
                    signedIn = true;
                }
                Log(online ? "signed in as " + LocalUserName : "sign-in failed: no network");
                callback?.Invoke(online);
            });
        }

        internal static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = signedIn && Engine.Online;
            Engine.Post(() =>
            {
                if (ok)
                {
                    Records kept = Load();
                    if (!kept.Scores.TryGetValue(board, out Dictionary<string, long> scores))
                    {
                        scores = kept.Scores[board] = new Dictionary<string, long>();
                    }
                    if (!scores.TryGetValue(LocalUserId, out long best) || score > best)
                    {
                        scores[LocalUserId] = score;
                        Save();
                    }
                }
                Log((ok ? "reported score " : "could not report score ") + score + " to " + board);
                callback?.Invoke(ok);
            });
        }

        internal static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = signedIn && Engine.Online;
            Engine.Post(() =>
            {
                if (ok)
                {
                    Records kept = Load();
                    if (!kept.Achievements.TryGetValue(achievementID, out Progress achievement))
                    {
                        achievement = kept.Achievements[achievementID] = new Progress();
                    }
                    achievement.Percent = Math.Max(achievement.Percent, progress);
                    achievement.LastReported = DateTime.Now;
                    Save();
                }
                Log((ok ? "reported progress " : "could not report progress ") + progress.ToString(CultureInfo.InvariantCulture) + " of " + achievementID);
                callback?.Invoke(ok);
            });
        }

        internal static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Engine.Post(() =>
            {
                IAchievement[] achievements = Load().Achievements
                    .Select(a => (IAchievement)new Achievement(a.Key, a.Value))
                    .ToArray();
                callback?.Invoke(achievements);
            });
        }

        internal static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            // Any id but the local one gets the id itself as its user name here, where Play Games
            // loads each player's display name.
            IUserProfile[] users = userIDs
                .Select(id => id == LocalUserId ? LocalUser : (IUserProfile)new UserProfile(id, id))
                .ToArray();
            Engine.Post(() => callback?.Invoke(users));
        }

        private static List<IScore> Ranked(string board)
        {
            if (!Load().Scores.TryGetValue(board, out Dictionary<string, long> scores))
            {
                return new List<IScore>();
            }
            return scores
                .OrderByDescending(s => s.Value)
                .ThenBy(s => s.Key, StringComparer.Ordinal)
                .Select((s, i) => (IScore)new Score(s.Key, s.Value, i + 1))
                .ToList();
        }

        private static string FilePath
        {
            get { return Path.Combine(Engine.DataPath, FileName); }
        }

        /// <summary>
        /// Scores and progress are read from and written to a local file in this stub, where Play
        /// Games keeps them on its servers.
        /// </summary>
        private static Records Load()
        {
            if (records != null)
            {
                return records;
            }
            records = new Records();
            if (File.Exists(FilePath))
            {
                try
                {
                    records = JsonSerializer.Deserialize<Records>(File.ReadAllText(FilePath)) ?? new Records();
                }
                catch (JsonException e)
                {
                    Debug.LogError("[Play Games] " + FileName + " is not readable, starting empty: " + e.Message);
                }
            }
            return records;
        }

        private static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true }));
        }

        private static void Log(string text)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("[Play Games] " + text);
            }
        }

        /// <summary>
        /// What playgames.json holds: per board, the best score of each player id; per
        /// achievement id, the highest progress reported and when it was last reported.
        /// </summary>
        private sealed class Records
        {
            public Dictionary<string, Dictionary<string, long>> Scores { get; set; } = new Dictionary<string, Dictionary<string, long>>();
            public Dictionary<string, Progress> Achievements { get; set; } = new Dictionary<string, Progress>();
        }

        private sealed class Progress
        {
            public double Percent { get; set; }
            public DateTime LastReported { get; set; }
        }

        private sealed class LocalPlayer : ILocalUser
        {
            public string id
            {
                get { return LocalUserId; }
            }

            public string userName
            {
                get { return LocalUserName; }
            }

            public void Authenticate(Action<bool> callback)
            {
                PlayGamesPlatform.Authenticate(callback);
            }
        }

        private sealed class UserProfile : IUserProfile
        {
            public UserProfile(string id, string userName)
            {
                this.id = id;
                this.userName = userName;
            }

            public string id { get; }
            public string userName { get; }
        }

        private sealed class Score : IScore
        {
            public Score(string userID, long value, int rank)
            {
                this.userID = userID;
                this.value = value;
                this.rank = rank;
            }

            public string userID { get; }
            public long value { get; }
            public int rank { get; }

            public string formattedValue
            {
                get { return value.ToString(CultureInfo.InvariantCulture); }
            }
        }

        private sealed class Achievement : IAchievement
        {
            public Achievement(string id, Progress progress)
            {
                this.id = id;
                percentCompleted = progress.Percent;
                lastReportedDate = progress.LastReported;
            }

            public string id { get; }
            public double percentCompleted { get; }
            public DateTime lastReportedDate { get; }

            public bool completed
            {
                get { return percentCompleted >= 100; }
            }
        }
    }
}
