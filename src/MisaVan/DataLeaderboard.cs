namespace MisaVan
{
    /// <summary>
    /// One leaderboard row as the list shows it.
    /// </summary>
    public class DataLeaderboard
    {
        public string Name;
        public string Rank;
        public string Score;
    }
}
