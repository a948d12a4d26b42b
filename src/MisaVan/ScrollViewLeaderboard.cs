/*
 * Builds leaderboard rows from GameCenterManager's classic or advanced lists and hands them to the
 * base controller through CellData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MisaVan
{
    public class ScrollViewLeaderboard : BaseController<DataLeaderboard>
    {
        protected override void Start()
        {
            base.Start();
        }

        public void SetDataLeaderboardClassic()
        {
            List<DataLeaderboard> data = new List<DataLeaderboard>();
            for (int i = 0; i < Singleton<GameCenterManager>.Instance.LeaderboardClassic.Count; i++)
            {
                // Row i pairs entry i's rank and formatted score with the user name at the same
                // index, so the name list must be at least as long as the score list.
                data.Add(new DataLeaderboard { Name = Singleton<GameCenterManager>.Instance.UserNameClassic[i].userName, Rank = Singleton<GameCenterManager>.Instance.LeaderboardClassic[i].rank.ToString(), Score = Singleton<GameCenterManager>.Instance.LeaderboardClassic[i].formattedValue });
            }
            // The new list replaces any earlier rows whole; an empty leaderboard yields an empty
            // list.
            CellData = data;
        }

        public void SetDataLeaderboardAdvanced()
        {
            List<DataLeaderboard> data = new List<DataLeaderboard>();
            for (int i = 0; i < Singleton<GameCenterManager>.Instance.LeaderboardAdvanced.Count; i++)
            {
                data.Add(new DataLeaderboard { Name = Singleton<GameCenterManager>.Instance.UserNameAdvanced[i].userName, Rank = Singleton<GameCenterManager>.Instance.LeaderboardAdvanced[i].rank.ToString(), Score = Singleton<GameCenterManager>.Instance.LeaderboardAdvanced[i].formattedValue });
            }
            CellData = data;
        }
    }
}
