/*
 * Holds the credits as static tables. TEAM lists categories whose entries are names, each flagged
 * as a heading or a plain name, and BACKERS lists named groups holding plain arrays of names. Both
 * are built once by static initialisers. Only the field references are readonly, so the lists and
 * arrays they point to can still be changed at run time.
 */
using System.Collections.Generic;

namespace Paris.Game.Data
{
    public static class CreditsData
    {
        public class NameInfo
        {
            public string Name;
            public bool Title;

            /// <summary>
            /// Stores both arguments as given; in TEAM, each entry with i_title true is followed by
            /// an entry with i_title false, pairing a role with the name under it.
            /// </summary>
            public NameInfo(string i_name, bool i_title)
            {
                Name = i_name;
                Title = i_title;
            }
        }

        public class TeamCategory
        {
            public string CategoryName;
            public List<NameInfo> Info;
        }

        public class BackerCategory
        {
            public string CategoryName;
            /// <summary>
            /// Plain strings with no heading flag, unlike TeamCategory.Info, so a backer group has
            /// no sub-headings.
            /// </summary>
            public string[] Names;
        }

        /// <summary>Categories shown in turn by the credits screen.</summary>
        public static readonly TeamCategory[] TEAM = new TeamCategory[]
        {
            new TeamCategory { CategoryName = "Example Studio", Info = new List<NameInfo>
            {
                new NameInfo("Design and Programming", true),
                new NameInfo("Example Studio", false),
                new NameInfo("Art and Sound", true),
                new NameInfo("Example Studio", false),
            } },
            new TeamCategory { CategoryName = "Special Thanks", Info = new List<NameInfo>
            {
                new NameInfo("MonoGame", false),
                new NameInfo("Our Backers", false),
            } },
        };

        /// <summary>Folders listed by the credits terminal's "dir" command.</summary>
        public static readonly List<BackerCategory> BACKERS = new List<BackerCategory>
        {
            new BackerCategory { CategoryName = "Team", Names = new string[] { "Example Studio" } },
            new BackerCategory { CategoryName = "Thanks", Names = new string[] { "MonoGame", "Our Backers" } },
        };
    }
}
