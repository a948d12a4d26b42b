// Stand-in for Google Play Games' basic API (GooglePlayGames.BasicApi, .SavedGame): what a leaderboard load asks for and gets back.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores,
        PlayerCentered
    }

    public enum LeaderboardCollection
    {
        Public
    }

    public enum LeaderboardTimeSpan
    {
        AllTime
    }

    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(IScore[] scores)
        {
            Scores = scores;
        }

        public IScore[] Scores { get; }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Nothing of saved games is used; this type only lets the game's using directive compile.
    /// </summary>
    public interface ISavedGameClient
    {
    }
}
