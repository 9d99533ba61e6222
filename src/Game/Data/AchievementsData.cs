/*
 * Describes achievements as plain records of ints and strings, kept in a list meant to be indexed
 * by achievement id; the list is created empty, so it holds no entries.
 */
using System.Collections.Generic;

namespace Paris.Game.Data
{
    public static class AchievementsData
    {
        public class AchievementInfo
        {
            public int name;
            public int description;
            public int points;
            public string icon;
            public string id;
            public int requirement;
        }

        /// <summary>Index = AchievementID (the game has none).</summary>
        public static readonly List<AchievementInfo> ACHIEVEMENTINFO = new List<AchievementInfo>();
    }
}
