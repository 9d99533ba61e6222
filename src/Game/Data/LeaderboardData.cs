/*
 * Describes the game's leaderboards: LeaderboardType gives each board an id, and LEADERBOARDINFO
 * holds that board's name, key, sort order and value format at the id's index. Distance is the
 * only board.
 */
using System.Collections.Generic;

namespace Paris.Game.Data
{
    public static class LeaderboardData
    {
        public enum LeaderboardType
        {
            Distance,
            /// <summary>
            /// Counts the boards, so LEADERBOARDINFO needs one entry for each value before it.
            /// </summary>
            Count
        }

        public class LeaderboardInfo
        {
            public string name;
            public string key;
            /// <summary>True: highest value first.</summary>
            public bool sortMode;
            /// <summary>Format of a value, e.g. "{0:0.0} km".</summary>
            public string displayType;
        }

        /// <summary>Index = LeaderboardType.</summary>
        public static readonly List<LeaderboardInfo> LEADERBOARDINFO = new List<LeaderboardInfo>
        {
            new LeaderboardInfo { name = "Distance", key = "distance", sortMode = true, displayType = "{0:0.0} km" },
        };
    }
}
