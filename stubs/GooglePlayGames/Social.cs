// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): sign-in, scores and achievements, routed to the Play Games stand-in.
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    /// <summary>
    /// Only the id, the name and one Authenticate are declared here; Unity's ILocalUser also has
    /// authenticated, friends, underage and LoadFriends.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
        string formattedValue { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
        DateTime lastReportedDate { get; }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Every call goes to Play Games, as it does once the game has activated it.
    /// </summary>
    public static class Social
    {
        public static ILocalUser localUser
        {
            get { return PlayGamesPlatform.LocalUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            PlayGamesPlatform.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            PlayGamesPlatform.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            PlayGamesPlatform.LoadAchievements(callback);
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            PlayGamesPlatform.LoadUsers(userIDs, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Notice("play games leaderboards");
        }

        public static void ShowAchievementsUI()
        {
            Engine.Notice("play games achievements");
        }
    }
}
